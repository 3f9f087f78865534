using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the game's fonts, loaded once each from Resources/fonts/&lt;FontType&gt;.
/// </summary>
public class FontManager : Singleton<FontManager>
{
	private Dictionary<FontType, Font> fonts = new Dictionary<FontType, Font>();

	public Font GetFont(FontType type)
	{
		Font font;
		if (!fonts.TryGetValue(type, out font) || font == null)
		{
			font = Resources.Load<Font>("fonts/" + type);
			fonts[type] = font;
		}
		return font;
	}
}
