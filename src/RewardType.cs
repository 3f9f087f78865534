/// <summary>
/// Rarity of the gift a cat brings (TalkBehaviour.SetChatGiveGift); gift box ids 7, 8 and 9.
/// </summary>
public enum RewardType
{
	COMMON,
	RARE,
	LEGENDARY
}
