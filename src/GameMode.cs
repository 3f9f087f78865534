/// <summary>
/// Match-3 modes a bus can carry. The value is the index into GameModel.busnamelist and the
/// map file's sections; map ids start with F, G, L or B accordingly.
/// </summary>
public static class GameMode
{
	public const int MODE_PLAY_FEED = 0;
	public const int MODE_PLAY_GIFT = 1;
	public const int MODE_PLAY_LOCKET = 2;
	public const int MODE_PLAY_BAKING = 3;
}
