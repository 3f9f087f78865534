/// <summary>
/// Item names sent with analytics: the free-stuff rewards, and NONE where no item applies.
/// </summary>
public enum PurchaseItemType
{
	NONE,
	FACEBOOK,
	TWITTER,
	RATING
}
