using UnityEngine;

/// <summary>
/// A quadratic Bezier curve from a start to an end point; CalculateBezierPoint(t) runs it for t
/// from 0 to 1 (clamped).
/// </summary>
public class CurvePath
{
	private Vector3 start;
	private Vector3 control;
	private Vector3 end;

	/// <summary>
	/// An arc that rises above the middle of the way, by half the distance.
	/// </summary>
	public void setPoint(Vector3 from, Vector3 to)
	{
		start = from;
		end = to;
		control = (from + to) / 2f + Vector3.up * (Vector3.Distance(from, to) / 2f);
	}

	/// <summary>
	/// A swing that first heads sideways toward the end's column, then turns to the end.
	/// </summary>
	public void setPoint2(Vector3 from, Vector3 to)
	{
		start = from;
		end = to;
		control = new Vector3(to.x, from.y, (from.z + to.z) / 2f);
	}

	public Vector3 CalculateBezierPoint(float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		return u * u * start + 2f * u * t * control + t * t * end;
	}
}
