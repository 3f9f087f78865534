/// <summary>
/// Rarity of a cat; the values match the shop's Rare numbers (1 common, 2 rare, 3 legendary).
/// </summary>
public enum MeowRate
{
	COMMON = 1,
	RARE = 2,
	LEGENDARY = 3
}
