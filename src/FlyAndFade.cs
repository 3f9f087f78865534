/*
 * Init puts the picture on whichever renderer the object has and places it, then FlyProcess moves
 * it in a straight line by direction times strength while its alpha drops from 1 to 0 over
 * duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's picture that drifts away and fades out (a bought item flying off), then goes back to
/// GlobalObjectPool's fade pool.
/// </summary>
public class FlyAndFade : MonoBehaviour
{
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right,
	}

	private SpriteRenderer spriteRenderer;
	private Image image;

	public void Init(Vector3 startPosition, Sprite itemImage, Vector3 localScale, Vector3 rotation, float duration, Direction direction, int strength)
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		image = GetComponent<Image>();
		// With neither component, a SpriteRenderer is added; with both, both get the sprite and
		// both fade.
		if (spriteRenderer == null && image == null)
		{
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = itemImage;
		}
		if (image != null)
		{
			image.sprite = itemImage;
		}

		transform.position = startPosition;
		transform.localScale = localScale;
		transform.localEulerAngles = rotation;
		gameObject.SetActive(true);
		// Stops any earlier flight on this pooled object so two coroutines never move it at once.
		StopAllCoroutines();
		StartCoroutine(FlyProcess(DirectionVector(direction) * strength, duration));
	}

	private static Vector3 DirectionVector(Direction direction)
	{
		switch (direction)
		{
			case Direction.Down: return Vector3.down;
			case Direction.Left: return Vector3.left;
			case Direction.Right: return Vector3.right;
			default: return Vector3.up;
		}
	}

	private IEnumerator FlyProcess(Vector3 distance, float duration)
	{
		Vector3 start = transform.position;
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			// With duration 0.5 and time reaching 0.52, t clamps to 1, so it ends exactly at the
			// full distance. With duration 0 or less the loop never runs.
			float t = Mathf.Clamp01(time / duration);
			transform.position = start + distance * t;
			SetAlpha(1f - t);
			yield return null;
		}

		// Alpha is restored before pooling so the next Init starts opaque.
		SetAlpha(1f);
		Singleton<GlobalObjectPool>.Instance.ReturnToPoolFade(gameObject, GlobalObjectPool.objectFade.items);
	}

	private void SetAlpha(float alpha)
	{
		if (spriteRenderer != null)
		{
			Color color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}
		if (image != null)
		{
			Color color = image.color;
			color.a = alpha;
			image.color = color;
		}
	}
}
