/// <summary>
/// Rarity of a shop item; the value is the config's Rare number (1, 2, 3) and the lower-case name
/// picks the slot prefab clothslot_&lt;name&gt;.
/// </summary>
public enum ShopItemRare
{
	common = 1,
	rare = 2,
	legendary = 3
}
