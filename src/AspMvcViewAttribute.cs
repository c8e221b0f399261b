/*
 * A sealed marker for parameters and methods that derives from PathReferenceAttribute and adds no
 * members.
 */
using System;
namespace Game.Code{
[AttributeUsage(AttributeTargets.Parameter|AttributeTargets.Method)]public sealed class AspMvcViewAttribute:PathReferenceAttribute{}}
