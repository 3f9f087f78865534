using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;
using System;
using ArabicSupport;

public class LoadShopHelper : MonoBehaviour
{
	//dic to contain item information from shopData
	public Dictionary<string,List<ClothShopItem>> ItemDic;		// ItemDic[key string] = ClothShopItem[]
	[HideInInspector]
	public List<ClothShopSlot> listClothShopSlot; 

	float currentRatio; //  screen ratio

	void Start ()
	{
		// Aspect ratio is read once at Start; a Load that runs before Start sees 0 and uses 3
		// columns.
		currentRatio = 1.0f * Screen.width / Screen.height; // setup screen ratio
	}

	public void Load(){
		
		GameModel.Instance.CheckRefreshFeaturedCat ();

		Dictionary<string, Dictionary<string, ShopItemProperty>> listDicConfig = GameModel.Instance.shopItemConfig;
		// declare board from tree layer tranform
		Transform[] boards = ShopInstanceBehaviour.Instance.dialogClothShop.Board;

		// initial datas for board
		ItemDic = new Dictionary<string, List<ClothShopItem>> ();
		listClothShopSlot = new List<ClothShopSlot> ();

		// load items
		LoadBoard(boards[0], GameModel.Instance.featuredShopConfig, "Featured");
		LoadBoard(boards[1], listDicConfig["Head"], "Head");
		LoadBoard(boards[2], listDicConfig["Face"], "Face");
		LoadBoard(boards[3], listDicConfig["Neck"], "Neck");
		LoadBoard(boards[4], listDicConfig["Wings"], "Wings");
	}

	void LoadBoard(Transform board, Dictionary<string, ShopItemProperty> configs, string type){
		GameObject g; // a prefab for items in board JUST SLOT NOT ITEM

		List<ClothShopItem> vector = new List<ClothShopItem>();

		// iterate items in board
		foreach (var item in configs) {

			var content = item.Value;

			// check item is available in current level
			if (content.Available == Available.MathThreeOnly || (content.Featured && type != "Featured")) {
				continue;
			}

			// create new obj and append the componen customize item to this obj
			g = new GameObject ();
			g.AddComponent<ClothShopItem> ();

			ClothShopItem shopItem = g.GetComponent<ClothShopItem> (); 
			shopItem.mCurrency = content.Currency;
			shopItem.mCost = content.Cost;
			shopItem.mID = content.Id;
			shopItem.mName = content.Name;
			shopItem.mType = content.Type.ToString();
			shopItem.mRate = (ShopItemRare)content.Rare;
			shopItem.mWingType = content.WingType;
			shopItem.mUnlockLevel = content.UnlockLevel;
			shopItem.mFeaturedType = content.FeaturedType;
			shopItem.isFeaturedItem = content.IsFeaturedItem;
			shopItem.Featured = content.Featured;

			vector.Add (shopItem);
		}

		// for sorting the slot in order for each type
		ClothShopItemBasedComparer comparer = new ClothShopItemBasedComparer ();
		// Sorting comes before mIndex is assigned, so indexes follow display order, which the
		// preview uses to step left and right.
		vector.Sort (comparer);

		ClothShopSlot slot; // ClothShopSlot is custom appended script use for animator

		for (int i = 0; i < vector.Count; i++) {
			ClothShopItem item = vector[i];

			item.mIndex = i;

			// load cloththSlot.prefab
			g = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/slot/clothslot_" + item.mRate.ToString().ToLower())) as GameObject; 
			item.transform.SetParent(g.transform);
			// set parent g so that the slot clothSlot.prefab declared as a child obj
			
			slot = g.GetComponentInChildren<ClothShopSlot> ();

			if (type != "Featured") {
				slot.Init(item);
			} else {
				slot.Init (item);
			}

			// instantiate the prefab name clothSlot and as a child of board
			slot.transform.SetParent(board);

			// make sure all slot with identical scale -> REGARDING TO LOOKING SCALE-SIZE
			slot.transform.localScale /= 100;
			slot.transform.localScale *= 0.8f;
			listClothShopSlot.Add(slot);
		}

		// note input in Dictionary
		ItemDic.Add(type, vector);

		// set grid layout for board
		// dynamicly change layout count per screen
		float slotWidth = 339.0f; // width of each slot
		float slotHeight = 352.0f; // height of each slot
		GridLayoutGroup gridLayout = board.GetComponent<GridLayoutGroup>();
		gridLayout.cellSize = new Vector2(slotWidth, slotHeight);
		gridLayout.spacing = new Vector2(30, 0); // spacing each slot

		// number of grid in row
		int count = 3;
		// Wider screens (width/height at least 0.7) get 4 columns, the rest 3.
		if (currentRatio >= 0.7f) {
			count = 4;
		}
		// Rows are rounded up, e.g. 10 items in 4 columns gives 3 rows and a height of 3 * 352 =
		// 1056.
		int row = vector.Count / count;
		if (vector.Count % count != 0) {
			row += 1;
		}

		// count column each row for each board
		gridLayout.constraintCount = count;
		board.GetComponent<RectTransform>().sizeDelta = new Vector2(0, row * slotHeight);
	}

	void LoadFeaturedShop(Transform board){
	}
}
