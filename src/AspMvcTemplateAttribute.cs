/*
 * A sealed, empty marker attribute that can be applied only to parameters.
 */
using System;
namespace Game.Code{
[AttributeUsage(AttributeTargets.Parameter)]public sealed class AspMvcTemplateAttribute:Attribute{}}
