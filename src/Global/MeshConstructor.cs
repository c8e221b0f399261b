using UnityEngine;

public static class MeshConstructor
{
	/// <summary>
	/// A quad centred on the origin, facing the camera, with the texture's aspect and its longer side 1
	/// (a unit square when there is no texture).
	/// </summary>
	public static Mesh GenMeshForTexture(Texture texture)
	{
		float w = 0.5f, h = 0.5f;
		if (texture != null)
		{
			if (texture.width >= texture.height)
			{
				h *= (float)texture.height / texture.width;
			}
			else
			{
				w *= (float)texture.width / texture.height;
			}
		}
		var mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-w, -h, 0), new Vector3(w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		return mesh;
	}
}
