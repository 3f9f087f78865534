/*
 * Shows a pop-up preview of one clothes-shop item and handles buying it. The preview shows a board
 * sprite for the item's rarity, a cat wearing the item (or a featured object), the price, and the
 * unlock level. show() stores the item list, index and slot, then tweens the dialog from the
 * slot's position to the camera's; the arrow buttons walk that list through changeItem, which
 * repeats the same update steps. A purchase deducts coin or diamond, writes the item into
 * PlayerData through one of the OnBuy*Success methods, saves, and closes through thankyou. When
 * the player can't afford it, hide(false) runs and a one-shot onHideDoneCallback opens a yes/no
 * warning whose choices lead back to showLastPreview.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Prime31.ZestKit;
using ArabicSupport;
using SmartLocalization;
using Spine.Unity;

public class ClothShopPreview : Dialog
{
	[Header("Preview Component")]
	public Sprite[]			BoardSprite;				// thay đổi theo độ hiếm
	/// <summary>
	/// Indexed by updateBoardSprite: 0 for common, 1 for rare, and 2 for every other rarity, so
	/// BoardSprite needs at least three entries.
	/// </summary>
	public SpriteRenderer 	Board;
	public Text 			Name;						// change for each
	public SpriteRenderer	currencyIcon;				// update
	public TextMesh 		cost;
	public Text				level;

	public GameObject 		close;
	public GameObject 		Unlock;
	public GameObject 		BuyButton;
	public GameObject 		Price;
	public GameObject 		UnlocInfo;

	/// <summary>
	/// Both buttons are switched together by enableUI and diableUI; the Text under btnBuyByDiamond
	/// shows the diamond unlock price.
	/// </summary>
	public UnityEngine.UI.Button btnBuyNow;
	public UnityEngine.UI.Button btnBuyByDiamond;

	public Canvas			canvasPreview;

	[Header("Meow")]
	public SkeletonAnimation 		MeowAnim;
	public MeowAttachHelper			meowAttachHelper;
	/// <summary>
	/// Holds one skin name per cat in the player's gardens, read once in Awake, so the same skin
	/// can appear more than once; currentMeowListIndex survives between shows, so the last cat
	/// picked stays on screen.
	/// </summary>
	List<string>					MeowSkinList;
	int								currentMeowListIndex = 0;

	[Header("Featured")]
	public Transform				featuredHolder;			// only utilize in featured

	/// <summary>
	/// StartPosition is where show tweens from and hide tweens back to; EndPosition is the camera
	/// position moved onto the parent's z.
	/// </summary>
	Vector3							StartPosition;
	Vector3							EndPosition;

	/// <summary>
	/// currentIndex points into CurrentItemlist and wraps at both ends when the arrow buttons are
	/// used.
	/// </summary>
	List<ClothShopItem>  			CurrentItemlist;
	ClothShopItem 		 			PreviewItem;
	int								currentIndex = 0;

	bool							isInited = false;

	Text							textUnlock;
	/// <summary>
	/// Set only by updateLevelItem when the item is still locked, and charged by
	/// OnTouchButtonUnlock.
	/// </summary>
	int								diamondCost;

	/// <summary>
	/// Both callbacks run once and are then cleared by OnShowDone and OnHideDone.
	/// </summary>
	Action							onShowDoneCallback;
	Action							onHideDoneCallback;
	/// <summary>
	/// Static, so every instance shares it; it turns true only when the opening tween finishes, and
	/// hide does nothing while it is false.
	/// </summary>
	public static bool				isShowing = false;

	/// <summary>
	/// Stays null until the first show, which makes showLastPreview a no-op before then.
	/// </summary>
	ClothShopSlot					currentSlot;

	/// <summary>
	/// The skin list is built here only, so cats added to gardens after Awake don't appear in the
	/// preview.
	/// </summary>
	protected override void Awake(){
		base.Awake ();

		// for setup diamond cost
		textUnlock = btnBuyByDiamond.GetComponentInChildren<Text>();

		// for preview
		SetupMeowSkinList();
	}

	/// <summary>
	/// Runs from OnDestroy and unloads each board sprite asset through Resources.
	/// </summary>
	void UnloadUnUseResource(){
		for (int i = 0; i < BoardSprite.Length; i++) {
			Resources.UnloadAsset(BoardSprite[i]);
		}
	}

	public void OnDestroy(){
		UnloadUnUseResource ();
		BoardSprite = null;
	}

	protected override void Init(){
		base.Init ();

		//update text
		Text textInfo = Unlock.transform.GetChild(0).GetComponent<Text>();
		textInfo.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
		textInfo.text = Singleton<GameText>.Instance.TEXT_PREFAB_CLOTH_PREVIEW_UNBLOCK_DESC;
		Text buyButton = BuyButton.transform.GetChild(0).GetComponent<Text>();
		buyButton.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
		buyButton.text = Singleton<GameText>.Instance.TEXT_DIALOG_BUY_NOW;
		UnlocInfo.GetComponent<Text>().font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
		UnlocInfo.GetComponent<Text>().text = Singleton<GameText>.Instance.TEXT_PREFAB_CLOTH_PREVIEW_UNBLOCK_AT;
		Name.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
	}

	/// <summary>
	/// Gardens or cat lists that are null are skipped, so the list can end up empty; show and
	/// changeMeow then fall back to the Munchkin skin or do nothing.
	/// </summary>
	void SetupMeowSkinList(){

		MeowSkinList = new List<string> ();

		// available cat preview
		foreach (GardenInfo garden in PlayerData.Current.gardens) {
			if(garden == null || garden.catList == null) continue;
			foreach (var cat in garden.catList) {
				MeowSkinList.Add(cat.Value.skin.ToString());
			}
		}

		isInited = true;
	}

	/// <summary>
	/// Hides every featured child so that only the one ShowFeaturedItem turns on is visible.
	/// </summary>
	void ResetFeaturedItem(){
		for (int i = 0; i < featuredHolder.childCount; i++) {
			featuredHolder.GetChild(i).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Needs a child of featuredHolder whose name equals the item ID.
	/// </summary>
	GameObject ShowFeaturedItem(string id){
		GameObject go = featuredHolder.FindChild (id).gameObject;
		go.SetActive (true);
		return go;
	}

	/// <summary>
	/// The item shown is slot.mChild rather than itemlist[index]; index is stored only so the arrow
	/// buttons and showLastPreview can move through the list.
	/// </summary>
	public void show(int index, List<ClothShopItem> itemlist, ClothShopSlot slot){

		resetClothAnim ();
		ResetFeaturedItem ();

		ClothShopItem itemPreview = slot.mChild;

		ShopInstanceBehaviour.Instance.disableRaycast ();
		ShopInstanceBehaviour.Instance.diableHUD ();

		transform.parent.gameObject.SetActive (true);
		ShopInstanceBehaviour.Instance.blackEffect.turnOn ();
		enableUI ();

		CurrentItemlist = itemlist;
		currentIndex = index;
		currentSlot = slot;

		// choose preview item is featured or normal
		if (itemPreview.mType == "Featured") {
			
			GameObject go = ShowFeaturedItem(itemPreview.mID);
			MeowAnim.gameObject.SetActive(false);

			if (itemPreview.mFeaturedType == FeaturedType.Cat) {
				SkeletonAnimation anim = go.GetComponent<SkeletonAnimation>();
				anim.skeleton.SetSkin(PlayerData.Current.randomFeaturedCat[itemPreview.mID]);
			}
		}else{
			MeowAnim.gameObject.SetActive (true);
			// Wraps a stale index back into range; with an empty list it becomes 0 and the
			// Munchkin branch below is used.
			if(currentMeowListIndex >= MeowSkinList.Count){
				currentMeowListIndex = 0;
			}
			if (MeowSkinList.Count > 0) {
				MeowAnim.skeleton.SetSkin (MeowSkinList [currentMeowListIndex]);
			} else {
				MeowAnim.skeleton.SetSkin (MeowSkin.Munchkin.ToString());
			}
		}

		// The rarity enum is lowercased to match the strings that updateBoardSprite compares
		// against.
		updateBoardSprite ( itemPreview.mRate.ToString().ToLower());
		// Passing true snaps the dialog onto the slot first, so the tween grows out of the slot
		// the player touched.
		updatePosition (slot.transform.position, Camera.main.transform.position, true);
		updatePreviewItem (itemPreview);
		updatePrice (itemPreview);
		updateLevelItem (itemPreview);

		// The dialog starts at zero scale and grows to full size over 0.3 s while it moves; only
		// the scale tween calls OnShowDone.
		transform.localScale = Vector3.zero;
		float time = 0.3f;
		transform.ZKpositionTo (EndPosition, time).setEaseType (EaseType.Linear).start ();
		transform.ZKlocalScaleTo (Vector3.one, time).setEaseType (EaseType.Linear).setCompletionHandler (OnShowDone).start ();
	}

	/// <summary>
	/// Reopens the last preview from stored state. show always paints currentSlot.mChild, so if the
	/// arrows had moved to another item, the second block repaints CurrentItemlist[currentIndex]
	/// and resets StartPosition to that item without moving the dialog.
	/// </summary>
	public void showLastPreview(){
		if(currentSlot == null){
			return;
		}
		ClothShopItem item = CurrentItemlist [currentIndex];
		show (currentIndex, CurrentItemlist, currentSlot);
		if (item != currentSlot.mChild) {
			resetClothAnim ();
			ResetFeaturedItem ();
			updatePosition (item.transform.position, Camera.main.transform.position, false);
			updateBoardSprite (item.mRate.ToString().ToLower());
			updatePreviewItem (item);
			updatePrice (item);
			updateLevelItem (item);
		}
	}

	/// <summary>
	/// Runs when the opening tween completes; only from this point can hide act and the close
	/// button be used.
	/// </summary>
	void OnShowDone(ITween<Vector3> obj){
		canvasPreview.enabled = false;
		canvasPreview.enabled = true;

		close.SetActive (true);
		ClothShopPreview.isShowing = true;

		if (onShowDoneCallback != null) {
			onShowDoneCallback ();
			onShowDoneCallback = null;
		}
	}

	/// <summary>
	/// With false, the black overlay stays on, the HUD stays off and isShowing stays true, so a
	/// warning dialog can follow and a later hide(true) still works.
	/// </summary>
	public void hide(bool isTurnOffBlack = true){
		if (!ClothShopPreview.isShowing) {
			return;
		}

		if (isTurnOffBlack) {
			ShopInstanceBehaviour.Instance.blackEffect.turnOff ();
			ShopInstanceBehaviour.Instance.enableHUD ();
			ClothShopPreview.isShowing = false;
		}

		close.SetActive (false);
		float time = 0.3f;
		transform.ZKpositionTo (StartPosition, time).setEaseType (EaseType.Linear).start ();
		transform.ZKlocalScaleTo (Vector3.zero, time).setEaseType (EaseType.Linear).setCompletionHandler (OnHideDone).start ();
	}

	/// <summary>
	/// Deactivates the whole parent and restores raycasts before the pending callback runs, for
	/// example warnNotEnoughDiamond.
	/// </summary>
	void OnHideDone(ITween<Vector3> obj){
		close.SetActive (false);

		// reset animate
		resetClothAnim ();
		resetMeowAnim ();
		transform.parent.gameObject.SetActive (false);
		ShopInstanceBehaviour.Instance.enableRaycast ();

		if (onHideDoneCallback != null) {
			onHideDoneCallback ();
			onHideDoneCallback = null;
		}
	}

	// update board
	void updatePosition(Vector3 startpos, Vector3 endpos, bool isChangePos){
		StartPosition = startpos;
		if (isChangePos) {
			transform.position = StartPosition;
		}
		EndPosition = endpos;
		// Keeps the target at the parent's depth, so moving toward the camera never changes z.
		EndPosition.z = transform.parent.position.z;
	}

	void updatePreviewItem(ClothShopItem item){
		// The key joins type and ID, e.g. type Head and ID Hat1 give "ShopHead.Hat1"; an empty
		// result falls back to mName, and Arabic text is reshaped before display.
		String localizedName = LanguageManager.Instance.GetTextValue("Shop" + item.mType + "." + item.mID);
		Debug.Log ("Name Localized: " + localizedName);
		// update contents
		if (!String.IsNullOrEmpty (localizedName)) {
			if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar") {
				localizedName = ArabicFixer.Fix (localizedName);
			}  
			Name.text = localizedName;
		} else {
			Name.text = item.mName;
		}

		PreviewItem = item;

		// choose preview item is featured or normal
		if (item.mType == "Featured") {

			GameObject go = ShowFeaturedItem(item.mID);
			MeowAnim.gameObject.SetActive(false);

			if (item.mFeaturedType == FeaturedType.Cat) {
				SkeletonAnimation anim = go.GetComponent<SkeletonAnimation>();
				anim.skeleton.SetSkin(PlayerData.Current.randomFeaturedCat[item.mID]);

				// change item name and preview
				Name.text = PlayerData.Current.randomFeaturedCat[item.mID];
				// Writes the random cat's skin into the shared item's mName, so later fallbacks
				// show that skin name.
				PreviewItem.mName = Name.text;
			}
		}else{
			MeowAnim.gameObject.SetActive (true);
			// Non-featured items are attached to the preview cat by type and ID.
			meowAttachHelper.SetCloth (item.mType, item.mID);
		}
	}

	/// <summary>
	/// Reached the item's unlock level: the normal price and buy button are shown. Otherwise the
	/// diamond unlock panel is shown instead.
	/// </summary>
	void updateLevelItem(ClothShopItem item){
		level.text = item.mUnlockLevel.ToString();

		if (PlayerData.Current.Level >= item.mUnlockLevel) {
			BuyButton.SetActive (true);
			Price.SetActive (true);
			Unlock.SetActive (false);
			UnlocInfo.SetActive (false);
		} else {
			BuyButton.SetActive (false);
			Price.SetActive (false);
			Unlock.SetActive (true);
			UnlocInfo.SetActive (true);

			// cost diamond
			diamondCost = GameModel.Instance.diamondCostByLevel[item.mUnlockLevel] + ((int)(item.mRate-1))*10;
			textUnlock.text = diamondCost.ToString();

			// Red text only warns; the button stays usable and buyWithDiamond checks the balance
			// again.
			if(PlayerData.Current.diamond < diamondCost){
				textUnlock.color = Color.red;
			}else{
				textUnlock.color = Color.white;
			}
		}
	}

	void updateTextColor(){
	}

	void updateBoardSprite(string rate){
		if (rate == "common") {
			Board.sprite = BoardSprite [0];// sprite common
		} else if (rate == "rare") {
			Board.sprite = BoardSprite [1];// sprite rare
		} else {
			Board.sprite = BoardSprite [2];// sprite legend
		}
	}

	void updatePrice(ClothShopItem item){
		// Any currency other than "gold" is shown and compared as diamonds.
		if (item.mCurrency == "gold") {
			currencyIcon.sprite = ShopInstanceBehaviour.Instance.CoinSprite;
			if(PlayerData.Current.coin < item.mCost){
				cost.color = Color.red;
			}else{
				cost.color = Color.white;
			}
		} else {
			currencyIcon.sprite = ShopInstanceBehaviour.Instance.DiamondSprite; 
			if(PlayerData.Current.diamond < item.mCost){
				cost.color = Color.red;
			}else{
				cost.color = Color.white;
			}
		}

		cost.text = item.mCost.ToString();
	}

	/// <summary>
	/// Repeats the same update steps as show but keeps the dialog where it is (isChangePos false);
	/// only StartPosition moves, so closing tweens back to the newly selected item.
	/// </summary>
	void changeItem(int index){
		createSmokeEffect ();

		resetClothAnim ();
		ResetFeaturedItem ();

		ClothShopItem item = CurrentItemlist [index];

		updatePosition (item.transform.position, Camera.main.transform.position, false);
		updateBoardSprite(item.mRate.ToString().ToLower());
		updatePreviewItem (item);
		updatePrice (item);
		updateLevelItem (item);

		string clothSku = "Shop" + item.mType + "." + item.mID;
		// The analytics ID is the 1-based position of the SKU, e.g. index 0 gives 1; a missing SKU
		// gives -1 + 1 = 0 and no event is sent.
		int analyticsClothId = (GameModel.Instance.analyticClothesID.IndexOf (clothSku)) + 1;
		if (analyticsClothId != 0) {
			Singleton<AnalyticManager>.Instance.SetItemPreviewEvent (analyticsClothId.ToString ());
		}
	}

	/// <summary>
	/// Does nothing when there are no garden cats; otherwise it cycles, e.g. with 3 skins the index
	/// goes 2 to 3 and wraps to 0.
	/// </summary>
	void changeMeow(){
		if (MeowSkinList.Count > 0) {
			createSmokeEffect ();
			currentMeowListIndex++;

			if (currentMeowListIndex >= MeowSkinList.Count) {
				currentMeowListIndex = 0;
			}

			if (MeowSkinList.Count > 0) {
				MeowAnim.skeleton.SetSkin (MeowSkinList [currentMeowListIndex]);
			} else {
				MeowAnim.skeleton.SetSkin (MeowSkin.Munchkin.ToString());
			}
		}
	}

	void resetClothAnim(){
		meowAttachHelper.SetToDefault ();
	}

	void resetMeowAnim(){
		MeowAnim.Reset ();
		MeowAnim.skeleton.SetSkin (MeowSkin.Munchkin.ToString());
	}

	/// <summary>
	/// A new smoke prefab is loaded and placed on the board at double scale, drawn on the overlay
	/// layer at order 10 so it covers the preview.
	/// </summary>
	void createSmokeEffect(){
		GameObject boom = Instantiate(Resources.Load("prefabs/ai/effects/SmokeEffect")) as GameObject;
		boom.transform.position = Board.transform.position;
		boom.transform.localScale *= 2;

		MeshRenderer meshRenderer = boom.GetComponent<MeshRenderer>();
		meshRenderer.sortingLayerName = "overlay";
		meshRenderer.sortingOrder = 10;
	}

	/// <summary>
	/// Wraps from the first item to the last, e.g. with 5 items 0 becomes 4.
	/// </summary>
	public void OnTouchButtonLeft(){
		if (currentIndex == 0) {
			currentIndex = CurrentItemlist.Count - 1;
		} else {
			currentIndex--;
		}

		changeItem (currentIndex);

		Singleton<SoundController>.Instance.playButtonSound ();
	}

	public void OnTouchButtonRight(){
		// Wraps from the last item to the first, e.g. with 5 items 4 becomes 0.
		if (currentIndex == CurrentItemlist.Count - 1) {
			currentIndex = 0;
		} else {
			currentIndex++;
		}

		changeItem (currentIndex);

		Singleton<SoundController>.Instance.playButtonSound ();
	}

	public override void OnTouchCloseButton(){
		hide (true);
		Singleton<SoundController>.Instance.playButtonSound ();
	}

	public void OnTouchMeow(){
		changeMeow ();
		Singleton<SoundController>.Instance.playButtonSound ();
	}

	public void OnTouchButtonBuyNow(){
		// Only the exact string "diamond" pays with diamonds; every other value pays with coin.
		if (PreviewItem.mCurrency == "diamond") {
			buyWithDiamond (PreviewItem.mCost);
		} else {
			buyWithCoin(PreviewItem.mCost);
		}
		Singleton<SoundController>.Instance.playButtonSound ();
	}

	public void OnTouchButtonUnlock(){
		// Pays the level-based diamondCost that updateLevelItem worked out for the item now shown.
		buyWithDiamond (diamondCost);
		Singleton<SoundController>.Instance.playButtonSound ();
	}


	/// <summary>
	/// Runs after the balance has already been reduced, so the PlayerData.Save inside each handler
	/// stores the new balance as well.
	/// </summary>
	void OnBuySuccess(){
		// api #1: update acheivement for purchase x clothes
		PlayerData.Current.numOfClothesHasBought ++;
		// Progress is the purchase count as a share of 20, e.g. the 5th purchase reports 100 * 5 /
		// 20 = 25.
		Singleton<AchievementController>.Instance.UnlockAchievement(Achievement.COSPLAYER, 100 * (PlayerData.Current.numOfClothesHasBought / 20.0f),result => {
			Debug.Log("ACHIEVEMENT: " + Achievement.COSPLAYER + " " + result);
		});

		// not need to call notice, because shop reload whole
		// add item into PlayerData reference by preview item
		if (PreviewItem.isFeaturedItem) {
			if (PreviewItem.mFeaturedType == FeaturedType.Box) {
				OnBuyBoxSuccess (PreviewItem.mRate);
			} else if (PreviewItem.mFeaturedType == FeaturedType.Cat) {
				OnBuyCatSuccess (PlayerData.Current.randomFeaturedCat [PreviewItem.mID]);
			} else if (PreviewItem.mFeaturedType == FeaturedType.Toy) {
				OnBuyToySuccess (PreviewItem.mID);
			}
		} else {
			OnBuyClothSuccess (PreviewItem.mType, PreviewItem.mID);
		}

		// analytic

		// Check currency type to convert
		int gold = 0;
		int diamond = 0;

		if (PreviewItem.mCurrency == "gold") {
			gold = PreviewItem.mCost;
		} else {
			diamond = PreviewItem.mCost;
		}

		string clothSku = "Shop" + PreviewItem.mType + "." + PreviewItem.mID;
		int analyticsClothId = (GameModel.Instance.analyticClothesID.IndexOf (clothSku)) + 1;
		Singleton<AnalyticManager>.Instance.SetClothesShopPurchasedEvent (analyticsClothId.ToString(),PreviewItem.mUnlockLevel,gold,diamond);
	}

	/// <summary>
	/// A repeated purchase raises the owned count and moves the entry to the front of clothsList; a
	/// first purchase sets the count to 1 and inserts it at the front. cloths must already hold a
	/// dictionary for this type.
	/// </summary>
	void OnBuyClothSuccess(string type, string id){
		if (id.Contains ("Pots")) {
			// Pot IDs get "#" plus a random flower name, so one pot item can be stored under
			// several keys.
			id = id + "#" + GameUtils.RandomInArray(GameModel.Instance.flowerNames);
		}

		if (PlayerData.Current.cloths [type].ContainsKey (id)) {
			PlayerData.Current.cloths [type] [id] += 1;
			List<string[]> list = PlayerData.Current.clothsList;
			
			if (list.Count > 0) {
				// Walks backwards so that RemoveAt never skips an element, and every duplicate
				// entry is removed before the single re-insert at the front.
				for (int i = list.Count - 1; i >= 0; i--) {
					string[] c = list [i];
					if (c [0] == type && c [1] == id) {
						list.RemoveAt (i);
					}
				}
				list.Insert (0, new string[]{ type, id });
			} else {
				list.Insert (0, new string[]{ type, id });
			}
		} else {
			PlayerData.Current.cloths [type] [id] = 1;
			PlayerData.Current.clothsList.Insert (0, new string[]{ type, id });
		}

		Singleton<SoundController>.Instance.playSound (GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
		GameModel.AddNewItemToInventory (1);
		GameModel.addListClothNotice (type, id);
		ShopInstanceBehaviour.Instance.UpdateCoinAndDiamond (true);
		ShopInstanceBehaviour.Instance.dialogClothShop.UpdateTextColor ();
		thankyou ();
		PlayerData.Save ();
	}

	/// <summary>
	/// Same count-and-move-to-front bookkeeping as clothes, using effects and effectsList.
	/// </summary>
	void OnBuyToySuccess(string id){
		if (PlayerData.Current.effects.ContainsKey (id)) {
			PlayerData.Current.effects [id] += 1;
			List<string> list = PlayerData.Current.effectsList;

			if (list.Count > 0) {
				for (int i = list.Count - 1; i >= 0; i--) {
					string c = list [i];
					if (c == id) {
						list.RemoveAt (i);
					}
				}
				list.Insert (0, id);
			} else {
				list.Insert (0, id);
			}
		} else {
			PlayerData.Current.effects [id] = 1;
			PlayerData.Current.effectsList.Insert (0, id);
		}

		GameModel.AddNewItemToInventory (1);
		GameModel.addListEffectNotice (id);

		ShopInstanceBehaviour.Instance.UpdateCoinAndDiamond (true);
		ShopInstanceBehaviour.Instance.dialogClothShop.UpdateTextColor ();
		thankyou ();
		PlayerData.Save ();

		Singleton<SoundController>.Instance.playSound (GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
	}

	/// <summary>
	/// Creates the reward list if it is missing, then appends one reward ID chosen by rarity; any
	/// other rarity adds nothing.
	/// </summary>
	void OnBuyBoxSuccess(ShopItemRare rate){
		if (PlayerData.Current.rewardAcquired == null) {
			PlayerData.Current.rewardAcquired = new List<int> ();
		}

		if (rate == ShopItemRare.common)
			PlayerData.Current.rewardAcquired.Add (7);
		else if (rate == ShopItemRare.rare)
			PlayerData.Current.rewardAcquired.Add (8);
		else if (rate == ShopItemRare.legendary)
			PlayerData.Current.rewardAcquired.Add (9);
		
		ShopInstanceBehaviour.Instance.UpdateCoinAndDiamond (true);
		ShopInstanceBehaviour.Instance.dialogClothShop.UpdateTextColor ();
		thankyou ();
		PlayerData.Save ();

		Singleton<SoundController>.Instance.playSound (GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
	}

	/// <summary>
	/// The new cat goes to the front of cats; the legendary flag is set when the skin is listed in
	/// legendaryCats.
	/// </summary>
	void OnBuyCatSuccess(string skin){
		MeowProperties cat = new MeowProperties(skin);

		// insert item into first position
		PlayerData.Current.cats.Insert (0, cat);

		// api #6: update acheivement for breed first cat
		Singleton<AchievementController>.Instance.SetCollectMeowEvent();

		GameModel.AddNewItemToInventory (1);

		ShopInstanceBehaviour.Instance.UpdateCoinAndDiamond (true);
		ShopInstanceBehaviour.Instance.dialogClothShop.UpdateTextColor ();
		thankyou ();
		PlayerData.Save ();

		foreach(string legend in GameModel.Instance.legendaryCats){
			if(legend == skin)
			{
				SimulationInstanceBehaviour.justHaveBuyLegendaryCat = true;
			}
		}
		// play buy success sound
		Singleton<SoundController>.Instance.playSound (GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
	}

	/// <summary>
	/// The analytics event is logged, then the diamonds are deducted, then the purchase is granted.
	/// On a shortfall the callback is assigned right after hide starts its tween, so it is already
	/// set when OnHideDone runs.
	/// </summary>
	void buyWithDiamond(int cost){
		if (PlayerData.Current.diamond >= cost) {
			Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(cost, "UNLOCK_CLOTHES", "NONE", "NONE");
			PlayerData.Current.diamond -= cost;
			OnBuySuccess ();
		} else {
			hide (false);
			onHideDoneCallback = warnNotEnoughDiamond;
		}
	}

	/// <summary>
	/// The coin analytics event is sent after OnBuySuccess, which still works because hiding leaves
	/// PreviewItem as it was.
	/// </summary>
	void buyWithCoin(int cost){
		if (PlayerData.Current.coin >= cost) {
			PlayerData.Current.coin -= cost;
			OnBuySuccess ();

			string clothSku = "Shop" + PreviewItem.mType + "." + PreviewItem.mID;
			int analyticsClothId = (GameModel.Instance.analyticClothesID.IndexOf (clothSku)) + 1;
			if (analyticsClothId != 0) {
				Singleton<AnalyticManager>.Instance.SetCoinUseEvent (cost, analyticsClothId.ToString(), "CLOTHES_SHOP", "NONE");
			}
		} else {
			hide (false);
			onHideDoneCallback = warnNotEnoughCoin;
		}
	}

	// show normal thankyou and auto close
	void thankyou() {
		// must hide before to avoid touch event missusing
		hide (true);
		// The preview has been hidden with hide(true) before the shop's thank-you is shown.
		ShopInstanceBehaviour.Instance.dialogClothShop.ThannkYou(null);
	}

	void warnNotEnoughDiamond(){
		// Turns off both buy buttons while the yes/no dialog is open. Yes opens the diamond shop
		// and passes showLastPreview as its callback; the other two choices reopen the preview
		// directly.
		diableUI();

		AppManager.ShowYesNo (Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC, () => {
			enableUI();
			AppManager.ShowDialog("prefabs/simulation/DialogDiamondShop", null, () => {
				showLastPreview();
			});
			IAPController.source = "UNLOCK_CLOTHES";
		}, () => {
			enableUI();
			showLastPreview();
		}, () => {
			enableUI();
			showLastPreview();
		}, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW);
	}

	void warnNotEnoughCoin(){
		// Same flow as the diamond warning, except that Yes opens the coin shop and sets its
		// source.
		diableUI();

		AppManager.ShowYesNo (Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_DESC, () => {
			enableUI();

			DialogCoinShopBehaviour dgShop = AppManager.ShowDialog<DialogCoinShopBehaviour>("prefabs/simulation/DialogCoinShop", null, () => {
				showLastPreview();
			});
			dgShop.source = "PURCHASE_CLOTHES";
		}, () => {
			enableUI();
			showLastPreview();
		}, () => {
			enableUI();
			showLastPreview();
		}, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW);
	}

	/// <summary>
	/// Turns off both purchase buttons; enableUI turns them back on, and show calls it every time.
	/// </summary>
	public void diableUI(){
		btnBuyByDiamond.interactable = false;
		btnBuyNow.interactable = false;
	}

	public void enableUI(){
		btnBuyByDiamond.interactable = true;
		btnBuyNow.interactable = true;
	}
}
