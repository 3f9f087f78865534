/// <summary>
/// Sound ids of the combo effects, as SoundController.playSound takes them.
/// </summary>
public enum SoundID
{
	WOMBO_COMBO = 20,
	COKE = 21,
}
