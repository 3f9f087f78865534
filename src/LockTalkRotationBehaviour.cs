using UnityEngine;

/// <summary>
/// Keeps a talk bubble upright on a cat that turns (LockMeowRotation mirrors the bubble's parent):
/// fixRotate keeps it unmirrored, so text reads; inverse turns it against the cat; neither turns
/// it with the cat.
/// </summary>
public class LockTalkRotationBehaviour : MonoBehaviour
{
	public bool fixRotate;
	public bool inverse;

	void LateUpdate()
	{
		transform.rotation = Quaternion.identity;
		if (transform.parent == null)
		{
			return;
		}

		float catSign = Mathf.Sign(transform.parent.localScale.x);
		Vector3 scale = transform.localScale;
		float x = Mathf.Abs(scale.x);
		scale.x = fixRotate ? x * catSign : inverse ? -x : x;
		transform.localScale = scale;
	}
}
