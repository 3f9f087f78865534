using System;

/// <summary>
/// One row of the shop config (GameModel.shopItemConfig, featured shop, priority rows). Cost is in
/// coins when Currency is "gold", else in diamonds; Rare is 1 common, 2 rare, 3 legendary.
/// Priority rows name the item to push in PriorityItem (a cat skin or cloth id, with the cloth
/// type in Name) for PriorityDays days.
/// </summary>
[Serializable]
public class ShopItemProperty
{
	public string Id;
	public string Name;
	public ShopItemType Type;
	public string Currency;
	public int Cost;
	public int Rare;
	public int UnlockLevel;
	/// <summary>Wing attacher family ("A".."I"); H and I wings have one piece.</summary>
	public string WingType;
	/// <summary>1 when the two wing pieces have their own regions (id+"1", id+"2").</summary>
	public int NonBlancing;
	public FeaturedType FeaturedType;
	public bool IsFeaturedItem;
	public bool Featured;
	public Available Available;
	public string PriorityItem;
	public int PriorityDays;
}
