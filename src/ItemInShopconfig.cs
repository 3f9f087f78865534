using System;

/// <summary>
/// Entry of a shop list config (GameModel.GetFeaturedShopConfig, Get*ItemConfig): the shop row it
/// calls up.
/// </summary>
[Serializable]
public class ItemInShopconfig
{
	public ShopItemProperty itemCalled;
}
