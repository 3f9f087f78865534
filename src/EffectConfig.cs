/// <summary>
/// Keys of GameModel.effectDuration: seconds a toy or potion effect lasts on a cat.
/// </summary>
public enum EffectConfig
{
	CHILI,
	CARROT,
	DOG,
	BIGGER,
	SPRING_WALK,
	EXOTIC,
	MOUSE,
	CANDY,
	FIREWORK,
	MUSIC_BOX,
	BEACH_BALL
}
