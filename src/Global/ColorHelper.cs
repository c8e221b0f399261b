using System;
using UnityEngine;

public static class ColorHelper
{
	/// <summary>Euclidean distance over red, green, blue and alpha.</summary>
	public static float DistanceC4(Color a, Color b)
	{
		float r = a.r - b.r, g = a.g - b.g, bl = a.b - b.b, al = a.a - b.a;
		return (float)Math.Sqrt(r * r + g * g + bl * bl + al * al);
	}
}
