/*
 * Runs a Unity clothing-shop dialog. Start scales the five item boards, loads shop data through
 * the helper, sizes each board's height from its configured item count, shows the featured scroll
 * view and starts a random looping cashier animation. Each tab handler hides every scroll view,
 * shows the one at a fixed index, plays a click sound and sends an analytics event. The cashier
 * speech methods set chatbox text, play a one-shot animation and run a callback when it completes,
 * and closing goes through the farewell one before changing app state. Board and ScrollViews are
 * indexed 0–4 as Featured, Head, Face, Neck and Wings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogClothShopBehaviour : Dialog
{
	public Transform[] Board;

	public Transform[] ScrollViews;

	public Dictionary<string, List<ClothShopItem>> ItemDic;

	public SpineAnimationBehaviour Cashier;

	public TextMesh txtChatbox;

	public LoadShopHelper shopHelper;

	[Header ("tab")]
	public TabItemBehaviour[] listTab;

	/// <summary>
	/// Keeps OnEnable from animating the cashier before Start has called Cashier.Init; after Start,
	/// each re-enable picks a new random animation.
	/// </summary>
	private bool IsInit = false;

	private float ratioWidth;

	private float currentRatio;

	private void OnEnable()
	{
		if (IsInit) {
			randomCashierAnim ();
		}
	}

	private const string IDLE_ANIM_NAME = "Idle";
	public void setAnimatorIdle()
	{
		GetComponent<Animator> ().Play (IDLE_ANIM_NAME);
	}

	protected override void Start ()
	{
		base.Start ();
		// Width over height, read by refreshBoard: portrait 1080x1920 gives 0.5625 and three
		// columns, while 1536x2048 gives 0.75 and four.
		currentRatio = (float)Screen.width / (float)Screen.height;
		Text btnClose = AppManager.SafeGetChildComponent<Text> (transform, 1, 2, 1, 0);
		btnClose.font = Singleton<FontManager>.Instance.GetFont (FontType.ChaleOne);
		AppManager.SafeSetText (btnClose, Singleton<GameText>.Instance.TEXT_PREFAB_CLOTH_SHOP_CLOSE);
		Cashier.Init ();
		loadSizeBoard ();
		// Must run before refreshShop, which reads shopHelper.ItemDic.
		shopHelper.Load ();
		refreshShop ();
		OnTouchTabFeatured ();
		IsInit = true;
		randomCashierAnim ();
	}

	private void randomCashierAnim()
	{
		if (GameUtils.randomPercent ()) {
			Cashier.setAnim ("Dance",true,0f);
		} else {
			Cashier.setAnim ("Hello",true,0f);
		}
	}

	private void loadSizeBoard()
	{
		foreach (Transform board in Board) {
		
			RectTransform rtf = board.GetComponent<RectTransform> ();
			Vector2 sizeDelta = rtf.sizeDelta;
			sizeDelta.x *= GameModel.Instance.GlobalScale;
			rtf.sizeDelta = sizeDelta;
			GridLayoutGroup grl = board.GetComponent<GridLayoutGroup> ();
			grl.cellSize *= GameModel.Instance.GlobalScale;
			grl.padding.left = (int)(grl.padding.left * GameModel.Instance.GlobalScale);
			grl.padding.top = (int)(grl.padding.top * GameModel.Instance.GlobalScale);
			// Spacing is divided by the scale, unlike cell size and padding, which are multiplied.
			grl.spacing /= GameModel.Instance.GlobalScale;
		}
	}

	private void refreshShop()
	{
		Dictionary<string,Dictionary<string,ShopItemProperty>> config = GameModel.Instance.shopItemConfig;
		ItemDic =shopHelper.ItemDic;
		refreshBoard (Board [0], GameModel.Instance.featuredShopConfig, "Featured");
		// Dictionary indexing throws KeyNotFoundException if the shop config lacks any of these
		// category keys.
		refreshBoard (Board [1], config ["Head"], "Head");
		refreshBoard (Board [2], config ["Face"], "Face");
		refreshBoard (Board [3], config ["Neck"], "Neck");
		refreshBoard (Board [4], config ["Wings"], "Wings");

	}

	private void refreshBoard (Transform board, Dictionary<string,ShopItemProperty> configs,string type)
	{
		// Fixed cell size and spacing replace the values loadSizeBoard scaled earlier.
		float width = 339;
		float height = 352;
		GridLayoutGroup grl = board.GetComponent<GridLayoutGroup> ();
		grl.cellSize = new Vector2 (width, height);
		grl.spacing = new Vector2 (10, 0);

		int constraintCount = 3;
		if (currentRatio >= 0.7f) {
			constraintCount = 4;
		}

		// Counts only items that are not MathThreeOnly, and on category boards skips featured
		// items because they appear on the Featured board. Example: seven Head items with one
		// MathThreeOnly and one Featured give a count of 5.
		int count = 0;

		foreach (KeyValuePair<string,ShopItemProperty> pair in configs) {
			if (pair.Value.Available != Available.MathThreeOnly) {
				count++;
				if (type != "Featured" && pair.Value.Featured) {
					count--;
				}
			}
		}

		grl.constraintCount = constraintCount;
		// Ceiling division: a count of 5 with three columns gives 2 rows, so the height is
		// 2*352+100 = 804.
		int row = count / constraintCount;
		if (count % constraintCount != 0) {
			row++;
		}
		board.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, row * height + 100);
	}

	public void OnTouchTabFeatured()
	{
		for (int i = 0; i < ScrollViews.Length; i++) {
			ScrollViews [i].gameObject.SetActive (false);
		}
		// Everything is hidden first, so exactly this view stays visible whichever tab was open
		// before.
		ScrollViews [0].gameObject.SetActive (true);
		Singleton<SoundController>.Instance.playButtonSound ();
		Singleton<AnalyticManager>.Instance.SetFeatureShopShowEvent();
	}

	public void OnTouchTabHead()
	{
		for (int i = 0; i < ScrollViews.Length; i++) {
			ScrollViews [i].gameObject.SetActive (false);
		}
		ScrollViews [1].gameObject.SetActive (true);
		Singleton<SoundController>.Instance.playButtonSound ();

		Singleton<AnalyticManager>.Instance.SetHeadShopShowEvent();
	}

	public void OnTouchTabFace()
	{
		for (int i = 0; i < ScrollViews.Length; i++) {
			ScrollViews [i].gameObject.SetActive (false);
		}
		ScrollViews [2].gameObject.SetActive (true);
		Singleton<SoundController>.Instance.playButtonSound ();

		Singleton<AnalyticManager>.Instance.SetFaceShopShowEvent();
	}

	public void OnTouchTabNecklace()
	{
		for (int i = 0; i < ScrollViews.Length; i++) {
			ScrollViews [i].gameObject.SetActive (false);
		}
		ScrollViews [3].gameObject.SetActive (true);
		Singleton<SoundController>.Instance.playButtonSound ();

		Singleton<AnalyticManager>.Instance.SetNeckShopShowEvent();
	}

	public void OnTouchTabWing()
	{
		for (int i = 0; i < ScrollViews.Length; i++) {
			ScrollViews [i].gameObject.SetActive (false);
		}
		ScrollViews [4].gameObject.SetActive (true);
		Singleton<SoundController>.Instance.playButtonSound ();

		Singleton<AnalyticManager>.Instance.SetWingShopShowEvent();
	}

	public override void OnTouchCloseButton ()
	{
		Singleton<SoundController>.Instance.playButtonSound ();
		// The state change waits for the "Seeya" animation to finish, so the cashier says goodbye
		// before the fade starts.
		SeeYa (delegate {
		
			MonoSingleton<AppManager>.Instance.ChangeStateWithFadeBlack("State_Loading","State_Simulation");
			ShopInstanceBehaviour.Instance.isStartFadingHUD = true;
			Singleton<SoundController>.Instance.pauseBackgroundMusic();});
	}

	public void ResetTab()
	{
		for (int i = 0; i < listTab.Length; i++) {
			if (listTab [i].isOpen) {
				listTab [i].Close ();
			}
		}
		// Expects listTab to have at least one entry; the first tab always ends up open.
		listTab [0].Open ();
	}

	public void UpdateTextColor()
	{
		// Only active slots are updated; inactive ones keep their current colour.
		foreach (ClothShopSlot item in shopHelper.listClothShopSlot) {
			if (item.gameObject.activeSelf) {
				item.UpdateTextColor ();
			}
		}
	}



	public void ThannkYou(UnityEngine.Events.UnityAction callback =null)
	{
		txtChatbox.text = Singleton<GameText>.Instance.TEXT_SHOP_THANK_YOU;
		Cashier.setAnim ("Thankyou",false,0L);
		// onCompleteAnim is assigned, not added to, so a later ThannkYou or SeeYa replaces any
		// pending callback. Clearing callback makes it run at most once even if completion fires
		// again.
		Cashier.onCompleteAnim = delegate {
			randomCashierAnim();
			txtChatbox.text = string.Empty;
			if (callback != null) {
				callback();
				callback = null;
			}
		};
	}

	public void SeeYa(UnityEngine.Events.UnityAction callback =null)
	{
		txtChatbox.text = Singleton<GameText>.Instance.TEXT_SHOP_SEE_YA;
		Cashier.setAnim ("Seeya",false,0L);
		// Unlike ThannkYou, no new looping animation is started here, since the dialog is closing.
		Cashier.onCompleteAnim = delegate {
			txtChatbox.text = string.Empty;
			if (callback != null) {
				callback();
				callback = null;
			}
		};
	}

}
