using System;

namespace Game.Code
{
	/// <summary>
	/// Marks code that is reached only implicitly (engine messages, reflection).
	/// </summary>
	public sealed class UsedImplicitlyAttribute : Attribute
	{
	}

	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a parameter that holds a path.
	/// </summary>
	public class PathReferenceAttribute : Attribute
	{
	}
}
