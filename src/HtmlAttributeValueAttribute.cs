/*
 * A sealed attribute for parameters, fields and properties that stores one required name, exposed
 * through Name.
 */
using System;
namespace Game.Code{
[AttributeUsage(AttributeTargets.Parameter|AttributeTargets.Field|AttributeTargets.Property,Inherited=true)]public sealed class HtmlAttributeValueAttribute:Attribute{public HtmlAttributeValueAttribute([NotNull]string name){Name=name;}
[NotNull]public string Name{get;private set;}}}
