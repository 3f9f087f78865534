/*
 * Runs the cat dressing room: a bottom bar that rises to show a cat's name, then expands into a
 * clothes shop with a slot and an item panel for each clothing category (head, face, neck, wings).
 * SetUp snapshots the cat's worn clothes into oldCloth and currentCloth, dresses a separate
 * preview renderer under meowHolder and fills the slots. ChangeCloth, UnDress and the slots' price
 * tags change that selection, and UpdateCost totals the prices to slide the Buy and Cancel buttons
 * in or out. Buying commits currentCloth to the cat and makes it the new snapshot, while Cancel
 * rebuilds from the snapshot. The state field gates the show and hide tweens, and the class also
 * picks random or prioritized clothing items for other callers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DressingRoomBehaviour : Singleton<DressingRoomBehaviour>
{
	/// <summary>
	/// Where the room sits: Disappear is off screen below (y -1890), AppearPanel is the name bar
	/// only (y -1180), and ShowShop is the full shop at y 0.
	/// </summary>
	public enum DressingRoomState
    {
		Disappear,
		AppearPanel,
		ShowShop,
    }

	/// <summary>
	/// Category selector for GetItemWithID and GetRandomItem; its declared order is not the
	/// listPanelLoader order, which those methods hard-code as Head 0, Face 1, Neck 2, Wings 3.
	/// </summary>
	public enum TypeItem
    {
		Head,
		Neck,
		Wings,
		Face,
    }

	/// <summary>
	/// Filter mode for GetRandomItem's level test: Smaller means unlock level at or below the
	/// level, Equal means exactly it, Bigger means above it.
	/// </summary>
	public enum GetValue
	{
		Smaller,
		Equal,
		Bigger,
	}
	//==================================
	#region VARIABLE
	//==================================
	[Header("Slot")]
	public ButtonSlotBehaviour[] slots;
	[Header("Cat Name")]
	public InputField txtCatName;
	[Header("Panel Shop")]
	public RectTransform[] panels;
	[Header("Sprites")]
	public Sprite coinSprite;
	public Sprite diamondSprite;
	[Header("Cost")]
	public Text txtCoinCost;
	public Text txtDiamondCost;
	public RectTransform btnBuy;
	public RectTransform btnCancel;
	public RectTransform btnClose;
	[Header("Meow")]
	public MeowBehaviour currentMeow;
	public List<MeowBehaviour> listMeow;
	public Transform meowHolder;
	
	private SpineAnimationBehaviour meowSpine;

	private RectTransform rectTransform;

	/// <summary>
	/// Position of currentMeow in listMeow, which the next and previous buttons step through with
	/// wrap-around.
	/// </summary>
	private int meowIndex;

	/// <summary>
	/// Raycaster on the parent canvas, switched off by DisableUI so the room ignores touches while
	/// a dialog is up.
	/// </summary>
	private GraphicRaycaster graphicRaycaster;

	[HideInInspector]
	public List<ClothShopPanelLoader> listPanelLoader = new List<ClothShopPanelLoader>();
	/// <summary>
	/// Snapshot taken by SetUp of what the cat wore, indexed Face 0, Head 1, Wings 2, Neck 3;
	/// Cancel rebuilds from it and a purchase overwrites it.
	/// </summary>
	private ClothCreate[] oldCloth;
	public ClothCreate[] GetOldCloth()
	{
		return oldCloth;
	}
	private ClothCreate[] currentCloth;
	/// <summary>
	/// Returns the array itself rather than a copy, so a caller writing to its elements changes
	/// what OnBuySuccess commits to the cat.
	/// </summary>
	public ClothCreate[] GetCurrentCloth()
	{
		return currentCloth;
	}
	public ShopType currentType;
	/// <summary>
	/// Outgoing tab from the last switch; the panel slide-out callback reads it when the tween
	/// ends, not when it is queued.
	/// </summary>
	private ShopType lastType;
	/// <summary>
	/// Both properties index by the ShopType value, so slots and panels must be ordered in the
	/// Inspector to match that enum.
	/// </summary>
	public ButtonSlotBehaviour CurrentSlot { get { return slots[(int)currentType]; } }
	public ClothShopPanelLoader CurrentPanel { get { return listPanelLoader[(int)currentType]; } }
	public DressingRoomState state;

	/// <summary>
	/// Panels wait 1500 units off screen to either side and slide to x 0 when their tab opens.
	/// </summary>
	private const float PANEL_SHOP_RIGHT_POS_X = 1500f;
	private const float PANEL_SHOP_LEFT_POS_X = -1500f;
	private const float PANEL_SHOP_IDLE_POS_X = 0f;

	/// <summary>
	/// Buy and Cancel rest off screen to the right and left while nothing is priced and slide in
	/// once a cost appears; Close drops below at the same time.
	/// </summary>
	private const float BUTTON_BUY_RIGHT_POS_X = 1180f;
	private const float BUTTON_BUY_IDLE_POS_X = 239f;

	private const float BUTTON_CANCEL_LEFT_POS_X = -1110f;
	private const float BUTTON_CANCEL_IDLE_POS_X = -300f;

	private const float BUTTON_CLOSE_IDLE_POS_Y = -1138f;
	private const float BUTTON_CLOSE_BOT_POS_Y = -1650f;

	private const float DRESSING_ROOM_BOT_DISAPPEAR_POS_Y = -1890f;
	private const float DRESSING_ROOM_BOT_APPEAR_POS_Y = -1180f;
	private const float DRESSING_ROOM_SHOW_SHOP = 0f;

	/// <summary>
	/// Sums of every slot's coin and diamond price, rebuilt by UpdateCost and checked against the
	/// player's balance by OnTouchBuy.
	/// </summary>
	[HideInInspector] public int coinCost;
	[HideInInspector] public int diamondCost;

	private float panelSwitchDuration = 0.4f;
	private float panelUpDuration = 0.3f;

	/// <summary>
	/// Name the cat had when SetUp ran; OnChangeValue puts it back if the field is cleared.
	/// </summary>
	private string previousName = string.Empty;

	private Text txtClose;
	private Text txtBuy;
	private Text txtCancel;

	[SerializeField] private GameObject allButton;

	[HideInInspector]
	public TypeItem typeItems;
	//==================================
	#endregion
	#region UNITY EVENT
	//==================================
	protected override void Awake()
	{
		// Each panel loads the item config for its own type, is hidden, and is appended in panels
		// order, so listPanelLoader indices match panels indices. A panel whose type has no case
		// is still added but loads nothing.
		base.Awake();
		rectTransform = GetComponent<RectTransform>();
		for (int i = 0; i < panels.Length; i++)
		{
			var p = panels[i].GetComponent<ClothShopPanelLoader>();
			switch (p.type)
			{
				case ShopType.Face:
					p.Load(GameModel.Instance.GetFaceItemConfig(), p.type.ToString());
					break;
				case ShopType.Head:
					p.Load(GameModel.Instance.GetHeadItemConfig(), p.type.ToString());
					break;
				case ShopType.Neck:
					p.Load(GameModel.Instance.GetNeckItemConfig(), p.type.ToString());
					break;
				case ShopType.Wings:
					p.Load(GameModel.Instance.GetWingItemConfig(), p.type.ToString());
					break;
			}
			panels[i].gameObject.SetActive(false);
			listPanelLoader.Add(p);
		}

		// The raycaster is read from the parent, so this object must sit directly under the canvas
		// that has it.
		graphicRaycaster = transform.parent.GetComponent<GraphicRaycaster>();
	}
	//==================================
	#endregion
	#region API
	//==================================
	public RectTransform selectedObj;


	/// <summary>
	/// Searches the loader for the category by item ID and returns null when the ID or category is
	/// not found; the fixed indices assume panels are ordered Head, Face, Neck, Wings.
	/// </summary>
	public ClothShopItem GetItemWithID(string idItem, TypeItem typeItem)
    {
		ClothShopItem item = null;
		switch (typeItem)
		{
			case TypeItem.Head:
				item = listPanelLoader[0].listClothItem.Find(items => items.mID == idItem);
				break;
			case TypeItem.Face:
				item = listPanelLoader[1].listClothItem.Find(items => items.mID == idItem);
				break;
			case TypeItem.Neck:
				item = listPanelLoader[2].listClothItem.Find(items => items.mID == idItem);
				break;
			case TypeItem.Wings:
				item = listPanelLoader[3].listClothItem.Find(items => items.mID == idItem);
				break;
		}

		return item;
	}

	/// <summary>
	/// Returns a random configured priority item of the given rarity that the player neither owns
	/// nor has on any cat, or null when none qualifies or the priority window has run out.
	/// </summary>
	public ClothShopItem GetPriorityCloth(ShopItemRare rarity)
	{
		ClothShopItem ClothItem = null;
		List<ShopItemProperty> items = new List<ShopItemProperty>();
		switch (rarity)
		{
			case ShopItemRare.common:
				items = GameModel.Instance.GetItemsFeatureShop("priority_cloth", ShopItemRare.common);
				break;
			case ShopItemRare.rare:
				items = GameModel.Instance.GetItemsFeatureShop("priority_cloth", ShopItemRare.rare);
				break;
			case ShopItemRare.legendary:
				items = GameModel.Instance.GetItemsFeatureShop("priority_cloth", ShopItemRare.legendary);
				break;
		}

		if (items.Count == 0) return null;

		if (IsClothesValidToPrioritize(items))
		{

			int index = 0;

			// Draws without replacement: each rejected entry is removed, so the loop ends after at
			// most items.Count draws.
			while (items.Count > 0)
			{
				index = Random.Range(0, items.Count);
				if (IsUsersHavePriorityCloth(items[index]))
				{
					// The config's Name must spell a TypeItem member exactly, since Enum.Parse is
					// used without a fallback.
					ClothItem = GetItemWithID(items[index].PriorityItem, (TypeItem)System.Enum.Parse(typeof(TypeItem), items[index].Name));
					return ClothItem;
				}
				items.RemoveAt(index);
			}
		}
		return null;
    }

	/// <summary>
	/// Builds a signature such as "hatA|bowB|" from the list and compares it with the one stored
	/// for the rarity. With the same list saved 5 days ago and PriorityDays 7 it returns true; at 8
	/// days it returns false. A changed list saves the new signature with the current time and
	/// restarts the window.
	/// </summary>
	private bool IsClothesValidToPrioritize(List<ShopItemProperty> items)
    {
		string currPriorityIDs = string.Empty;

		for (int i = 0; i < items.Count; i++)
        {
			currPriorityIDs += items[i].PriorityItem + "|";
        }

		if (string.IsNullOrEmpty(currPriorityIDs)) return false;

		string savedPriorityIDs = string.Empty;
		System.DateTime dateTime = System.DateTime.MinValue;

		// Rarity, like PriorityDays below, is read from the first entry only, so the list is
		// expected to hold one rarity.
		switch (items[0].Rare)
        {
			case 1:
				savedPriorityIDs = PlayerPrefs.GetString("CommonPriorityCloth", "None");
				// Stored as tick counts; the defaults "None" and tick 0 apply when nothing is
				// saved yet, so the first call sees a changed signature and saves it.
				dateTime = new System.DateTime(long.Parse(PlayerPrefs.GetString("CommonPriorityClothDate", "0")));
				break;
			case 2:
				savedPriorityIDs = PlayerPrefs.GetString("RarePriorityCloth", "None");
				dateTime = new System.DateTime(long.Parse(PlayerPrefs.GetString("RarePriorityClothDate", "0")));
				break;
			case 3:
				savedPriorityIDs = PlayerPrefs.GetString("LegendPriorityCloth", "None");
				dateTime = new System.DateTime(long.Parse(PlayerPrefs.GetString("LegendPriorityClothDate", "0")));
				break;
        }

		if (currPriorityIDs == savedPriorityIDs)
        {
			if ((System.DateTime.UtcNow - dateTime).TotalDays >= items[0].PriorityDays)
            {
				return false;
            }
        }

		if (currPriorityIDs != savedPriorityIDs)
		{
			savedPriorityIDs = currPriorityIDs;
			dateTime = System.DateTime.UtcNow;

			switch (items[0].Rare)
			{
				case 1:
					PlayerPrefs.SetString("CommonPriorityCloth", savedPriorityIDs);
					PlayerPrefs.SetString("CommonPriorityClothDate", dateTime.Ticks.ToString());
					break;
				case 2:
					PlayerPrefs.SetString("RarePriorityCloth", savedPriorityIDs);
					PlayerPrefs.SetString("RarePriorityClothDate", dateTime.Ticks.ToString());
					break;
				case 3:
					PlayerPrefs.SetString("LegendPriorityCloth", savedPriorityIDs);
					PlayerPrefs.SetString("LegendPriorityClothDate", dateTime.Ticks.ToString());
					break;
			}
		}

		return true;
    }

	/// <summary>
	/// Returns true only when the player holds no positive count of the item and no cat wears it in
	/// the matching slot; a missing key in the inner dictionary counts as not owned.
	/// </summary>
	private bool IsUsersHavePriorityCloth(ShopItemProperty item)
    {

		// Indexing by item.Name assumes the cloths dictionary already has an entry for that
		// category.
		if (PlayerData.Current.cloths[item.Name].ContainsKey(item.PriorityItem))
		{
			if (PlayerData.Current.cloths[item.Name][item.PriorityItem] > 0)
			{
				return false;
			}
		}

		for (int i = 0; i < PlayerData.Current.cats.Count; i++)
        {
            switch (item.Name)
            {
                case "Head":
                    if (PlayerData.Current.cats[i].clothHead == item.PriorityItem)
                    {
                        return false;
                    }
                    break;
                case "Face":
                    if (PlayerData.Current.cats[i].clothFace == item.PriorityItem)
                    {
                        return false;
                    }
                    break;
                case "Neck":
                    if (PlayerData.Current.cats[i].clothNeck == item.PriorityItem)
                    {
                        return false;
                    }
                    break;
                case "Wing":
                case "Wings":
                    if (PlayerData.Current.cats[i].clothWings == item.PriorityItem)
                    {
                        return false;
                    }
                    break;
            }
        }

            return true;
    }

	/// <summary>
	/// Reused work list; both GetRandomItem overloads clear or replace it on each call.
	/// </summary>
	private List<ClothShopItem> itemRandom = new List<ClothShopItem>();

	/// <summary>
	/// Picks a random item of one category by unlock level, skipping any in DontGetItems, and
	/// returns null if nothing is left.
	/// </summary>
	public ClothShopItem GetRandomItem(int levelMax, TypeItem typeItemLoad, GetValue getValueType, List<ClothShopItem> DontGetItems)
	{
		ClothShopItem item = null;

		itemRandom.Clear();

		switch (typeItemLoad)
		{

			case TypeItem.Head:

				// When the filter finds nothing the level drops by one and the filter runs again.
				// For example, Equal with level 3 and no level-3 items retries at 2, then 1 and 0,
				// and stops once the level passes below 0.
				while (itemRandom.Count == 0)
                {
					switch (getValueType)
					{

						case GetValue.Smaller:
							itemRandom = listPanelLoader[0].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel <= levelMax));
							break;
						case GetValue.Equal:
							itemRandom = listPanelLoader[0].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax));
							break;
						case GetValue.Bigger:
							itemRandom = listPanelLoader[0].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel > levelMax));
							break;
					}

					levelMax -= 1;
					if (levelMax < 0)
					{
						break;
					}


				}
				
				break;
			case TypeItem.Face:

				while (itemRandom.Count == 0)
				{
					switch (getValueType)
					{

						case GetValue.Smaller:
							itemRandom = listPanelLoader[1].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel <= levelMax));
							break;
						case GetValue.Equal:
							itemRandom = listPanelLoader[1].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax));
							break;
						case GetValue.Bigger:
							itemRandom = listPanelLoader[1].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel > levelMax));
							break;
					}

					levelMax -= 1;
					if (levelMax < 0)
					{
						break;
					}


				}

				break;
			case TypeItem.Neck:
				while (itemRandom.Count == 0)
				{
					switch (getValueType)
					{

						case GetValue.Smaller:
							itemRandom = listPanelLoader[2].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel <= levelMax));
							break;
						case GetValue.Equal:
							itemRandom = listPanelLoader[2].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax));
							break;
						case GetValue.Bigger:
							itemRandom = listPanelLoader[2].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel > levelMax));
							break;
					}

					levelMax -= 1;
					if (levelMax < 0)
					{
						break;
					}
				}
				break;
			case TypeItem.Wings:
				while (itemRandom.Count == 0)
				{
					switch (getValueType)
					{

						case GetValue.Smaller:
							itemRandom = listPanelLoader[3].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel <= levelMax));
							break;
						case GetValue.Equal:
							itemRandom = listPanelLoader[3].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax));
							break;
						case GetValue.Bigger:
							itemRandom = listPanelLoader[3].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel > levelMax));
							break;
					}

					levelMax -= 1;
					if (levelMax < 0)
					{
						break;
					}


				}
				break;
		}

		if (itemRandom.Count != 0)
        {
			// Each draw removes the item from the candidates; the loop ends on the first item not
			// excluded or when the list runs out, so it returns null if the last candidate was
			// excluded.
			while (item == null)
            {
				item = itemRandom[Random.Range(0, itemRandom.Count)];
				itemRandom.Remove(item);

				if (DontGetItems.Contains(item))
                {
					item = null;
                }

				if (itemRandom.Count <= 0)
				{
					break;
				}
			}

		}


		return item;
    }

	/// <summary>
	/// Same draw as above but pools exact-level items from all four categories and has no fallback
	/// to lower levels.
	/// </summary>
	public ClothShopItem GetRandomItem(int levelMax, List<ClothShopItem> DontGetItems)
    {
		ClothShopItem item = null;
		itemRandom.Clear();

		itemRandom.AddRange(listPanelLoader[0].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax)));
		itemRandom.AddRange(listPanelLoader[1].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax)));
		itemRandom.AddRange(listPanelLoader[2].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax)));
		itemRandom.AddRange(listPanelLoader[3].listClothItem.FindAll(itemsFind => (itemsFind.mUnlockLevel == levelMax)));

		if (itemRandom.Count != 0)
		{
			while (item == null)
			{
				item = itemRandom[Random.Range(0, itemRandom.Count)];
				itemRandom.Remove(item);
				if (DontGetItems.Contains(item))
				{
					item = null;
				}
				if (itemRandom.Count <= 0)
				{
					break;
				}
			}

		}


		return item;
	}

	private void ClearSlots()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].ClearItem();
		}
	}

	private void ClearMeowHolder()
	{
		// Destroy is deferred to the end of the frame, so childCount stays stable while this loop
		// runs.
		for (int i = 0; i < meowHolder.childCount; i++)
		{
			Destroy(meowHolder.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Replaces the preview renderer with a fresh instance of the skin's prefab and keeps its
	/// wearing helper; every later preview dressing goes through meowWearingHelper.
	/// </summary>
	private void SetupMeow(MeowSkin skin)
	{
		ClearMeowHolder();
		// The prefab is loaded by skin name under Resources, so each MeowSkin value needs a
		// matching prefab there.
		var meow = Instantiate(Resources.Load(string.Format("prefabs/ai/meowrenderer/{0}", skin.ToString()))) as GameObject;
		meow.transform.parent = meowHolder;
		meow.transform.localScale = Vector3.one;
		meow.transform.localPosition = Vector3.zero;
		var temp = meow.GetComponent<SpineAnimationBehaviour>();
		temp.Init();
		temp.changeSortingLayer("overlay", 1);
		meowWearingHelper = meow.GetComponent<MeowWearingHelper>();
	}
	[HideInInspector]
	public MeowWearingHelper meowWearingHelper;

	/// <summary>
	/// One category and the item ID worn in it; an empty value means the category is bare.
	/// </summary>
	[System.Serializable]
	public struct ClothCreate
	{
		public string key;
		public string value;
	}

	/// <summary>
	/// Must run before any clothing edit, since oldCloth, currentCloth and meowWearingHelper are
	/// all set here. Passing initCloth keeps an existing snapshot, which is how ResetAllCloth
	/// rebuilds the preview.
	/// </summary>
	public void SetUp(
		MeowBehaviour meow, 
		ClothCreate[] initCloth = null)
	{
		currentMeow = meow;
		meowIndex = listMeow.IndexOf(meow);
		// A cat that is not in listMeow falls back to index 0 for the next and previous buttons.
		if (meowIndex < 0) meowIndex = 0;
		previousName = meow.meowProperties.name;
		txtCatName.text = meow.meowProperties.name;
		SetupMeow(currentMeow.meowProperties.skin);

		// clone cloth of cat
		if (initCloth == null)
        {
			oldCloth = new ClothCreate[4];
			oldCloth[0].key = "Face";
			oldCloth[0].value = currentMeow.meowProperties.clothFace;
			oldCloth[1].key = "Head";
			oldCloth[1].value = currentMeow.meowProperties.clothHead;
			oldCloth[2].key = "Wings";
			oldCloth[2].value = currentMeow.meowProperties.clothWings;
			oldCloth[3].key = "Neck";
			oldCloth[3].value = currentMeow.meowProperties.clothNeck;
		}
		else
        {
			oldCloth = initCloth;

		}
		

		
		// currentCloth always starts from the cat's live properties, even when the preview below
		// is dressed from an older snapshot.
		currentCloth = new ClothCreate[4];

		
		currentCloth[0].key = "Face";
		currentCloth[0].value = currentMeow.meowProperties.clothFace;
		
		currentCloth[1].key = "Head";
		currentCloth[1].value = currentMeow.meowProperties.clothHead;
		
		currentCloth[2].key = "Wings";
		currentCloth[2].value = currentMeow.meowProperties.clothWings;
		
		currentCloth[3].key = "Neck";
		currentCloth[3].value = currentMeow.meowProperties.clothNeck;
		// The preview and slots are dressed from oldCloth, not from the cat's current properties.
		string head = oldCloth[1].value;
		string face = oldCloth[0].value;
		string neck = oldCloth[3].value;
		string wings = oldCloth[2].value;

		// setup cloth when init choose
		
		if (!string.IsNullOrEmpty(head))
		{
			string finalHeadTemp = head;

			// Only the head ID is cut at the first '#', so "hat01#2" is shown as "hat01".
			if (head.IndexOf('#') >= 0)
			{
				finalHeadTemp = head.Split('#')[0];
			}

			meowWearingHelper.SetCloth("Head", finalHeadTemp);
			slots[0].SetItem(finalHeadTemp, "Head");
		}
		else
		{
			slots[0].ClearItem();
		}
		
		if (!string.IsNullOrEmpty(face))
		{
			meowWearingHelper.SetCloth("Face", face);
			slots[1].SetItem(face, "Face");
		}
		else
		{
			slots[1].ClearItem();
		}
		
		if (!string.IsNullOrEmpty(neck))
		{
			meowWearingHelper.SetCloth("Neck", neck);
			slots[2].SetItem(neck, "Neck");
		}
		else
		{
			slots[2].ClearItem();
		}
		
		if (!string.IsNullOrEmpty(wings))
		{
			meowWearingHelper.SetCloth("Wings", wings);
			slots[3].SetItem(wings, "Wings");
		}
		else
		{
			slots[3].ClearItem();
		}
	}

	/// <summary>
	/// Opens the shop on the given category tab, or slides between tabs when the shop is already
	/// open; picking the tab that is already open does nothing.
	/// </summary>
	public void SelectSlotItem(ShopType type)
	{

		if (currentType == type && state == DressingRoomState.ShowShop) return;

		Singleton<SoundController>.Instance.playSound(17);

		selectedObj.DOMoveX(slots[(int)type].itemHolder.transform.position.x, 0.3f);

		if (state == DressingRoomState.ShowShop)
		{
			// Moving to a higher tab slides the old panel left and brings the new one in from the
			// right; otherwise the directions swap.
			if ((int)currentType < (int)type)
			{
				panels[(int)currentType].DOAnchorPosX(PANEL_SHOP_LEFT_POS_X, panelSwitchDuration).OnComplete(delegate
				   {
					   // Hides whatever lastType holds when the 0.4 s tween ends, which is the
					   // outgoing tab because lastType is assigned below before the tween
					   // finishes.
					   panels[(int)lastType].gameObject.SetActive(false);
				   });

				panels[(int)type].anchoredPosition = new Vector2(PANEL_SHOP_RIGHT_POS_X, panels[(int)type].anchoredPosition.y);
				panels[(int)type].gameObject.SetActive(true);
				panels[(int)type].DOAnchorPosX(PANEL_SHOP_IDLE_POS_X, panelSwitchDuration);
			}
			else
			{
				panels[(int)currentType].DOAnchorPosX(PANEL_SHOP_RIGHT_POS_X, panelSwitchDuration).OnComplete(delegate
				{
					panels[(int)lastType].gameObject.SetActive(false);
				});

				panels[(int)type].anchoredPosition = new Vector2(PANEL_SHOP_LEFT_POS_X, panels[(int)type].anchoredPosition.y);
				panels[(int)type].gameObject.SetActive(true);
				panels[(int)type].DOAnchorPosX(PANEL_SHOP_IDLE_POS_X, panelSwitchDuration);
			}

		}
		else
		{
			// With the shop closed the panels swap at once and ShowShop plays the rise animation.
			panels[(int)currentType].gameObject.SetActive(false);
			panels[(int)type].gameObject.SetActive(true);
			panels[(int)type].anchoredPosition = new Vector2(PANEL_SHOP_IDLE_POS_X, panels[(int)type].anchoredPosition.y);
			ShowShop();
		}
		lastType = currentType;
		currentType = type;

		CurrentPanel.UpdateListStatus();
		CurrentPanel.UpdateName(CurrentSlot);
	}


	/// <summary>
	/// Changes the active tab and refreshes its list without any animation or sound.
	/// </summary>
	public void SelectSlot(ShopType type)
    {
		lastType = currentType;
		currentType = type;

		CurrentPanel.UpdateListStatus();
		CurrentPanel.UpdateName(CurrentSlot);

	}

	/// <summary>
	/// Rebuilds the preview and slots from the snapshot, which undoes unbought changes shown there.
	/// </summary>
	public void ResetAllCloth()
	{
		SetUp(currentMeow, oldCloth);

	}
	public void SetPriceTag(int price, bool useDiamond)
	{
		CurrentSlot.SetPriceTag(price, useDiamond);
		UpdateCost();
	}
	/// <summary>
	/// Totals all slot prices, shows only the currency labels whose total is positive, and slides
	/// the buttons to match.
	/// </summary>
	public void UpdateCost()
	{
		coinCost = 0;
		diamondCost = 0;
		txtCoinCost.transform.parent.gameObject.SetActive(false);
		txtDiamondCost.transform.parent.gameObject.SetActive(false);
		for (int i = 0; i < slots.Length; i++)
		{
			coinCost += slots[i].coinCost;
			diamondCost += slots[i].diamondCost;
		}

		txtCoinCost.text = coinCost.ToString();
		txtDiamondCost.text = diamondCost.ToString();
		if (coinCost > 0)
			txtCoinCost.transform.parent.gameObject.SetActive(true);
		if (diamondCost > 0)
			txtDiamondCost.transform.parent.gameObject.SetActive(true);
		if (coinCost > 0 || diamondCost > 0)
		{
			// Killing running button tweens first stops an earlier slide from fighting this one
			// when prices change quickly.
			btnBuy.DOKill();
			btnCancel.DOKill();
			btnClose.DOKill();
			btnClose.DOAnchorPosY(BUTTON_CLOSE_BOT_POS_Y, 0.3f);
			btnBuy.DOAnchorPosX(BUTTON_BUY_IDLE_POS_X, 0.34f).SetEase(Ease.OutBack);
			btnCancel.DOAnchorPosX(BUTTON_CANCEL_IDLE_POS_X, 0.34f).SetEase(Ease.OutBack);
		}

		if (coinCost == 0 && diamondCost == 0)
		{
			btnBuy.DOKill();
			btnCancel.DOKill();
			btnClose.DOKill();
			btnBuy.DOAnchorPosX(BUTTON_BUY_RIGHT_POS_X, 0.3f).SetEase(Ease.InBack);
			btnCancel.DOAnchorPosX(BUTTON_CANCEL_LEFT_POS_X, 0.3f).SetEase(Ease.InBack);
			btnClose.DOAnchorPosY(BUTTON_CLOSE_IDLE_POS_Y, 0.5f);
		}

	}
	/// <summary>
	/// Applies an item to the real cat: the ID it wore in that category goes back to the item
	/// panel, then the new ID is written and shown.
	/// </summary>
	public void ChangeCloth(string type, string id, bool isOwned, bool isBuyNew)
	{
		// return old cloth from pannel
		var oldId = string.Empty;
		switch (type)
		{
			case "Head":
				oldId = currentMeow.meowProperties.clothHead;
				break;
			case "Face":
				oldId = currentMeow.meowProperties.clothFace;
				break;
			case "Wings":
				oldId = currentMeow.meowProperties.clothWings;
				break;
			case "Neck":
				oldId = currentMeow.meowProperties.clothNeck;
				break;
		}
		if (!string.IsNullOrEmpty(oldId))
		{
			PanelItemBehaviour.Instance.returnClothToPanel(type, oldId, true);
			PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
		}
		switch (type)
		{
			case "Head":
				currentMeow.meowProperties.clothHead = id;
				break;
			case "Face":
				currentMeow.meowProperties.clothFace = id;
				break;
			case "Wings":
				currentMeow.meowProperties.clothWings = id;
				break;
			case "Neck":
				currentMeow.meowProperties.clothNeck = id;
				break;
		}


		// Wings are disabled before the new set is applied to the cat.
		if (type == "Wings")
		{
			currentMeow.DisableWing();
		}
		currentMeow.SetCloth(type, id);

		// An owned item costs nothing: one unit is taken from the panel's count and the current
		// slot's price is cleared.
		if (isOwned)
		{
			ClothItemBehaviour item = PanelItemBehaviour.Instance.scrollRect.GetItem(type, id) as ClothItemBehaviour;
			if (item != null)
				item.substractQuatity(1);
			CurrentSlot.ClearPrice();
			UpdateCost();
		}
		

	}

	/// <summary>
	/// True when the item's ID is what the current cat wears in the item's category; a null item,
	/// no current cat or an unknown category gives false.
	/// </summary>
	public bool IsWearing(ClothShopItem item)
    {
		if (item != null)
		{
			if (currentMeow != null)
			{
				switch (item.mType)
				{
					case "Head":
						return item.mID == currentMeow.meowProperties.clothHead;
					case "Face":
						return item.mID == currentMeow.meowProperties.clothFace;
					case "Wings":
						return item.mID == currentMeow.meowProperties.clothWings;
					case "Neck":
						return item.mID == currentMeow.meowProperties.clothNeck;
				}
			}
		}
		
		return false;
	}
	/// <summary>
	/// Takes the worn item off the real cat in one category, returning it to the item panel when
	/// there was one.
	/// </summary>
	public void ReturnClothToPanel(string type)
	{
		var id = string.Empty;
		switch (type)
		{
			case "Head":
				id = currentMeow.meowProperties.clothHead;
				break;
			case "Face":
				id = currentMeow.meowProperties.clothFace;
				break;
			case "Wings":
				id = currentMeow.meowProperties.clothWings;
				break;
			case "Neck":
				id = currentMeow.meowProperties.clothNeck;
				break;
		}
		if (!string.IsNullOrEmpty(id))
		{
			PanelItemBehaviour.Instance.returnClothToPanel(type, id, true);
			PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
		}


		switch (type)
		{
			case "Head":
				currentMeow.meowProperties.clothHead = string.Empty;
				break;
			case "Face":
				currentMeow.meowProperties.clothFace = string.Empty;
				break;
			case "Wings":
				currentMeow.meowProperties.clothWings = string.Empty;
				break;
			case "Neck":
				currentMeow.meowProperties.clothNeck = string.Empty;
				break;
		}
		if (type == "Wings")
		{
			currentMeow.DisableWing();
		}
		else
		{
			currentMeow.meowWearingHelper.ResetCloth(type);
		}

	}
	/// <summary>
	/// Strips a category from both the preview and the real cat. Blanking both snapshots afterwards
	/// keeps Cancel from putting the item back and keeps a later purchase from returning it again.
	/// </summary>
	public void UnDress(ShopType type)
	{
		slots[(int)type].ClearItem();
		listPanelLoader[(int)type].UpdateName(slots[(int)type]);
		if (type == ShopType.Wings)
		{
			meowWearingHelper.ResetWings();
		}
		else
		{
			meowWearingHelper.ResetCloth(type.ToString());
		}
	
		UpdateCost();
		listPanelLoader[(int)type].UpdateSelected();
		// Runs after the preview reset but reads the cat's own ID, which is still set at this
		// point, so the removed item is returned before being cleared.
		ReturnClothToPanel(type.ToString());
		switch (type)
		{
			case ShopType.Face:
				oldCloth[0].value = string.Empty;
				currentCloth[0].value = string.Empty;
				break;
			case ShopType.Head:
				oldCloth[1].value = string.Empty;
				currentCloth[1].value = string.Empty;
				break;
			case ShopType.Neck:
				oldCloth[3].value = string.Empty;
				currentCloth[3].value = string.Empty;
				break;
			case ShopType.Wings:
				oldCloth[2].value = string.Empty;
				currentCloth[2].value = string.Empty;
				break;
		}
	

		Singleton<SoundController>.Instance.playButtonSound();
	}

	#endregion
    #region Show Hide UI
    /// <summary>
    /// Raises the name bar for a cat; it does nothing if that cat's bar is already up, and plays
    /// the sound only when coming from fully hidden.
    /// </summary>
    public void ShowPanel(MeowBehaviour meow)
	{
		
		if (state == DressingRoomState.AppearPanel && currentMeow != null && currentMeow == meow)
		{
			return;
		}
		MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelMessage();
		txtCatName.gameObject.SetActive(true);
		ClearSlots();


		currentMeow = meow;
		SetUp(currentMeow);
		if (state == DressingRoomState.Disappear)
		{
			Singleton<SoundController>.Instance.playSound(17);
		}
		state = DressingRoomState.AppearPanel;
		// The preview renderer stays hidden until ShowShop's rise finishes.
		meowHolder.gameObject.SetActive(false);
		rectTransform.DOAnchorPosY(DRESSING_ROOM_BOT_APPEAR_POS_Y, panelUpDuration);
		allButton.SetActive(false);

		selectedObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the name-bar state can be hidden here; the callback runs when the slide down ends.
	/// </summary>
	public void HidePanel(TweenCallback callback = null)
	{
		if (state != DressingRoomState.AppearPanel) return;
		state = DressingRoomState.Disappear;
		Singleton<SoundController>.Instance.playSound(17);
		rectTransform.DOAnchorPosY(DRESSING_ROOM_BOT_DISAPPEAR_POS_Y, panelUpDuration).OnComplete(callback);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMissionUI();
	}

	/// <summary>
	/// Expands to the full shop over twice the bar duration; the smoke and preview renderer appear
	/// only once the room arrives at y 0.
	/// </summary>
	public void ShowShop()
	{
		ReloadLanguage();
		state = DressingRoomState.ShowShop;
		txtCatName.gameObject.SetActive(false);
		rectTransform.DOAnchorPosY(DRESSING_ROOM_SHOW_SHOP, panelUpDuration * 2).OnComplete(delegate 
		{
			ShowSmokeEffect();
			meowHolder.gameObject.SetActive(true);
		});
		allButton.SetActive(true);

		selectedObj.gameObject.SetActive(true);

		for (int i = 0; i < listPanelLoader.Count; i++)
		{
			listPanelLoader[i].UpdateContentPosition();
		}

		Singleton<SoundController>.Instance.playSound(17);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.HideMissionUI();
		MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false, true);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.HUD.SetActive(true);
	}

	/// <summary>
	/// Only an open shop can be closed. The preview renderer is destroyed at once, while slots,
	/// costs and the active panel are reset after the 0.6 s slide down.
	/// </summary>
	public void HideShop()
	{
		if (state != DressingRoomState.ShowShop) return;
		state = DressingRoomState.Disappear;
		meowHolder.gameObject.SetActive(false);
		ShowSmokeEffect();
		ClearMeowHolder();
		Singleton<SoundController>.Instance.playSound(17);
		rectTransform.DOAnchorPosY(DRESSING_ROOM_BOT_DISAPPEAR_POS_Y, panelUpDuration * 2).OnComplete(delegate 
		{
			allButton.SetActive(false);
			ClearSlots();
			UpdateCost();
			panels[(int)currentType].gameObject.SetActive(false);
			MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
			MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMissionUI();
		});
	}

	/// <summary>
	/// Takes a pooled smoke effect, places it on the preview at double scale, and sorts it above
	/// the renderer's overlay order of 1.
	/// </summary>
	public void ShowSmokeEffect()
	{
		var eff = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.smoke);
		eff.transform.position = meowHolder.position;
		eff.transform.localScale = Vector3.one * 2f;
		eff.transform.rotation = Quaternion.identity;
		var effSpine = eff.GetComponent<SpineAnimationBehaviour>();
		effSpine.Init();
		effSpine.changeSortingLayer("overlay", 2);
	}

	#endregion

	#region Button

	/// <summary>
	/// Coins are checked before diamonds, so when both are short only the coin dialog appears.
	/// </summary>
	public void OnTouchBuy()
	{
		if (coinCost > PlayerData.Current.coin)
		{
			OnNotEnoughCoin();
			return;
		}
		if (diamondCost > PlayerData.Current.diamond)
		{
			OnNotEnoughDiamond();
			return;
		}

		Singleton<SoundController>.Instance.playButtonSound();
		OnBuySuccess();


	}

	/// <summary>
	/// Charges both totals, commits currentCloth to the cat, logs each checked slot, then makes the
	/// bought set the new snapshot and saves.
	/// </summary>
	private void OnBuySuccess()
	{
		PlayerData.Current.coin -= coinCost;
		PlayerData.Current.diamond -= diamondCost;
		MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

		Singleton<AnalyticManager>.Instance.SendReceiptCash(coinCost, diamondCost);
		// add cloth to current cat
		currentMeow.meowProperties.clothFace = currentCloth[0].value;
		currentMeow.meowProperties.clothHead = currentCloth[1].value;
		currentMeow.meowProperties.clothWings = currentCloth[2].value;
		currentMeow.meowProperties.clothNeck = currentCloth[3].value;
		currentMeow.ReloadClothes();
		float nextDelay = 0;
		System.Text.StringBuilder buyClothesDataBuilder = new System.Text.StringBuilder();
		int index = -1;
		for (int j = 0; j < slots.Length; j++)
		{
			if (slots[j].HasChecked())
			{
				buyClothesDataBuilder.Append("Shop").Append(slots[j].itemType).Append(".").Append(slots[j].itemId);
				index = GameModel.Instance.analyticClothesID.IndexOf(buyClothesDataBuilder.ToString()) + 1;
				Singleton<AnalyticManager>.Instance.SendBuyClothes(buyClothesDataBuilder.ToString());
				Singleton<AnalyticManager>.Instance.SetClothesShopPurchasedEvent(buyClothesDataBuilder.ToString(), 
					PlayerData.Current.Level, 
					coinCost, 
					diamondCost);
				// Light effects are staggered 0.4 s apart: the first checked slot plays at 0, the
				// second at 0.4, the third at 0.8.
				slots[j].PlayLightAnimDelay(nextDelay);
				nextDelay += 0.4f;
				// Zeroing slot prices before UpdateCost slides Buy and Cancel away and Close back
				// up.
				slots[j].coinCost = 0;
				slots[j].diamondCost = 0;
			}
		}

		UpdateCost();


		for (int i = 0; i < currentCloth.Length; i++)
		{
			// A replaced item from the old snapshot goes back to the item panel, and copying
			// current into old means a later Cancel keeps the purchase.
			if (oldCloth[i].value != string.Empty && oldCloth[i].value != currentCloth[i].value)
			{
				PanelItemBehaviour.Instance.returnClothToPanel(currentCloth[i].key, oldCloth[i].value, true);
				PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
			}
			oldCloth[i].value = currentCloth[i].value;
		}
		for (int i = 0; i < listPanelLoader.Count; i++)
		{
			listPanelLoader[i].UpdateListStatus();
		}
		PlayerData.Save();

		Singleton<SoundController>.Instance.playSound(36);
	}

	/// <summary>
	/// Blocks the room behind a dialog; every path out (shop closed, no, dismiss) calls EnableUI.
	/// </summary>
	private void OnNotEnoughCoin()
	{
		DisableUI();
		AppManager.ShowYesNo(
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE,
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_DESC,
		delegate
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Coin, delegate 
			{
				EnableUI();
			}, delegate
			{
				MoreCoins.Instance.source = "PURCHASE_CLOTHES";
			});
		},
		delegate
		{
			EnableUI();
		},
		delegate
		{
			EnableUI();
		},
		Singleton<GameText>.Instance.TEXT_DIALOG_YES,
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW,
		4,
		"overlay"
		);
	}

	private void OnNotEnoughDiamond()
	{
		DisableUI();
		AppManager.ShowYesNo(
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
		delegate
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Diamond, delegate 
			{
				EnableUI();
			}, delegate
			{
				IAPController.source = "UNLOCK_CLOTHES";
			});
		},
		delegate
		{
			EnableUI();
		},
		delegate
		{
			EnableUI();
		},
		Singleton<GameText>.Instance.TEXT_DIALOG_YES,
		Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW,
		4,
		"overlay"
		);

	}

	/// <summary>
	/// Restores the snapshot and drops every slot's price, which slides the buttons away.
	/// </summary>
	public void OnTouchCancel()
	{
		ResetAllCloth();
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].ClearPrice();
		}

		UpdateCost();

		Singleton<SoundController>.Instance.playButtonSound();
	}

	public void OnTouchClose()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		HideShop();
	}

	/// <summary>
	/// Steps to the next cat with wrap-around: with 3 cats, index 2 goes to 0. SetUp gets null, so
	/// that cat's current clothes become the new snapshot.
	/// </summary>
	public void OnTouchNextMeow()
	{
		ShowSmokeEffect();
		meowIndex++;
		meowIndex = meowIndex < listMeow.Count ? meowIndex : 0;
		SetUp(listMeow[meowIndex], null);

		CurrentPanel.UpdateListStatus();
		CurrentPanel.UpdateName(CurrentSlot);
		CurrentSlot.ClearPrice();
		UpdateCost();


		Singleton<SoundController>.Instance.playButtonSound();
	}

	public void OnTouchPrevMeow()
	{
		ShowSmokeEffect();
		meowIndex--;
		// Going back from index 0 wraps to the last cat, so with 3 cats it lands on 2.
		meowIndex = meowIndex >= 0 ? meowIndex : listMeow.Count - 1;
		SetUp(listMeow[meowIndex], null);

		CurrentPanel.UpdateListStatus();
		CurrentPanel.UpdateName(CurrentSlot);
		CurrentSlot.ClearPrice();
		UpdateCost();

		Singleton<SoundController>.Instance.playButtonSound();
	}

	public void OnRenameDone()
	{
		// An empty field is first restored to previousName, so the write below uses either the
		// typed name or the old one.
		OnChangeValue(txtCatName.text);

		if (currentMeow != null || txtCatName.text.Length > 0)
		{
			currentMeow.meowProperties.name = txtCatName.text;
			currentMeow.UpdateBarInfo();
		}
	}

	/// <summary>
	/// Reverts the field to the name captured by SetUp whenever it is emptied.
	/// </summary>
	public void OnChangeValue(string value)
	{
		if (string.IsNullOrEmpty(value) || value.Length == 0)
		{
			txtCatName.text = previousName;
		}
	}

	public void DisableUI()
	{
		var canvas = MonoSingleton<SimulationInstanceBehaviour>.Instance.black.transform.parent.GetComponent<Canvas>();
		// Raising the black overlay canvas to order 3 puts it over the room while a dialog is
		// open; EnableUI sets it back to 0.
		canvas.sortingOrder = 3;
		graphicRaycaster.enabled = false;
	}

	public void EnableUI()
	{
		var canvas = MonoSingleton<SimulationInstanceBehaviour>.Instance.black.transform.parent.GetComponent<Canvas>();
		canvas.sortingOrder = 0;
		graphicRaycaster.enabled = true;
		MonoSingleton<SimulationInstanceBehaviour>.Instance.HUD.SetActive(true);
	}

	/// <summary>
	/// Caches each button's first child Text on first use, then sets the localized labels and has
	/// every panel reload its own text.
	/// </summary>
	void ReloadLanguage()
	{
		if (txtBuy == null)
		{
			txtBuy = btnBuy.GetComponentInChildren<Text>();
		}
		if (txtClose == null)
		{
			txtClose = btnClose.GetComponentInChildren<Text>();
		}
		if (txtCancel == null)
		{
			txtCancel = btnCancel.GetComponentInChildren<Text>();
		}
		txtBuy.text = Singleton<GameText>.Instance.TEXT_DIALOG_BUY;
		txtCancel.text = Singleton<GameText>.Instance.TEXT_DRESSING_ROOM_CANCEL;
		txtClose.text = Singleton<GameText>.Instance.TEXT_PREFAB_CLOTH_SHOP_CLOSE;

		for (int i = 0; i < listPanelLoader.Count; i++)
		{
			listPanelLoader[i].ReloadLanguage();
		}
	}
	#endregion
}
