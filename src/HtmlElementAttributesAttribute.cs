/*
 * A sealed attribute for parameters, fields and properties with an optional name; the
 * parameterless constructor leaves Name null.
 */
using System;
namespace Game.Code{
[AttributeUsage(AttributeTargets.Parameter|AttributeTargets.Field|AttributeTargets.Property,Inherited=true)]public sealed class HtmlElementAttributesAttribute:Attribute{public HtmlElementAttributesAttribute(){}public HtmlElementAttributesAttribute([NotNull]string name){Name=name;}
 [NotNull]public string Name{get;private set;}}}
