using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cat's level drawn with digit pictures over the cat: one SpriteRenderer child per digit, from
/// Resources/sprites/numbers/&lt;0-9&gt; unless digits are given; fade sets their alpha.
/// </summary>
public class BitmapNumberLevel : MonoBehaviour
{
	public Sprite[] digits;
	public float digitWidth = 0.25f;

	public int value;

	private List<SpriteRenderer> renderers = new List<SpriteRenderer>();
	private float alpha = 1f;

	public void InitDefault()
	{
		digits = BitmapNumber.DefaultDigits(digits);
		setValue(0);
	}

	public void setValue(int number)
	{
		value = number;
		string text = number.ToString();
		while (renderers.Count < text.Length)
		{
			GameObject digit = new GameObject("digit" + renderers.Count);
			digit.transform.SetParent(transform, false);
			renderers.Add(digit.AddComponent<SpriteRenderer>());
		}

		for (int i = 0; i < renderers.Count; i++)
		{
			bool used = i < text.Length;
			renderers[i].gameObject.SetActive(used);
			if (used)
			{
				renderers[i].sprite = digits[text[i] - '0'];
				renderers[i].transform.localPosition = new Vector3((i - (text.Length - 1) / 2f) * digitWidth, 0f, 0f);
			}
		}
		fade(alpha);
	}

	public void fade(float newAlpha)
	{
		alpha = newAlpha;
		foreach (SpriteRenderer renderer in renderers)
		{
			Color color = renderer.color;
			color.a = alpha;
			renderer.color = color;
		}
	}
}
