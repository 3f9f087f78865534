using UnityEngine;

/// <summary>
/// Keeps a cat's renderer upright and turned the way the cat goes (its body's velocity when
/// useBody, else its change of position), unless LockFlip holds it facing something. The art
/// faces left; facing right mirrors it.
/// </summary>
public class LockMeowRotation : MonoBehaviour
{
	[HideInInspector] public bool useBody;
	[HideInInspector] public bool LockFlip;

	private Rigidbody2D body;
	private Vector3 lastPosition;

	void Start()
	{
		body = GetComponentInParent<Rigidbody2D>();
		lastPosition = transform.position;
	}

	void LateUpdate()
	{
		transform.rotation = Quaternion.identity;
		float dx = useBody && body != null ? body.velocity.x : transform.position.x - lastPosition.x;
		lastPosition = transform.position;
		if (LockFlip || Mathf.Abs(dx) < 0.001f)
		{
			return;
		}

		if (dx > 0f)
		{
			flipToRight();
		}
		else
		{
			flipToLeft();
		}
	}

	public void flipToRight()
	{
		Face(-1f);
	}

	public void flipToLeft()
	{
		Face(1f);
	}

	public bool IsFlip()
	{
		return transform.localScale.x < 0f;
	}

	private void Face(float sign)
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * sign;
		transform.localScale = scale;
	}
}
