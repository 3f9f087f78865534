using UnityEngine;

/// <summary>
/// A coin, diamond, fish or xp that flies to its counter on the HUD, speeding up on the way, and
/// goes back to its GlobalObjectPool pool on arrival.
/// </summary>
public class FlyToTargetBehaviour : MonoBehaviour
{
	private const float START_SPEED = 5f;
	private const float ACCELERATION = 30f;

	public GlobalObjectPool.objectsIndex poolIndex;
	public float multipleSpeed = 1f;

	private Vector3 target;
	private bool isFlying;
	private float speed;

	public void SetFlyTo(Vector3 targetPosition)
	{
		target = targetPosition;
		target.z = transform.position.z;
		speed = START_SPEED;
		isFlying = true;
	}

	/// <summary>
	/// Draws it above dialogs.
	/// </summary>
	public void SortLayer()
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			renderer.sortingLayerName = "overlay";
			renderer.sortingOrder = 10;
		}
	}

	void Update()
	{
		if (!isFlying)
		{
			return;
		}

		speed += ACCELERATION * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * multipleSpeed * Time.deltaTime);
		if ((transform.position - target).sqrMagnitude < 0.0001f)
		{
			isFlying = false;
			Singleton<GlobalObjectPool>.Instance.returnToPool(gameObject, poolIndex);
		}
	}
}
