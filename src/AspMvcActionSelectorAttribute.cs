/*
 * A sealed, empty marker attribute allowed on parameters and properties.
 */
using System;
namespace Game.Code{
[AttributeUsage(AttributeTargets.Parameter|AttributeTargets.Property)]public sealed class AspMvcActionSelectorAttribute:Attribute{}}
