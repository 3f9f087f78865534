/// <summary>
/// Kind of an unboxed reward; the value is UnboxReward's reward type number (0 power-up ... 6 toy).
/// </summary>
public enum UnboxRewardGiftType
{
	POWERUP = 0,
	COIN = 1,
	DIAMOND = 2,
	FISH = 3,
	CAT = 4,
	CLOTH = 5,
	TOY = 6
}
