/// <summary>
/// Currency of a featured shop slot: Gold is coins, DiamondsAds is diamonds.
/// </summary>
public enum EnumCurrency
{
	Gold,
	DiamondsAds
}
