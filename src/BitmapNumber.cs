using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number drawn with digit pictures in the UI: one Image child per digit, left to right, from
/// Resources/sprites/numbers/&lt;0-9&gt; unless digits are given.
/// </summary>
public class BitmapNumber : MonoBehaviour
{
	public Sprite[] digits;
	public float digitWidth = 40f;

	public int value;

	private List<Image> images = new List<Image>();

	public void InitDefault()
	{
		digits = DefaultDigits(digits);
		setValue(0);
	}

	/// <summary>
	/// The given digit pictures, or Resources/sprites/numbers/&lt;0-9&gt; when fewer than ten are given.
	/// </summary>
	public static Sprite[] DefaultDigits(Sprite[] digits)
	{
		if (digits != null && digits.Length >= 10)
		{
			return digits;
		}
		digits = new Sprite[10];
		for (int i = 0; i < 10; i++)
		{
			digits[i] = Resources.Load<Sprite>("sprites/numbers/" + i);
		}
		return digits;
	}

	public void setValue(int number)
	{
		value = number;
		string text = number.ToString();
		while (images.Count < text.Length)
		{
			GameObject digit = new GameObject("digit" + images.Count, typeof(RectTransform));
			digit.transform.SetParent(transform, false);
			images.Add(digit.AddComponent<Image>());
		}

		for (int i = 0; i < images.Count; i++)
		{
			bool used = i < text.Length;
			images[i].gameObject.SetActive(used);
			if (used)
			{
				images[i].sprite = digits[text[i] - '0'];
				images[i].transform.localPosition = new Vector3((i - (text.Length - 1) / 2f) * digitWidth, 0f, 0f);
			}
		}
	}
}
