using UnityEngine;

/// <summary>
/// Vector helpers the effects use.
/// </summary>
public static class VectorExtension
{
	/// <summary>
	/// The same x and y, with z = 0.
	/// </summary>
	public static Vector3 ToVector3(this Vector2 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}
}
