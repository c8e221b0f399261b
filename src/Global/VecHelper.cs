using UnityEngine;

public static class VecHelper
{
	/// <summary>Moves the property a step t towards target, unless it is within epsilon of it.</summary>
	public static void Vec3Lerp(PropertyInvoker<Vector3> property, Vector3 target, float t, float epsilon)
	{
		Vector3 current = property.Property;
		if (Vector3.Distance(current, target) > epsilon)
		{
			property.SetProperty(Vector3.Lerp(current, target, t));
		}
	}
}
