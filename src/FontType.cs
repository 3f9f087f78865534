/// <summary>
/// The game's fonts, as FontManager hands them out.
/// </summary>
public enum FontType
{
	ChaleOne,
}
