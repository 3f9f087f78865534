/// <summary>
/// Sound ids of the puzzle board, as SoundController.playSound takes them.
/// </summary>
public class SNDConfig
{
	public enum IDs
	{
		SOUND_FLY_TO_PENCIL = 12,
		SOUND_CANDY_FALLING = 13,
		SOUND_GIFT = 14,
		LADYBUG_HIT = 15,
	}
}
