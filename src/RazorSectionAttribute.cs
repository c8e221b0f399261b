using System;
namespace Game.Code{[AttributeUsage(AttributeTargets.Parameter|AttributeTargets.Method,Inherited=true)]public sealed class RazorSectionAttribute:Attribute{public RazorSectionAttribute(){}}}
