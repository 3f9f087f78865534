/*
 * Builds one category of the dressing-room cloth shop. Load turns the item configs into
 * ClothShopItem records and sorts them with ClothShopItemBasedComparer. LazyLoad then creates a
 * slot prefab for each item under content. UpdateOwnedFirst reorders the slots and marks the
 * selected one, comparing against DressingRoomBehaviour.Instance.CurrentSlot. Picking a slot
 * through ShowItem or ShowItems sets the name label and price tag, dresses the character, and
 * writes the item id into the dressing room's slot and current-cloth entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using System.Text;

public class ClothShopPanelLoader : MonoBehaviour
{
	public ShopType type;
	public RectTransform content;
	public Text itemName;
	public Button btnUndress;

	[HideInInspector]
	public List<ClothShopItem> listClothItem;
	public List<ClothShopSlot> listClothSlot;
	/// <summary>
	/// Slots for MathThreeOnly items; they are created inactive and only shown again by
	/// UpdateOwnedFirst or UpdateItemInMathThreeOnly.
	/// </summary>
	public List<ClothShopSlot> listClothSlotMatchThree;
	private int nextIndexToPreload;
	private int currentIndexItemLoaded;
	private Text txtUndress;
	/// <summary>
	/// Batch size for LazyLoad; Load triggers one LazyLoad pass, so at most 100 slots are created
	/// per Load call.
	/// </summary>
	private int numOfItemLoadAtSameTime = 100;

	void Start()
	{
	}

	public void Load(ItemInShopconfig[] configs, string type)
	{
		listClothItem = new List<ClothShopItem> ();
		listClothSlot = new List<ClothShopSlot> ();
		listClothSlotMatchThree = new List<ClothShopSlot> ();

		ClothShopItem clothItem;
		ShopItemProperty itemConfig;
		for (int i = 0; i < configs.Length; i++) 
		{
			itemConfig = configs [i].itemCalled;
			clothItem = new ClothShopItem ();
			clothItem.mCurrency = itemConfig.Currency;
			clothItem.mCost = itemConfig.Cost;
			clothItem.mID = itemConfig.Id;
			clothItem.mName = itemConfig.Name;
			clothItem.mType = itemConfig.Type.ToString ();
			clothItem.mRate = (ShopItemRare)itemConfig.Rare;
			clothItem.mWingType = itemConfig.WingType;
			clothItem.mUnlockLevel = itemConfig.UnlockLevel;
			clothItem.mFeaturedType = itemConfig.FeaturedType;
			clothItem.isFeaturedItem = itemConfig.IsFeaturedItem;
            clothItem.Featured = itemConfig.Featured;
            clothItem.available = itemConfig.Available;
			listClothItem.Add (clothItem);
		}

		ClothShopItemBasedComparer comparer = new ClothShopItemBasedComparer();
		listClothItem.Sort(comparer);
		LazyLoad (type);
	}

	void LazyLoad(string type)
	{
		// Nothing left to create once every sorted item has a slot.
		if (currentIndexItemLoaded == listClothItem.Count)
			return;
		// End of this batch, clamped to the list size; with 30 items and nothing loaded yet, 0 +
		// 100 is clamped to 30.
		nextIndexToPreload = currentIndexItemLoaded + numOfItemLoadAtSameTime;
		if (nextIndexToPreload > listClothItem.Count)
			nextIndexToPreload = listClothItem.Count;
		ClothShopItem item;
		ClothShopSlot slot;
		GameObject instance;
		StringBuilder s=new StringBuilder();
		for (int i = currentIndexItemLoaded; i < nextIndexToPreload; i++) 
		{
			item = listClothItem [i];
			item.mIndex = i;
			s=new StringBuilder();
			// The prefab is chosen by rarity, so the path ends with the lowercased ShopItemRare
			// name.
			s.Append("prefabs/simulation/ware/cloth/shop/slot/clothslot_");
			s.Append(item.mRate.ToString().ToLower());
            instance = GameObject.Instantiate(Resources.Load(s.ToString())) as GameObject;
			// The slot component may sit on a child, so later ordering and visibility work on
			// slot.transform.parent, the instantiated row.
			slot = instance.GetComponentInChildren<ClothShopSlot>();
			GameObject itemSprite = Singleton<LoadSprite>.Instance.LoadItem(item.mID, item.mType);
			slot.Init(item, itemSprite, this);
            instance.transform.SetParent(content);
            instance.transform.localScale = Vector2.one;
			listClothSlot.Add(slot);
			if (item.available == Available.MathThreeOnly) 
			{
				listClothSlotMatchThree.Add (slot);
				instance.SetActive (false);
			}
			currentIndexItemLoaded ++;
		}
		UpdateOwnedFirst ();
	}

	/// <summary>
	/// Bring owned or worn slots to the front, then move the slot matching the dressing room's
	/// current item ahead of them.
	/// </summary>
	void UpdateOwnedFirst()
	{
		for (int i = 0; i < listClothSlot.Count; i ++) 
		{
			bool isWearing = Singleton<DressingRoomBehaviour>.Instance.IsWearing(listClothSlot [i].mChild);
			if (listClothSlot [i].IsOwned () || isWearing) 
			{
				// Each SetAsFirstSibling pushes earlier ones back, so owned slots A then B end up
				// ordered B, A. This also reactivates a hidden MathThreeOnly slot that is owned or
				// worn.
				listClothSlot [i].transform.parent.SetAsFirstSibling ();
				listClothSlot [i].transform.parent.gameObject.SetActive (true);
			}
			listClothSlot [i].UpdateOwned (isWearing);
		}
		for (int i = 0; i < listClothSlot.Count; i ++) 
		{
			// This pass runs after the owned pass, so the selected slot ends up first of all.
			if (listClothSlot [i].mChild.mID == Singleton<DressingRoomBehaviour>.Instance.CurrentSlot.itemId) 
			{
				listClothSlot [i].Selected = true;
				listClothSlot [i].transform.parent.SetAsFirstSibling ();
			}
			else 
			{
				listClothSlot [i].Selected = false;
			}
		}
	}

	void UpdateItemInMathThreeOnly()
	{
		for (int i = 0; i < listClothSlotMatchThree.Count; i++) 
		{
			// Requires the ShopType enum name to equal the item's type string from the config.
			if (listClothSlotMatchThree [i].mChild.mType == type.ToString() &&
				listClothSlotMatchThree [i].mChild.mID == Singleton<DressingRoomBehaviour>.Instance.CurrentSlot.itemId) 
			{
				listClothSlotMatchThree [i].transform.parent.gameObject.SetActive (true);
			}
		}
	}

	public void UpdateSelected()
	{
		for (int i = 0; i < listClothSlot.Count; i ++) 
		{
			if (listClothSlot [i].mChild.mID == Singleton<DressingRoomBehaviour>.Instance.CurrentSlot.itemId) 
			{
				listClothSlot [i].Selected = true;
			}
			else 
			{
				listClothSlot [i].Selected = false;
			}
		}
	}

	public void UpdateListStatus()
	{
		UpdateOwnedFirst ();
		UpdateItemInMathThreeOnly ();
	}

	void UpdateContentSize()
	{
		float slotWidth = 318;
		int slotsPerColumn = 2;
		// Two slots per column, excluding hidden match-three slots; e.g. 7 loaded with 1 hidden
		// gives 3, and 7 being odd adds 1, so 4 columns.
		int columns = (currentIndexItemLoaded - listClothSlotMatchThree.Count) / slotsPerColumn;
		if (currentIndexItemLoaded % 2 != 0) 
		{
			columns ++;
		}
		if (type == ShopType.Neck)
			columns += 1;
		if(type == ShopType.Wings)
			columns -= 1;
		// Continuing the example, a Neck panel gets 5 columns, so the width is 5 × 318 = 1590.
		content.sizeDelta = new Vector2 (columns * slotWidth, 0);
	}

	public void UpdateContentPosition()
	{
		content.anchoredPosition = Vector2.zero;
	}

	public void ShowItem(ClothShopSlot slot)
	{
		ClothShopItem item = slot.mChild;
		// Wings are reset before SetCloth dresses the new item.
		if (type == ShopType.Wings)
			Singleton<DressingRoomBehaviour>.Instance.meowWearingHelper.ResetWings();
		UpdateName (item);
		UpdatePrice (slot);
		Singleton<DressingRoomBehaviour>.Instance.meowWearingHelper.SetCloth (item.mType, item.mID);
		UpdateCurrentSlot (item);
		// Current-cloth indices are Face 0, Head 1, Wings 2, Neck 3; any other type string leaves
		// the array unchanged.
		switch (item.mType)
		{
		case "Head":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[1].value = item.mID;
			break;
		case "Face":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[0].value = item.mID;
			break;
		case "Wings":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[2].value = item.mID;
			break;
		case "Neck":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[3].value = item.mID;
			break;
		}

		Singleton<SoundController>.Instance.playButtonSound();
	}

	/// <summary>
	/// Same steps as ShowItem except no button sound is played.
	/// </summary>
	public void ShowItems(ClothShopSlot slot)
	{
		ClothShopItem item = slot.mChild;
		if (type == ShopType.Wings)
			Singleton<DressingRoomBehaviour>.Instance.meowWearingHelper.ResetWings();
		UpdateName (item);
		UpdatePrice (slot);
		Singleton<DressingRoomBehaviour>.Instance.meowWearingHelper.SetCloth (item.mType, item.mID);
		UpdateCurrentSlot (item);
		switch (item.mType)
		{
		case "Head":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[1].value = item.mID;
			break;
		case "Face":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[0].value = item.mID;
			break;
		case "Wings":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[2].value = item.mID;
			break;
		case "Neck":
			Singleton<DressingRoomBehaviour>.Instance.GetCurrentCloth()[3].value = item.mID;
			break;
		}
	}

	public void ShowItemWithoutPanel(string id,string types)
	{
		// First throws if no slot has this type and id; that happens outside the try, which only
		// swallows exceptions from slot.ShowItem.
		var slot = listClothSlot.First(item => item.mChild.mType == types && item.mChild.mID == id);
		try
		{
			slot.ShowItem();
		}
		catch
		{
		}
	}
			
	/// <summary>
	/// Clears every slot so that only the given one stays selected.
	/// </summary>
	public void SelectItem(ClothShopSlot item)
	{
		for (int i = 0; i < listClothSlot.Count; i++) 
		{
			listClothSlot [i].Selected = false;
		}
		item.Selected = true;
	}

	void UpdateCurrentSlot(ClothShopItem item)
	{
		// Dressing-room slots are indexed by the ShopType ordinal of this panel.
		Singleton<DressingRoomBehaviour>.Instance.slots [(int)type].SetItem (item.mID, item.mType);
	}

	void UpdateName(ClothShopItem item)
	{
		UpdateName (item.mID, item.mType, item.mName);
	}

	public void UpdateName(ButtonSlotBehaviour slot)
	{
		UpdateName (slot.itemId, slot.itemType);
	}

	public void UpdateName(string id, string type,string defaultName="")
	{
		// The localization key is Shop + type + "." + id, e.g. type Head and id 12 give
		// "ShopHead.12". A missing value falls back to defaultName.
		string name = LanguageManager.Instance.GetTextValue ("Shop" + type + "." + id);
		if (!string.IsNullOrEmpty (name)) 
		{
			// Arabic text is reshaped by ArabicFixer before display.
			if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar") 
			{
				name = ArabicFixer.Fix (name);
			}
			itemName.text = name;
		} 
		else 
		{
			itemName.text = defaultName;
		}
		// An empty id means nothing is worn in this category, so undress is disabled.
		if (string.IsNullOrEmpty (id)) 
		{
			btnUndress.interactable = false;
		} 
		else 
		{
			btnUndress.interactable = true;
		}
	}

	void UpdatePrice(ClothShopSlot slot)
	{
		ClothShopItem item = slot.mChild;
		// Owned or worn items are put on through ChangeCloth rather than getting a price tag.
		if(slot.IsOwned() || Singleton<DressingRoomBehaviour>.Instance.IsWearing(slot.mChild))
		{
			Singleton<DressingRoomBehaviour>.Instance.ChangeCloth (item.mType, item.mID, true, false);
		}
		else
		{
			if (PlayerData.Current.Level >= item.mUnlockLevel)
			{
				Singleton<DressingRoomBehaviour>.Instance.SetPriceTag (item.mCost, false);
			} 
			else 
			{
				
                // Caps the level used to index diamondCostByLevel at 15. This also overwrites the
                // item's stored unlock level.
                if(item.mUnlockLevel>15)
                {
                    item.mUnlockLevel=15;
                }
				// Diamond price for a locked item: with unlock level 20 and (int)mRate equal to 3,
				// the cost is diamondCostByLevel[15] + 20.
				int cost = GameModel.Instance.diamondCostByLevel[item.mUnlockLevel] + 
					((int)item.mRate - 1) * 10;
				Singleton<DressingRoomBehaviour>.Instance.SetPriceTag (cost, true);
			}
		}
	}

	public void ReloadLanguage()
	{
		// The undress label is looked up once and then cached.
		if (txtUndress == null)
			txtUndress = btnUndress.GetComponentInChildren<Text>();
		txtUndress.text = Singleton<GameText>.Instance.TEXT_DRESSING_ROOM_UNDRESS;
	}

	public void OnEndDrag()
	{
	}

	public void OnClickUnDress()
	{
		Singleton<DressingRoomBehaviour>.Instance.UnDress(type);
	}
}

/// <summary>
/// Orders owned items first, then featured ones, then lower unlock level, then lower rarity value;
/// items equal on all four compare as 0, and List.Sort may reorder such ties.
/// </summary>
public class ClothShopItemBasedComparer : IComparer<ClothShopItem>
{
	public int Compare(ClothShopItem a, ClothShopItem b )
	{
		if( a.IsOwned && !b.IsOwned )
		{
			return -1;
		}
		else if( b.IsOwned && !a.IsOwned )
		{
			return 1;
		}
        if (a.Featured && !b.Featured)
        {
            return -1;
        }
        if (b.Featured && !a.Featured)
        {
            return 1;
        }
		
		if (a.mUnlockLevel < b.mUnlockLevel)
			return -1;
		
		if (a.mUnlockLevel > b.mUnlockLevel)
			return 1;
		
		if (a.mRate < b.mRate)
			return -1;
		
		if (a.mRate > b.mRate)
			return 1;

		return 0;
	}
}
