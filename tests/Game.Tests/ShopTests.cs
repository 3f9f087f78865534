// Shops, purchases, ads and the dressing room. Billing answers unpaid and no ad is ready unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : GameTest
{
	/// <summary>
	/// An expression-bodied property, so each use fetches ShopManager.Instance again instead of
	/// holding one captured at class load.
	/// </summary>
	static ShopManager Shop => ShopManager.Instance;

	// What the save file holds now.
	static PlayerData Saved()
	{
		// PlayerData.Load replaces the data P reads with the copy on disk. The live object is
		// therefore kept aside and put back as PlayerData.Current, so later steps keep acting on
		// the game's own data and not on the snapshot.
		var now = P;
		PlayerData.Load();
		var saved = P;
		PlayerData.Current = now;
		return saved;
	}

	/// <summary>
	/// Gives 0 for a cloth id the player has never had under that type, so tests can compare counts
	/// without a TryGetValue of their own.
	/// </summary>
	static int Owned(string type, string id) => P.cloths[type].TryGetValue(id, out int n) ? n : 0;

	/// <summary>
	/// Tests append a prefab name. For example, adding "DialogStorageOffer" asks AppManager to show
	/// prefabs/simulation/DialogStorageOffer.
	/// </summary>
	const string ShowDialog = "call AppManager ShowDialog prefabs/simulation/";

	/// <summary>
	/// The shop counts as scrolled to a section when that section's label sits at the lock
	/// position's height, compared to one decimal place. The labels are 0 cats, 1 sale, 2 offer, 3
	/// gift, 4 diamonds and 5 coins, as the section walk below checks.
	/// </summary>
	static void AtSection(int label) => Assert.Equal(Shop.UILockPosition.position.y, Shop.LabelLockPosition[label].position.y, 1);

	/// <summary>
	/// Six hundred frames give the relaunched game time to reach the garden before the next step.
	/// </summary>
	void Relaunch() => base.Relaunch("frames 600");

	/// <summary>
	/// Button2 is the shop entry most tests use. Others pass btnCoinShop or btnDiamondShop to land
	/// at a given section.
	/// </summary>
	string OpenShop(string button = "Button2") => Run("tap " + button, "frames 30");

	// The item-detail dialog's buy, then its close.
	string BuyInDetail() => Run("tap btnBuyDetail", "frames 20", "tap btnCloseDetail", "frames 20");

	// ---- no space, storage ----

	[Fact]
	public void UnboxingIntoAFullInventoryOffersStorageAndBuyingRoomReopensTheBox()
	{
		// No inventory room at all, so the box's reward cannot be placed.
		ReturningGame(p => p.capacity = 0);
		OpenShop();
		Run("tap BuyCommonBox", "frames 20");
		BuyInDetail();
		// The bought common box waits as reward 7. The rare and legend boxes below wait as 8 and
		// 9.
		Assert.Equal(7, P.rewardAcquired.Single());
		PlayerPrefs.SetInt("UnboxReward_mRewardType", 5);   // the box's roll, a cloth, already made
		// Closing the shop and the two taps drive the unboxing until the reward meets the full
		// inventory.
		Run("tap UICloseShop", "frames 60", "tap", "frames 60", "tap", "frames 60");
		Assert.NotNull(Live<DialogNoSpaceBehaviour>());
		Assert.Contains("Your inventory is full.", Run("screen"));

		Run("tap UpgradeInventory", "frames 10");
		Assert.NotNull(DialogStorageOffer.Instance);
		Run("tap Ok", "frames 30");
		// The upgrade adds five slots to the empty inventory, giving 0 + 5 = 5.
		Assert.Equal(5, P.capacity);
		Assert.NotNull(UnboxReward.Instance);   // the box comes back to be opened into the new room
	}

	[Fact]
	public void StorageOfferAddsFiveSlotsForARisingPriceOrUnlimitedRoomAndSendsShortPlayersToTheDiamondShop()
	{
		// 50 diamonds pay for the first two upgrades exactly: 20, then 30.
		ReturningGame(p => p.diamond = 50);
		Run(ShowDialog + "DialogStorageOffer", "frames 10");
		// First offer: 50 - 20 = 30 diamonds left and capacity 20 + 5 = 25, with one upgrade
		// counted.
		Assert.Equal("20", DialogStorageOffer.Instance.price.text);
		Run("tap Ok", "frames 30");
		Assert.Equal((25, 30, 1), (P.capacity, P.diamond, P.numOfUpgradeStorage));
		Assert.Equal(25, Saved().capacity);

		Run(ShowDialog + "DialogStorageOffer", "frames 10");
		// The price rises with the upgrade count. The second offer costs 30 and spends the last 30
		// diamonds.
		Assert.Equal("30", DialogStorageOffer.Instance.price.text);
		Run("tap Ok", "frames 30");
		Assert.Equal((30, 0, 2), (P.capacity, P.diamond, P.numOfUpgradeStorage));

		// A third upgrade with 0 diamonds changes neither capacity nor count and turns into the
		// short-of-diamonds prompt.
		Run(ShowDialog + "DialogStorageOffer", "frames 10", "tap Ok", "frames 30");
		Assert.Equal((30, 2), (P.capacity, P.numOfUpgradeStorage));
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnYes", "frames 30");
		Assert.NotNull(DialogDiamondShopBehaviour.Instance);
		// The diamond shop records where the player came from, here the storage offer.
		Assert.Equal("EXTEND_GARDEN", IAPController.source);

		P.diamond = 250;
		// Unlimited room costs 200, so 250 leaves 50.
		Run("tap Close", "frames 30",
			ShowDialog + "DialogStorageOffer", "frames 10", "tap Unlimit", "frames 30");
		Assert.Equal((true, 50), (P.HavePurchasedUnlimitStorage, P.diamond));
		// Once unlimited, even 1000 items do not count as a full inventory.
		Assert.False(PanelItemBehaviour.Instance.IsMaxInventory(1000));
		Assert.True(Saved().HavePurchasedUnlimitStorage);
	}

	// ---- more room in a garden ----

	[Fact]
	public void AFullGardenOffersOneMoreRoomForEightyDiamondsAndOpensTheDiamondShopWhenShort()
	{
		MeowProperties cat = null;
		// The garden holds no cats, so placing this one from the inventory must ask for more room.
		ReturningGame(p => { p.gardens[0].capacity = 0; cat = Cat(p, MeowSkin.Bombay); });
		Run("call SimulationInstanceBehaviour MoveToGarden 1", "frames 60", "tap Button1", "frames 10",
			"tap TabCat", "frames 10", "tap Cat." + cat.id, "frames 30");
		Assert.NotNull(Live<DialogExtendPopulation>());

		// A returning game has 20 diamonds, less than the 80 the room costs.
		Run("tap Buy", "frames 30");
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnYes", "frames 30");
		Assert.True(Shop.IsShopOpening);
		AtSection(4);   // at the diamonds

		// Set while the shop is open, so the dialog that comes back sees the new balance.
		P.diamond = 100;
		Run("tap UICloseShop", "frames 30");
		Assert.NotNull(Live<DialogExtendPopulation>());   // back for another try
		Run("tap Buy", "frames 30");
		// 100 - 80 = 20, and the garden's capacity goes from 0 to 1.
		Assert.Equal(20, P.diamond);
		Assert.Equal(1, SimulationInstanceBehaviour.Instance.currentGarden.Capacity);
	}

	// ---- more fish, more buses ----

	[Fact]
	public void MoreFishCostsTenDiamondsForNinetyAndTheVideoGivesNothingWithoutAnAd()
	{
		// 15 diamonds cover one purchase at 10 but not a second.
		ReturningGame(p => p.diamond = 15);
		int fish = P.fish;
		Run("tap btnMoreFood", "frames 10");
		// With no ad ready, the video button is disabled and the no-ads button is shown in its
		// place.
		Assert.True(!Live<DialogMoreFoodBehaviour>().btnWatchVideo.interactable && Live<DialogMoreFoodBehaviour>().btnNoAds.gameObject.activeSelf);
		Run("call DialogMoreFoodBehaviour OnWatchVideoClick", "frames 10");
		Assert.Equal(fish, P.fish);

		Run("tap btnBuy", "frames 30");
		// 15 - 10 = 5 diamonds for 90 more fish, and the save already holds the new count.
		Assert.Equal((fish + 90, 5), (P.fish, P.diamond));
		Assert.Equal(fish + 90, Saved().fish);

		Run("tap btnMoreFood", "frames 10", "tap btnBuy", "frames 30");
		// Five diamonds are short of ten, so nothing changes and the prompt appears.
		Assert.Equal((fish + 90, 5), (P.fish, P.diamond));
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnOk", "frames 30");
		Assert.True(Shop.IsShopOpening);
		Assert.Equal("FISH", IAPController.source);
	}

	[Fact]
	public void NewBusesCostTenDiamondsAndAShortPlayerIsOfferedTheDiamondShop()
	{
		// Two bus slots are emptied and a third is still on its way for ten minutes, so fewer than
		// five buses run and a reload has something to fill.
		ReturningGame(p => { p.diamond = 15; p.buspro[1] = p.buspro[3] = null; p.buspro[2].timeToRefresh = GameUtils.getCurrentTimeSecond() + 600; });
		var sim = SimulationInstanceBehaviour.Instance;
		Assert.True(sim.busList.Count < 5);
		Run("tap btnReloadBus", "frames 10");
		// No ad is ready in this test, so the video reward cannot be used.
		Assert.False(Live<DialogMoreMissionBehaviour>().buttonRewardAds.interactable);
		Run("tap Button[1]", "frames 30");                              // the dialog's buy (after the video's)
		Assert.Equal(5, P.diamond);
		// A reload fills every slot, including the two empty ones, for 10 diamonds: 15 - 10 = 5.
		Assert.Equal(5, sim.busList.Count);
		Assert.DoesNotContain(null, Saved().buspro);
		Assert.Contains("Dialog BusInfo", Run("tap Bus2", "frames 30", "screen"));   // the bus that was on its way opens
		Run("tap btnQuit", "frames 30");

		Run("tap btnReloadBus", "frames 10", "tap Button[1]", "frames 30");
		// The second reload finds only 5 diamonds and takes nothing.
		Assert.Equal(5, P.diamond);
		Run("tap btnYes", "frames 30");
		Assert.NotNull(DialogDiamondShopBehaviour.Instance);
		Assert.Equal("RECHARGE_MISSION", IAPController.source);

		// A watched video brings the new buses as the diamonds do.
		P.buspro[1] = null;
		Advertisement.TestReady = true;
		Run("tap Pack2", "frames 30", "tap btnReloadBus", "frames 10", "tap Button[0]", "frames 30");
		Assert.NotNull(P.buspro[1]);
		Assert.NotNull(Saved().buspro[1]);
	}

	// ---- the shop ----

	[Fact]
	public void TheShopOpensAtEachSectionScrollsBetweenThemAndClosesBackToTheGarden()
	{
		ReturningGame();
		var sim = SimulationInstanceBehaviour.Instance;
		OpenShop("btnCoinShop");
		// While the shop is open its own camera renders and the garden camera is off.
		Assert.True(Shop.IsShopOpening && sim.ShopCamera.enabled && !sim.MainCamera.enabled);
		// The shop stores the day it last picked its stock. The cat test below sets this stamp
		// back to force a fresh pick.
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("[Day]ShopReseting"));   // today's cats and sale are picked
		// The offer section's content starts hidden.
		Assert.False(Shop.OfferContent.gameObject.activeSelf);
		// The coin shop button opens at the coin section.
		AtSection(5);
		// Each section name moves the shop to the label index paired with it.
		foreach (var (to, label) in new[] { ("Cats", 0), ("SaleOff", 1), ("Offer", 2), ("Gift", 3), ("Diamond", 4), ("Coin", 5) })
		{
			Run("call ShopManager MovingToShop " + to, "frames 30");
			AtSection(label);
		}
		// The toys and feature tabs show their contents one at a time.
		Run("tap UITabToys", "frames 30");
		Assert.True(Shop.UIToysContents.gameObject.activeSelf && !Shop.UIFeatureContents.gameObject.activeSelf);
		Run("tap UITabFeature", "frames 30");
		Assert.True(Shop.UIFeatureContents.gameObject.activeSelf && !Shop.UIToysContents.gameObject.activeSelf);

		Run("tap UICloseShop", "frames 30");
		// Closing deactivates the shop object as well as clearing the open flag.
		Assert.False(Shop.IsShopOpening || Shop.gameObject.activeSelf);
		Assert.True(sim.MainCamera.enabled && !sim.ShopCamera.enabled);
		Assert.Contains("txtCoin: Text", Run("screen"));   // the garden's HUD is back

		// Escape closes the shop the same way the close button does.
		Run("tap btnDiamondShop", "frames 30", "key Escape", "frames 10");
		Assert.False(Shop.gameObject.activeSelf);
	}

	// ---- buying in the shop ----

	[Fact]
	public void TheItemDetailTakesTheMoneyAndDeliversACatAGiftBoxAToyOrClothesOrWarnsWhenShort()
	{
		// 1000 coins buy one common cat at 800 but not a second, and there are no diamonds for the
		// rare box.
		ReturningGame(p => { p.coin = 1000; p.diamond = 0; });
		int collected = 0;
		// Counts OnCollect events, which the rare box purchase raises once.
		EventDispatcher.Instance.RegisterListener(EventID.OnCollect, (s, o) => collected++);
		OpenShop();
		// The shop's pick for today's common cat, which the detail dialog must name.
		string commonCat = PlayerPrefs.GetString("[CommonCat]");
		Run("tap BuyCommonCat", "frames 20");
		Assert.Equal(commonCat, Live<ShopDetails>().UINameItems.text);
		BuyInDetail();
		// 1000 - 800 = 200 coins, and the newest cat has the picked skin.
		Assert.Equal(200, P.coin);
		Assert.Equal(Enum.Parse<MeowSkin>(commonCat), P.cats.Last().skin);

		Run("tap BuyCommonCat", "frames 20", "tap btnBuyDetail", "frames 20");
		Assert.Equal(200, P.coin);
		Assert.Contains("Not enough coins", Run("screen"));
		Run("tap btnYes", "frames 30");
		// Accepting the short-of-coins prompt scrolls to the coin packs.
		AtSection(5);   // at the coins

		Run("tap BuyRareBox", "frames 20", "tap btnBuyDetail", "frames 20");
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnNo", "frames 10");
		// Exactly the rare box's price, so the purchase ends at 0 diamonds.
		P.diamond = 30;
		Run("tap BuyRareBox", "frames 20");
		BuyInDetail();
		Assert.Equal((0, 1), (P.diamond, collected));
		Assert.Equal(8, P.rewardAcquired.Single());

		Run("tap UITabToys", "frames 30", "tap UI_Buy[7]", "frames 20");   // the eighth slot's button, as screen lists them: the beach ball
		Assert.Equal("Cats love to chase it.", Live<ShopDetails>().UIToyDescription.text);
		BuyInDetail();
		// The beach ball costs 40 coins: 200 - 40 = 160.
		Assert.Equal((160, 1), (P.coin, P.effects["BeachBall"]));

		P.coin = 5000;
		P.diamond = 100;
		// Balances large enough for the sale item in either currency.
		Run("tap UITabFeature", "frames 30", "tap BuyCommonSale", "frames 20");
		var sale = Shop.ShopConfig;
		var item = Shop.itemsClothes;
		// A cloth unlocked above the player's level is sold for diamonds, otherwise for coins. The
		// detail shows the icon that matches.
		Assert.Equal(item.mUnlockLevel > P.Level ? sale.UIIconDiamonds : sale.UIIconCoin, sale.UIIconCurrency.sprite);
		int price = int.Parse(sale.UISellPrices.text), coin = P.coin, diamond = P.diamond;
		BuyInDetail();
		// Only the currency chosen above drops, by the price shown in the detail.
		Assert.Equal(item.mUnlockLevel > P.Level ? (coin, diamond - price) : (coin - price, diamond), (P.coin, P.diamond));
		Assert.Equal(1, Owned(item.mType, item.mID));
		Assert.Equal(1, Saved().cloths[item.mType][item.mID]);
	}

	[Fact]
	public void TheDailyCatsAreOneOfEachRarityWithTheFeaturedLegendFirstUntilItIsOwned()
	{
		// The shop picks one cat per rarity from the game model's lists. A featured legend that
		// the player does not yet own is picked before any other legend.
		ReturningGame();
		OpenShop();
		Assert.Contains(PlayerPrefs.GetString("[CommonCat]"), GameModel.Instance.normalCats);
		Assert.Contains(PlayerPrefs.GetString("[RareCat]"), GameModel.Instance.rareCats);
		Assert.Equal(("TwoFace", "TwoFace"), (PlayerPrefs.GetString("[LegendCat]"), PlayerPrefs.GetString("LegendPriorityCat")));
		// The legend slot's button is listed with its 5000 price, the screen output's line breaks
		// normalised first.
		Assert.Contains("BuyLegendCat: Button\n  price: Text \"5000\"", Run("screen").Replace("\r", ""));

		// Another day, with the featured cat in a garden: a random legend instead.
		Run("tap UICloseShop", "frames 10");
		// The garden is emptied and the featured cat placed in it, so the player now owns it.
		P.gardens[0].catList = new Dictionary<int, MeowProperties>();
		Cat(P, MeowSkin.TwoFace, 0);
		// A stamp that cannot match today makes the next opening pick new stock.
		PlayerPrefs.SetInt("[Day]ShopReseting", 0);
		OpenShop();
		Assert.NotEqual("TwoFace", PlayerPrefs.GetString("[LegendCat]"));
		Assert.Contains(PlayerPrefs.GetString("[LegendCat]"), GameModel.Instance.legendaryCats);
	}

	[Fact]
	public void TheToyShopHasASlotPerToyPricedOrLockedByLevel()
	{
		// At level 2, toys up to level 2 show a price and higher ones show their level.
		ReturningGame(p => p.level = 2);
		OpenShop();
		Run("tap UITabToys", "frames 30");
		var toys = ToyShop.Instance.itemsSlot;
		// The featured config's toys, in config order. The shop must have one slot per toy in the
		// same order.
		var config = GameModel.Instance.GetFeaturedShopConfig().Select(c => c.itemCalled).Where(i => i.FeaturedType == FeaturedType.Toy).ToList();
		Assert.Equal(config.Select(c => c.Id), toys.Select(t => t.item.ID));
		foreach (var t in toys)
		{
			var shown = t.GetComponentsInChildren<Text>().Select(x => x.text).ToList();
			// For example, a level-5 toy shows "Lv.5" and no price, while a level-1 toy shows its
			// cost.
			Assert.Contains(t.item.Level <= 2 ? t.item.Cost.ToString() : "Lv." + t.item.Level, shown);
			Assert.Equal(t.item.Level > 2, shown.Contains("Lv." + t.item.Level));
		}
	}

	[Fact]
	public void GiftBoxesArePricedFromTheConfigInCoinsOrDiamonds()
	{
		// 100 diamonds cover the legend box's 80.
		ReturningGame(p => p.diamond = 100);
		OpenShop();
		string shown = Run("screen");
		// The common box is priced in coins, 300.
		Assert.Contains("BuyCommonBox: Button\n  price: Text \"300\"", shown.Replace("\r", ""));
		Run("tap BuyLegendBox", "frames 20");
		Assert.Equal((Shop.ShopConfig.UIIconDiamonds, "80"), (Shop.ShopConfig.UIIconCurrency.sprite, Shop.ShopConfig.UIOriginPrices.text));
		BuyInDetail();
		// 100 - 80 = 20 diamonds, with the legend box waiting as reward 9.
		Assert.Equal((20, 9), (P.diamond, P.rewardAcquired.Single()));
	}

	[Fact]
	public void SaleOffShowsThreeClothesAtTheDayDiscountAndARelaunchBringsTheSameOfferBackAndKeepsABoughtCat()
	{
		ReturningGame(p => p.coin = 1000);
		OpenShop();
		Run("tap BuyCommonCat", "frames 20");
		BuyInDetail();
		// Kept so the relaunch below can check the cat survived.
		int cat = P.cats.Last().id;   // saved only when the app is paused on the way out
		// The day's discount, one of three percentages.
		int off = PlayerPrefs.GetInt("[SALEOFF]Value");
		Assert.Contains(off, new[] { 5, 10, 15 });
		var items = new[] { SaleOFFShop.Instance.CommonItems, SaleOFFShop.Instance.RareItems, SaleOFFShop.Instance.LegendItems };
		var ids = new[] { "[CommonIDClothes]ID", "[RareIDClothes]ID", "[LengendIDClothes]ID" }.Select(k => PlayerPrefs.GetString(k)).ToArray();
		Assert.Equal(new[] { "Scarf", "witch", "Dragon" }, ids);   // the featured clothes nobody owns yet
		foreach (var slot in items)
		{
			slot.DoBuy();
			var item = Shop.itemsClothes;
			// A cloth above the player's level costs its unlock level's diamond price plus 10 per
			// rarity step above the first; otherwise it costs its coin price.
			int cost = item.mUnlockLevel > P.Level ? GameModel.Instance.diamondCostByLevel[item.mUnlockLevel] + ((int)item.mRate - 1) * 10 : item.mCost;
			// Integer arithmetic. For example, at 10% a cost of 45 becomes 45 - 450 / 100 = 45 - 4
			// = 41.
			Assert.Equal((cost - cost * off / 100).ToString(), slot.UIPrice.text);
			Assert.Equal(cost.ToString(), Shop.ShopConfig.UISellOriginPrice.text);
			Run("tap btnCloseDetail", "frames 20");
		}
		items[0].DoBuy();   // its icon's clone is shown again, not cloned once more
		// One icon clone per sale slot, three in all, even after a slot is opened twice.
		Assert.Equal(3, Shop.ShopConfig.UIIconItems.transform.childCount);
		Run("tap btnCloseDetail", "frames 20");

		Relaunch();
		Assert.Contains(P.cats, c => c.id == cat);
		OpenShop();
		// The relaunched shop shows the stored discount again.
		Assert.Contains(off + "%", Run("screen"));
		SaleOFFShop.Instance.LegendItems.DoBuy();
		Assert.Equal("Dragon", Shop.itemsClothes.mID);
	}

	// ---- coin and diamond packs ----

	[Fact]
	public void CoinPacksCostDiamondsAndTheFreePackNeedsAVideo()
	{
		// 20 diamonds pay for the first coin pack at 10 and leave too few for the second.
		ReturningGame(p => p.diamond = 20);
		OpenShop("btnCoinShop");
		// Without an ad the free pack's button is disabled and the no-ads button is shown.
		Assert.True(!MoreCoins.Instance.butonReward.interactable && MoreCoins.Instance.BtnNoAds.gameObject.activeSelf);
		Run("tap Pack0", "frames 5");
		Assert.Contains("Buy Pile of coins for 10 diamonds?", Run("screen"));
		Run("tap btnAccept", "frames 60");
		// A coin pack's size depends on the player's level: row 0 of the list, indexed by level.
		int gain = GameModel.Instance.coinIAPList[0][P.Level];
		// A returning game's 500 coins plus the pack, for 20 - 10 = 10 diamonds.
		Assert.Equal((500 + gain, 10), (P.coin, P.diamond));
		Assert.Equal(500 + gain, Saved().coin);

		Run("tap Pack1", "tap btnAccept", "frames 10");
		Assert.Equal((500 + gain, 10), (P.coin, P.diamond));
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnOk", "frames 30");
		// Accepting the prompt scrolls to the diamond packs.
		AtSection(4);

		Run("tap BtnNoAds", "frames 5");
		Assert.Contains("No video", Run("screen"));
		// With no ad, the free pack adds nothing.
		Run("tap btnNotNow", "call MoreCoins OnTouchFreePackButton", "frames 10");
		Assert.Equal(500 + gain, P.coin);

		Advertisement.TestReady = true;
		Run("call MoreCoins OnTouchFreePackButton", "frames 10");
		// The free pack is row 3 of the same list and costs no diamonds.
		Assert.Equal(500 + gain + GameModel.Instance.coinIAPList[3][P.Level], P.coin);
		Assert.Equal(10, P.diamond);
	}

	[Fact]
	public void DiamondPacksAreSoldForRealMoneyOnlyWhenTheStorePaysAndTheFreePackNeedsAVideo()
	{
		// The store answers unpaid unless told otherwise, so the first pack adds nothing.
		ReturningGame();
		OpenShop("btnDiamondShop");
		// The first diamond pack's gain is listed as 50.
		Assert.Contains("Gain: Text \"50\"", Run("screen"));
		Assert.Contains("not paid", Run("tap Pack0[0]", "frames 10"));
		Assert.Equal(20, P.diamond);
		Assert.True(MoreDiamonds.Instance.ButtonArr[0].GetComponentInParent<Button>().interactable);   // buttons back after the answer
		// After the store's answer the pack's button can be pressed again, while the first of the
		// ButtonArr objects is inactive.
		Assert.False(MoreDiamonds.Instance.ButtonArr[0].gameObject.activeSelf);

		// From here the store reports every purchase as paid.
		Billing.BillingService.TestPurchaseSucceeds = true;
		Run("tap Pack1[0]", "frames 30");                              // the diamonds' packs stand before the coins' ones
		// This pack takes the balance from 20 to 300, and the save holds it.
		Assert.Equal(300, P.diamond);
		Assert.Equal(300, Saved().diamond);

		// The free diamonds still need a ready ad.
		Run("call MoreDiamonds OnTouchFreePackButton", "frames 10");
		Assert.Equal(300, P.diamond);
		Advertisement.TestReady = true;
		Run("call MoreDiamonds OnTouchFreePackButton", "frames 10");
		// The video pack adds 5: 300 + 5 = 305.
		Assert.Equal(305, P.diamond);
		Assert.Equal(305, Saved().diamond);
	}

	// ---- the older coin and diamond dialogs ----

	[Fact]
	public void TheOldCoinShopDialogSellsTheSamePacksAndSendsShortPlayersToTheOldDiamondShop()
	{
		ReturningGame(p => p.diamond = 20);
		// The old dialog is opened from a garden, like the other older dialogs.
		Run("call SimulationInstanceBehaviour MoveToGarden 1", "frames 60", ShowDialog + "DialogCoinShop", "frames 10");
		Assert.Contains("Pile of coins", Run("screen"));
		Run("tap Pack0", "frames 30");
		// The same first pack as in the shop, for the same 10 diamonds. The dialog closes after
		// the sale.
		Assert.Equal((500 + GameModel.Instance.coinIAPList[0][P.Level], 10), (P.coin, P.diamond));
		Assert.Null(Live<DialogCoinShopBehaviour>());

		Run(ShowDialog + "DialogCoinShop", "frames 10", "tap Pack2", "frames 30");
		// The third pack is more than the 10 diamonds left, so the balance stays and the prompt
		// appears.
		Assert.Equal(10, P.diamond);
		Run("tap btnYes", "frames 30");
		Assert.Equal("MORE_COINS", IAPController.source);
		Assert.NotNull(DialogDiamondShopBehaviour.Instance);
	}

	[Fact]
	public void TheOldDiamondShopDialogClosesWithTheStoresAnswerAndGivesTheFreePackForAVideo()
	{
		ReturningGame();
		Run(ShowDialog + "DialogDiamondShop", "frames 10");
		// No ad is ready yet, so the free pack's button is disabled.
		Assert.False(DialogDiamondShopBehaviour.Instance.buttonReward.interactable);
		Run("tap Pack2", "frames 30");
		// An unpaid answer leaves the 20 diamonds as they were but still closes the dialog.
		Assert.Equal(20, P.diamond);
		Assert.Null(DialogDiamondShopBehaviour.Instance);

		Advertisement.TestReady = true;
		Run(ShowDialog + "DialogDiamondShop", "frames 10", "call DialogDiamondShopBehaviour OnTouchFreePackButton", "frames 30");
		// The video's 5 diamonds, 20 + 5 = 25, with a message naming them.
		Assert.Equal(25, P.diamond);
		Assert.Contains("5 diamonds", Run("screen"));
	}

	// ---- the Halloween pack, thank-you and credits ----

	[Fact]
	public void TheHalloweenPackShowsTheStorePriceAndGivesItsBonusClothes()
	{
		ReturningGame();
		// Every product gets the price "$N.99", N being the item's enum value. The pack showing
		// "$3.99" therefore proves it reads its own product's price.
		foreach (SHOP_ITEM item in Enum.GetValues(typeof(SHOP_ITEM)))
			Billing.BillingService.TestPrices[IAPController.GetProductId(item)] = "$" + (int)item + ".99";
		Run(ShowDialog + "DialogHalloweenPack", "frames 10");
		Assert.Equal("$3.99", DialogHalloweenPackBehaviour.Instance.BuyText.text);
		Run("call DialogHalloweenPackBehaviour AddBonusItem", "frames 10");
		// The bonus is three clothes: a witch head and wings and a pumpkin face.
		Assert.Equal((1, 1, 1), (Owned("Head", "witch"), Owned("Wings", "witch"), Owned("Face", "pumpkinhead")));
		Assert.Null(Live<DialogHalloweenPackBehaviour>());
	}

	[Fact]
	public void WithoutStorePricesTheHalloweenPackOffersToBuyWithItsThreeBonusItems()
	{
		ReturningGame();
		// With no prices set, the store counts as unavailable.
		var output = Run(ShowDialog + "DialogHalloweenPack", "frames 10", "screen");
		Assert.Contains("store unavailable", output);
		// The buy button falls back to a plain label.
		Assert.Contains("BuyText: Text \"Buy\"", output);
		Assert.Contains("BonusText: Text \"Bonus costumes\"", output);
		Run("call DialogHalloweenPackBehaviour AddBonusItem", "frames 10");
		// The bonus is still granted without a store price.
		Assert.Equal((1, 1, 1), (Owned("Head", "witch"), Owned("Wings", "witch"), Owned("Face", "pumpkinhead")));
	}

	[Fact]
	public void ThankYouAndCreditsCloseBackToTheGarden()
	{
		ReturningGame();
		// The garden HUD is hidden first, as before either dialog.
		Run("call SimulationInstanceBehaviour hideUI", ShowDialog + "DialogThankYou", "frames 10");
		Assert.Contains("Thank you!", Run("screen"));
		Run("tap Ok", "frames 20");
		Assert.Null(Live<DialogThankYouBehaviour>());

		Run("call SimulationInstanceBehaviour hideUI", "call AppManager ShowDialog prefabs/credit/Credits", "frames 10");
		Assert.NotEmpty(Live<CreditBehaviour>().credtiInfo.text);
		Run("key Escape", "frames 10");
		// Escape closes the credits, and the screen afterwards lists the garden's coin text again.
		Assert.Null(Live<CreditBehaviour>());
		Assert.Contains("txtCoin: Text", Run("screen"));
	}

	// ---- the dressing room ----

	static DressingRoomBehaviour Room => Singleton<DressingRoomBehaviour>.Instance;

	// A tap on the slot of that cloth in the open clothes list.
	static void TapCloth(string id) => Object.FindObjectsOfType<ClothShopSlot>().Single(x => x.mChild.mID == id).GetComponent<Button>().onClick.Invoke();

	// Which of the dressing room's head slot, its undress, close and buy buttons `screen` lists.
	string RoomShows() { var s = Run("screen"); return string.Join(" ", new[] { "SlotHead", "UndressHead", "btnClose", "btnBuy" }.Where(b => s.Contains(b + ": Button"))); }

	// No cat chosen: the room is below the screen; a tapped cat: its slot bar; a slot: the whole room (buy and cancel wait beside it).
	MeowProperties DressingRoomOnHead(int diamond)
	{
		// Filled inside the setup callback so the caller gets the cat that was placed.
		MeowProperties cat = null;
		// The Munchkin sits in the first garden, and one Worker hat waits in the inventory to be
		// worn.
		ReturningGame(p => { cat = Cat(p, MeowSkin.Munchkin, 0); p.diamond = diamond; p.cloths["Head"]["Worker"] = 1; });
		Run("call SimulationInstanceBehaviour MoveToGarden 1", "frames 60");
		Assert.Equal("", RoomShows());
		// The undress button exists, but the closed room is off screen, so the tap does nothing.
		Assert.Equal("tap: UndressHead is off screen", Run("tap UndressHead").Trim());
		Run("tap " + Meow(cat).name, "frames 30");
		Assert.Equal((DressingRoomBehaviour.DressingRoomState.AppearPanel, "SlotHead UndressHead"), (Room.state, RoomShows()));
		Run("tap SlotHead", "frames 60");
		Assert.Equal((DressingRoomBehaviour.DressingRoomState.ShowShop, "SlotHead UndressHead btnClose"), (Room.state, RoomShows()));
		return cat;
	}

	[Fact]
	public void DressingACatAndBuyingTheOutfitTakesTheMoneyDressesTheCatReturnsTheOldClothAndSaves()
	{
		// 20 diamonds pay for the Chef hat's unlock but not the Crown's.
		var cat = DressingRoomOnHead(20);
		TapCloth("Worker");   // owned: worn at once, for nothing, out of the inventory
		Assert.Equal(("Worker", 0, 0), (Meow(cat).meowProperties.clothHead, Room.diamondCost + Room.coinCost, Owned("Head", "Worker")));
		// Closing and retapping reopens the head slot for the next cloth.
		Run("tap btnClose", "frames 60", "tap " + Meow(cat).name, "frames 30", "tap SlotHead", "frames 60");

		TapCloth("Chef");   // above the player's level: its unlock price in diamonds
		// Chef unlocks at level 2. Its diamond price is that level's entry in the game model's
		// table.
		int price = GameModel.Instance.diamondCostByLevel[2];
		Assert.Equal(price, Room.diamondCost);
		Assert.Contains("txtPrice: Text \"" + price + "\"", Run("screen"));
		Run("frames 15", "tap btnBuy", "frames 30");   // once buy and cancel have slid in
		// Buying swaps hats: the Worker goes back to the inventory and the room's pending cost
		// clears.
		Assert.Equal((20 - price, "Chef", 1, 0), (P.diamond, Meow(cat).meowProperties.clothHead, Owned("Head", "Worker"), Room.diamondCost));
		// The worn cloth is saved under the cat's id in its garden.
		Assert.Equal("Chef", Saved().gardens[0].catList[cat.id].clothHead);

		TapCloth("Crown");
		Run("frames 15", "tap btnBuy", "frames 30");
		// The Crown's price is more than what is left, so the Chef stays on.
		Assert.Equal((20 - price, "Chef"), (P.diamond, Meow(cat).meowProperties.clothHead));
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnYes", "frames 30");
		Assert.True(Shop.IsShopOpening);
		Assert.Equal("UNLOCK_CLOTHES", IAPController.source);
		// Cancelling drops the tried cloth's cost and leaves the bought hat on the cat.
		Run("tap UICloseShop", "frames 30", "tap btnCancel[0]", "frames 10");
		Assert.Equal((0, "Chef"), (Room.diamondCost, Meow(cat).meowProperties.clothHead));
	}

	[Fact]
	public void TheClothesListPutsOwnedAndWornFirstSwitchesTabsAndUndresses()
	{
		// No diamonds, since this test only browses and swaps owned clothes.
		var cat = DressingRoomOnHead(0);
		var head = Room.listPanelLoader[0];
		var first = head.content.GetChild(0).GetComponentInChildren<ClothShopSlot>();
		// The only owned hat heads the list and is marked as owned.
		Assert.Equal(("Worker", "Owned"), (first.mChild.mID, first.owned.text));
		var locked = head.listClothSlot.Single(x => x.mChild.mID == "Crown");
		// A cloth locked at level 8 shows its level and hides its price.
		Assert.True(locked.level.gameObject.activeSelf && !locked.cost.gameObject.activeSelf && locked.level.text == "Lv.8");

		// Trying a cloth writes this event to the console.
		Assert.Contains("fc_tryClothes", CaptureTry("Chef"));
		Assert.True(head.listClothSlot.Single(x => x.mChild.mID == "Chef").Selected);
		Assert.Equal("Chef Hat", head.itemName.text);

		Run("tap SlotFace", "frames 30");
		Assert.Equal(ShopType.Face, Room.currentType);
		// The face tab's panel replaces the head tab's.
		Assert.True(Room.panels[1].gameObject.activeSelf && !Room.panels[0].gameObject.activeSelf);

		Run("tap SlotHead", "frames 30");
		TapCloth("Worker");
		Run("tap UndressHead", "frames 10");
		// Undressing clears the cat and the slot and returns the hat to the inventory.
		Assert.Equal(("", "", 1), (Meow(cat).meowProperties.clothHead, Room.slots[0].itemId, Owned("Head", "Worker")));
	}

	string CaptureTry(string id)
	{
		// The console is restored in finally, so a failing tap does not leave later output going
		// into this writer.
		var w = new System.IO.StringWriter();
		var old = Console.Out;
		Console.SetOut(w);
		try { TapCloth(id); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	// ---- the older cloth-shop scene and cat-info panel (nothing opens them; the tests call them as their buttons would) ----

	// The old cloth-shop scene as its behaviours describe it: the shop HUD, the clothes dialog (boards by type, tabs, the cashier, its
	// close label at child 1/2/1/0), the preview dialog under its own canvas, and the shop's button delegate.
	static readonly string[] Types = { "Featured", "Head", "Face", "Neck", "Wings" };
	/// <summary>
	/// The ScrollViews and Board lists follow Types' order, so index 2 is Face. The tab test below
	/// relies on that.
	/// </summary>
	static readonly string[] OldClothShop =
	{
		string.Join("\t", new[] { "ShopInstanceBehaviour", "PreviewCanvas=Canvas", "DialogCanvas=Canvas" }
			.Concat(new[] { "=ClothShopPreview", "#active=true", ":ClothShopPreview.BoardSprite=3*", "/Unlock/Text=Text", "/BuyButton/Text=Text",
				"/UnlocInfo=Text", "/MeowAnim=SkeletonAnimation,MeshRenderer", "/MeowAnim/Helper=MeowAttachHelper",
				":ClothShopPreview.meowAttachHelper=>MeowAnim/Helper" }.Select(i => "PreviewCanvas/Preview" + i))
			.Concat(new[] { "=DialogClothShopBehaviour,Animator", "#active=true", "/Top=", "/Bottom/a=", "/Bottom/b=", "/Bottom/Close/Icon=",
				"/Bottom/Close/Label/Text=Text", "/Cashier=SpineAnimationBehaviour,SkeletonAnimation,MeshRenderer", ":DialogClothShopBehaviour.listTab=5*",
				":DialogClothShopBehaviour.ScrollViews=" + string.Join(",", Types.Select(t => ">Views/" + t)),
				":DialogClothShopBehaviour.Board=" + string.Join(",", Types.Select(t => ">Views/" + t + "/Board")) }
				.Concat(Types.Select(t => "/Views/" + t + "/Board=GridLayoutGroup")).Select(i => "DialogCanvas/ClothShop" + i))
			.Concat(new[] { "ShopInstanceBehaviour.preview=>PreviewCanvas/Preview", "ShopInstanceBehaviour.dialogClothShop=>DialogCanvas/ClothShop" })),
		"UI_ShopDelegate",
	};

	[Fact]
	public void TheOldClothShopSceneLoadsItsBoardsSellsFromThePreviewAndClosesToTheGarden()
	{
		// 200 coins and no diamonds: enough for the Chef hat at level 2, nothing for its unlock.
		ReturningGame(p => { p.coin = 200; p.diamond = 0; });
		UnityEngine.Engine.AddScene("ClothShop", OldClothShop);
		UnityEngine.SceneManagement.SceneManager.LoadScene("ClothShop");
		Run("frames 30");
		var shop = ShopInstanceBehaviour.Instance;
		Assert.Equal("200", shop.txtCoin.text);
		var helper = shop.dialogClothShop.shopHelper;
		// The head board holds every non-featured head cloth from the config.
		Assert.Equal(GameModel.Instance.shopItemConfig["Head"].Count(c => !c.Value.Featured), helper.ItemDic["Head"].Count);
		Assert.Equal("Worker", helper.ItemDic["Head"][0].mID);   // the owned one first
		Run("call DialogClothShopBehaviour OnTouchTabFace");
		Assert.True(shop.dialogClothShop.ScrollViews[2].gameObject.activeSelf && !shop.dialogClothShop.ScrollViews[0].gameObject.activeSelf);

		var chef = helper.listClothShopSlot.Single(x => x.mChild.mID == "Chef");
		shop.preview.show(chef.mChild.mIndex, helper.ItemDic["Head"], chef);
		Run("frames 20");
		Assert.True(ClothShopPreview.isShowing);
		// At the starting level the preview offers the diamond unlock, and with 0 diamonds nothing
		// is bought.
		Run("call ClothShopPreview OnTouchButtonUnlock", "frames 30");   // above the level: unlock for diamonds, none left
		Assert.Equal(0, Owned("Head", "Chef"));
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnNo", "frames 30");
		Assert.True(ClothShopPreview.isShowing);   // back to the same cloth

		// At level 2 the Chef hat is no longer locked and sells for coins.
		P.level = 2;
		Run("call ClothShopPreview OnTouchButtonBuyNow", "frames 60");
		// The coin price is read from the slot's item, so the check holds whatever the config
		// says.
		Assert.Equal(200 - chef.mChild.mCost, P.coin);
		Assert.Equal((1, 1), (Owned("Head", "Chef"), P.numOfClothesHasBought));
		Assert.False(ClothShopPreview.isShowing);
		Assert.Equal(1, Saved().cloths["Head"]["Chef"]);

		Run("call UI_ShopDelegate OnTouchCoinShopButton", "frames 10");
		Assert.NotNull(Live<DialogCoinShopBehaviour>());
		// The shop's coin button stays disabled while the coin dialog is open and comes back when
		// it closes.
		Assert.False(shop.btnCoin.enabled);
		Run("tap Close", "frames 20");
		Assert.True(shop.btnCoin.enabled);

		// Two hundred frames let the close animation and the scene change finish.
		Run("call DialogClothShopBehaviour OnTouchCloseButton", "frames 200");
		Assert.Equal("State_Simulation", Scene);
	}

	[Fact]
	public void TheOldCatInfoPanelShowsACatAndItsHoldersPutOnAndTakeOffClothes()
	{
		MeowProperties cat = null;
		// A named Ragdoll placed in the first garden, so the panel has a name and a type to show.
		ReturningGame(p => { cat = Cat(p, MeowSkin.Ragdoll, 0); cat.name = "Pumpkin"; });
		Run("call SimulationInstanceBehaviour MoveToGarden 1", "frames 60");
		var meow = Meow(cat);
		meow.meowProperties.cloth["Head"] = "Chef";   // a save of that version: clothes by slot
		// The panel is enabled before Show is called with the cat's object name.
		Run("call CatInfo enable", "frames 2", "call CatInfo Show " + meow.name, "frames 10");
		var info = Live<CatInfo>();
		Assert.Contains("txtType: Text \"Ragdoll\"", Run("screen"));
		Assert.Equal(("Chef", "Pumpkin"), (info.HatHolder.mChildID, info.txtName.text));

		var item = ((GameObject)Object.Instantiate(Resources.Load("prefabs/simulation/ware/cloth/ClothItem"))).GetComponent<ClothItemBehaviour>();
		// A single Glasses item built from the config.
		item.Init(1, GameModel.Instance.shopItemConfig["Face"]["Glasses"]);
		PanelItemBehaviour.Instance.currentDraggingObject = item;   // dragged out of the old inventory onto the panel
		// Drops the dragged item onto its matching slot, which writes it into the cat's clothes by
		// slot name.
		Run("call CatInfo fixClothToSlot", "frames 5");
		Assert.Equal("Glasses", meow.meowProperties.cloth["Face"]);
		Assert.Equal("Glasses", info.FaceHolder.mChildID);

		// The hat is dragged off and nothing is under the drop, so the slot and the cat's head are
		// both cleared.
		info.HatHolder.OnBeginDrag(null);   // the hat dragged off and dropped nowhere
		PanelItemBehaviour.Instance.currentDraggingObject = null;
		info.HatHolder.OnEndDrag(null);
		Assert.Equal("", meow.meowProperties.cloth["Head"]);
		Assert.Equal("", info.HatHolder.mChildID);

		Run("type txtName Tiger");
		// Typing in the name field renames the cat in the garden's list directly.
		Assert.Equal("Tiger", P.gardens[0].catList[cat.id].name);
	}

	// ---- rewarded videos ----

	[Fact]
	public void RewardedVideosAreCappedPerDayResetAtTheNextDayAndReportFailures()
	{
		ReturningGame();
		// Ads stay ready for the rest of the test unless a result is set.
		Advertisement.TestReady = true;
		OpenShop("btnCoinShop");
		Assert.True(MoreCoins.Instance.butonReward.interactable);
		// Opening the shop starts the day's window, which runs out at tomorrow's start.
		Assert.Equal(GameUtils.getTomorrowTimeSecond(), PlayerPrefs.GetInt("NEXT_TIME_AVAILABLE"));
		int coin = P.coin, free = GameModel.Instance.coinIAPList[3][P.Level];
		// Twelve videos pay twelve free packs and fill the counter.
		for (int i = 0; i < 12; i++) Run("tap Pack3", "frames 2");
		Assert.Equal(coin + 12 * free, P.coin);
		Assert.Equal(12, PlayerPrefs.GetInt("NUM_OF_TIME_SHOW_ADS_KEY"));
		Run("tap UICloseShop", "frames 10");
		OpenShop("btnCoinShop");
		Assert.False(MoreCoins.Instance.butonReward.interactable);   // today's twelve are used

		// A time one second in the past is read on launch as a new day and resets the counter.
		PlayerPrefs.SetInt("NEXT_TIME_AVAILABLE", GameUtils.getCurrentTimeSecondLocalTime() - 1);   // the next day, on the next launch
		Relaunch();
		Advertisement.TestReady = true;
		OpenShop("btnDiamondShop");
		Assert.True(MoreDiamonds.Instance.buttonReward.interactable);
		Assert.Equal(0, PlayerPrefs.GetInt("NUM_OF_TIME_SHOW_ADS_KEY"));

		int diamond = P.diamond;
		// A skipped video pays nothing and shows a message.
		Advertisement.TestResult = ShowResult.Skipped;
		Run("call MoreDiamonds OnTouchFreePackButton", "frames 5");
		Assert.Contains("No reward", Run("screen"));
		Run("tap btnOk", "frames 10");
		Advertisement.TestResult = ShowResult.Failed;
		Run("call MoreDiamonds OnTouchFreePackButton", "frames 5", "tap btnOk", "frames 10");
		// Neither the skipped video nor the failed one adds diamonds.
		Assert.Equal(diamond, P.diamond);
		Assert.Equal(1, PlayerPrefs.GetInt("NUM_OF_TIME_SHOW_ADS_KEY"));   // a skipped video counts, a failed one does not
	}
}
