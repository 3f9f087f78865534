/// <summary>
/// Products sold for real money through IAPController. The value is the product's index in
/// IAPController.localizedPrice and in its product list.
/// </summary>
public enum SHOP_ITEM
{
	SmallDiamondPack = 0,
	MediumDiamondPack = 1,
	BigDiamondPack = 2,
	HalloweenPack = 3
}
