/// <summary>
/// Garden decoration themes, named in analytics for the garden being extended.
/// </summary>
public enum DECOR_THEME
{
	RED_LEAVES,
	GALAXY,
	CANDY
}
