using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Black veil over the scene behind a dialog, on a canvas of its own (callers raise that canvas's
/// sorting order; a veil placed without one gets it in Awake). turnOn fades it in to mAlpha,
/// turnOff fades it out and hides it (mAlpha goes back to its default); maxBlack makes the next
/// veil fully black.
/// </summary>
public class BlackEffect : MonoBehaviour
{
	private const float FADE_TIME = 0.25f;

	public float defaultAlpha = 0.7f;
	public float mAlpha = 0.7f;

	private float currentAlpha;
	private Image image;
	private Coroutine fading;

	void Awake()
	{
		if (transform.parent == null || transform.parent.GetComponent<Canvas>() == null)
		{
			GameObject canvas = new GameObject(name + " Canvas");
			canvas.AddComponent<Canvas>();
			canvas.transform.SetParent(transform.parent, false);
			transform.SetParent(canvas.transform, false);
		}

		image = GetComponent<Image>();
		if (image == null)
		{
			image = gameObject.AddComponent<Image>();
		}
		ApplyAlpha(0f);
	}

	public void maxBlack()
	{
		mAlpha = 1f;
	}

	public void turnOn()
	{
		gameObject.SetActive(true);
		FadeTo(mAlpha, false);
	}

	public void turnOff()
	{
		mAlpha = defaultAlpha;
		if (!gameObject.activeInHierarchy)
		{
			ApplyAlpha(0f);
			gameObject.SetActive(false);
			return;
		}
		FadeTo(0f, true);
	}

	private void FadeTo(float alpha, bool hideAtEnd)
	{
		if (fading != null)
		{
			StopCoroutine(fading);
			fading = null;
		}
		if (!gameObject.activeInHierarchy)
		{
			ApplyAlpha(alpha);
			return;
		}
		fading = StartCoroutine(FadeProcess(alpha, hideAtEnd));
	}

	private IEnumerator FadeProcess(float target, bool hideAtEnd)
	{
		float start = currentAlpha;
		float time = 0f;
		while (time < FADE_TIME)
		{
			time += Time.deltaTime;
			ApplyAlpha(Mathf.Lerp(start, target, time / FADE_TIME));
			yield return null;
		}
		ApplyAlpha(target);
		fading = null;
		if (hideAtEnd)
		{
			gameObject.SetActive(false);
		}
	}

	private void ApplyAlpha(float alpha)
	{
		currentAlpha = alpha;
		if (image == null)
		{
			image = GetComponent<Image>();
		}
		if (image != null)
		{
			image.color = new Color(0f, 0f, 0f, alpha);
		}
	}
}
