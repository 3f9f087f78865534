using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shop item as the clothes lists show it, copied from its ShopItemProperty row. mType is the
/// cloth type string ("Head", "Face", "Neck", "Wings", or "Featured"); mIndex is its place in the
/// sorted list.
/// </summary>
public class ClothShopItem : MonoBehaviour
{
	public string mID;
	public string mName;
	public string mType;
	public string mCurrency;
	public int mCost;
	public ShopItemRare mRate;
	public string mWingType;
	public int mUnlockLevel;
	public FeaturedType mFeaturedType;
	public bool isFeaturedItem;
	public bool Featured;
	public Available available;
	[HideInInspector]
	public int mIndex;

	/// <summary>
	/// True while the player's inventory holds at least one of this item.
	/// </summary>
	public bool IsOwned
	{
		get
		{
			Dictionary<string, int> owned;
			int count;
			if (PlayerData.Current == null || PlayerData.Current.cloths == null || mType == null || mID == null)
				return false;
			return PlayerData.Current.cloths.TryGetValue(mType, out owned) && owned != null
				&& owned.TryGetValue(mID, out count) && count > 0;
		}
	}
}
