/// <summary>
/// Section the shop scrolls to when opened (ShopManager.OpenShop/MovingToShop). The Match3 values
/// are the sections of the shop inside the puzzle scene.
/// </summary>
public enum OpenShopTo
{
	None,
	Cats,
	SaleOff,
	Offer,
	Gift,
	Diamond,
	Coin,
	Toy,
	Match3Angle,
	Match3Diamonds,
	Match3Coin,
	Match3CatGallob,
	Match3CatPaw
}
