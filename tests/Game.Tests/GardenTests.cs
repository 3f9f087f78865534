// The garden scene and its cats: entering the garden, the first-time tutorial, swiping, the HUD, cats (tap, drag, eat,
// grow, groom, potions, talk), the inventory and cloth panels, the donate box, daily rewards, gift boxes, the sky-garden sign, the
// garden's name, links, fish bowls, baths and the bus stop.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GardenTests : GameTest
{
	static SimulationInstanceBehaviour Sim => SimulationInstanceBehaviour.Instance;
	static GardenBehaviour Garden(int i) => Sim.gardenObjects[i];

	// The relaunch reads the save again: a cat made in setup is found again by its id.
	static MeowProperties Now(MeowProperties cat) => P.cats.Concat(P.gardens.Where(g => g.catList != null).SelectMany(g => g.catList.Values)).Single(c => c.id == cat.id);

	// A cat dragged down onto the inventory bar (y -4.5; 192 pixels a unit).
	static string DragToInventory(MeowProperties cat) => "drag " + Meow(cat).name + " 20 " + (int)((-4.5f - Meow(cat).transform.position.y) * 192);

	const string SwipeLeft = "drag groundMove -600 0", SwipeRight = "drag groundMove 600 0";

	[Fact]
	public void EnteringTheGardenBuildsItsGardensCatsBusesAndBowlsFromTheSave()
	{
		MeowProperties a = null, b = null, c = null;
		ReturningGame(p =>
		{
			p.gardens[1].isUnblock = true;
			a = Cat(p, MeowSkin.Munchkin, 0); b = Cat(p, MeowSkin.Bombay, 0); c = Cat(p, MeowSkin.Balinese, 1);
			p.fishBowls.Add(new FishBowlProp { NumOfFood = 50, PosX = 6, PosY = 1, GardenIndex = 0 });
			p.fishBowls.Add(new FishBowlProp { NumOfFood = 50, PosX = 12, PosY = 1, GardenIndex = 4 });   // a bowl of a garden not open: goes to the last open one
		});

		Assert.Equal(new[] { 0, 1 }, Sim.gardenList.Select(g => g.mIndex));
		Assert.Equal(new[] { a.id, b.id }.OrderBy(i => i), Garden(0).meowList.Select(m => m.meowProperties.id).OrderBy(i => i));
		Assert.Contains(c.id, Garden(1).meowList.Select(m => m.meowProperties.id));   // beside the cat it showed while locked
		var preview = Garden(2).meowList.Single();                        // a locked garden shows a cat that cannot be touched
		Assert.True(preview.meowProperties.IsLocked);
		Assert.Equal(5, Sim.busList.Count);
		Assert.All(P.buspro, bus => Assert.NotNull(bus));
		var bowls = Object.FindObjectsOfType<FishBowlBehavior>().OrderBy(f => f.transform.position.x).ToList();
		Assert.Equal(new[] { Garden(0).transform, Garden(1).transform }, bowls.Select(f => f.transform.parent));
		Assert.Equal(1, bowls[1].prop.GardenIndex);
		Assert.Empty(P.fishBowls);                                        // saved again when the scene goes
		Assert.Equal(4, P.totalcats);                                      // with garden 1's first cat
		Assert.Contains("txtFoods: TextMesh", Run("screen"));
	}

	[Fact]
	public void ANewPlayerPlaysTheFirstTutorialFromTheWelcomeThroughItsPuzzleToThePhoto()
	{
		StartNewGame();
		Assert.Equal("en", PlayerPrefs.GetString("LANG_CODE"));           // English system language: no language dialog
		Assert.True(P.HaveSelectLanguage);
		Assert.Contains("Detail: Text \"Welcome to your garden!\"", Run("screen"));

		Run("tap", "frames 30", "tap", "frames 60");                      // the two welcome messages, then today's reward
		Assert.Contains("Dialog DialogDailyReward", Run("screen"));
		Run("tap btnClaim", "frames 60");
		Assert.Equal(600, P.coin);
		Assert.Contains("Your cat needs friends.", Run("screen"));
		Run("tap", "frames 30", "tap", "frames 30");
		Run("drag - -600 0", "frames 30");                                // the wrong way: the camera stays on the garden
		Assert.Equal(6f, Sim.cameraHolder.position.x);
		Run("drag - 600 0", "frames 60");
		Assert.Equal(0f, Sim.cameraHolder.position.x);
		Assert.Contains("Tap a bus\\nto play.", Run("screen"));

		Assert.Single(Sim.busList, bus => bus.gameObject.activeSelf);     // only the bus the hand points at
		Run("tap Bus2", "frames 30");
		Assert.Contains("txtTitle: Text \"Pick the gifts\"", Run("screen"));
		Run("tap PlayButton", "frames 300");
		Assert.Equal("State_Game", Scene);
		Assert.Equal(2, GameModel.Instance.FirstTimesTutorialPhaseNumber);
		Assert.False(P.HaveShowFirstTimesSimulationTutorial);

		// The level, played by dragging candies as the board shows them, until the gift reaches the bottom.
		for (int turn = 0; turn < 20 && Object.FindObjectOfType<Gift11Behaviour>() != null; turn++) { Run(Move()); Run("frames 10"); RunUntil(() => Object.FindObjectsOfType<CandyBehaviour>().All(c => c.IsInNormalState()), 300); }
		RunUntil(() => P.rewardAcquired != null);
		Assert.Equal(new[] { 7 }, P.rewardAcquired);                     // the gift the tutorial's third part unboxes
		RunUntil(() => Scene == "State_Simulation", 900);
		Run("frames 400");
		Assert.Equal(3, GameModel.Instance.FirstTimesTutorialPhaseNumber);   // the tutorial's third part

		Run("tap", "frames 60", "tap", "frames 60");                      // open the gift, take the cat
		var cat = P.cats.Single();
		Assert.Equal(MeowSkin.Bombay, cat.skin);
		Assert.Contains("Swipe left\\nto the garden.", Run("screen"));
		Run("drag - -600 0", "frames 60", "tap Button1", "frames 60");
		Assert.Contains("Drag your cat\\ninto the garden.", Run("screen"));
		Run("tap Cat." + cat.id, "frames 60");
		Assert.Equal(cat.id, Garden(0).meowList.Single().meowProperties.id);
		Assert.Contains("Dress your cat\\nwith a hat.", Run("screen"));
		var hat = PanelItemBehaviour.Instance.scrollRect.getItem(0);    // the one cloth listed
		Run("drag " + hat.name + " groundMove", "frames 60");             // let go beside the cat: the step waits
		Assert.Contains("Dress your cat\\nwith a hat.", Run("screen"));
		Run("drag " + hat.name + " " + Meow(cat).name, "frames 60");
		Assert.Equal(hat.id, Now(cat).clothHead);
		Assert.Contains("Take a picture\\nof your cats.", Run("screen"));
		Run("tap btnCamera", "frames 100");
		Assert.True(P.HaveShowFirstTimesSimulationTutorial);
		Assert.False(Sim.IsInFirstTimesTutorial);
		Assert.Equal(1, P.numOfTimesToTakePhoto);
		Assert.Contains("Have fun with your cats!", Run("tap ThrowButton", "frames 60", "screen"));   // the photo thrown away: the last message
	}

	// A finger's move as a player picks it from the board `screen` lists: a swap of two neighbours that lines up three of a colour,
	// the one that clears most cells under the gift first.
	string Move()
	{
		var cells = Run("screen").Split('\n').Where(l => l.Contains("candy(Clone): ")).Select(l => System.Text.RegularExpressions.Regex.Match(l, @"Candy (\S+).* at (\d+),(\d+)$")).ToList();
		var board = cells.ToDictionary(m => (int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)), m => m.Groups[1].Value);
		var gift = Object.FindObjectOfType<Gift11Behaviour>();
		string best = null; int bestScore = 0;
		foreach (var (c, r) in board.Keys)
			foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
			{
				if (!board.ContainsKey((c + dc, r + dr))) continue;
				var b = new System.Collections.Generic.Dictionary<(int, int), string>(board) { [(c, r)] = board[(c + dc, r + dr)], [(c + dc, r + dr)] = board[(c, r)] };
				var lined = b.Keys.Where(k => new[] { (1, 0), (0, 1) }.Any(d => Enumerable.Range(-2, 3).Any(s => Enumerable.Range(s, 3).All(i =>
					b.TryGetValue((k.Item1 + d.Item1 * i, k.Item2 + d.Item2 * i), out var v) && v == b[k])))).ToList();
				int score = lined.Count == 0 ? 0 : 1 + lined.Count(k => gift != null && k.Item1 == gift.mCol && k.Item2 > gift.mRow);
				if (score > bestScore) { bestScore = score; best = "drag candy(Clone)[" + cells.FindIndex(m => m.Groups[2].Value == c + "" && m.Groups[3].Value == r + "") + "] " + 200 * dc + " " + -200 * dr; }
			}
		Assert.True(best != null, "no move: " + Scene + " gift " + gift?.mCol + "," + gift?.mRow + " " + string.Join(";", board.Select(kv => kv.Key + kv.Value)));
		return best;
	}

	[Fact]
	public void SwipingMovesBetweenTheBusStopAndTheGardensAndALockedGardenShowsItsBoard()
	{
		ReturningGame(p => p.gardens[1].isUnblock = true);
		Run(SwipeLeft, "frames 30");
		Assert.Same(Garden(0), Sim.currentGarden);
		Assert.Equal(6f, Sim.cameraHolder.position.x);
		Run("drag groundMove -60 0", "frames 30");                        // too short: back to the same garden
		Assert.Same(Garden(0), Sim.currentGarden);
		Run(SwipeLeft, "frames 30", SwipeLeft, "frames 30");
		Assert.Same(Garden(2), Sim.currentGarden);
		string board = Run("screen");
		Assert.Contains("Dialog DialogUnblockGardenBehaviour", board);
		Assert.Contains("txtLevel: Text \"5\"", board);
		Assert.Contains("txtPrice: Text \"3000\"", board);
		Run("tap btnUnlock", "frames 10");                                // level 1: the board's button does nothing
		Assert.False(P.gardens[2].isUnblock);
		Run(SwipeRight, "frames 30");
		Assert.Same(Garden(1), Sim.currentGarden);
		Assert.DoesNotContain("DialogUnblockGardenBehaviour", Run("screen"));
		Run(SwipeRight, "frames 30", SwipeRight, "frames 30", SwipeRight, "frames 30");   // past the bus stop it stays there
		Assert.Equal(0, SimulationInstanceBehaviour.currentScreenIndex);
		Assert.Null(Sim.currentGarden);
	}

	[Fact]
	public void UnlockingAGardenNeedsItsLevelThenItsCoins()
	{
		ReturningGame(p => { p.level = 3; p.coin = 900; });
		Run(SwipeLeft, "frames 30", SwipeLeft, "frames 30");
		Run("tap btnUnlock", "frames 10");                                // 900 of 1000 coins: asked to buy coins instead
		Assert.False(P.gardens[1].isUnblock);
		Assert.Contains("Dialog DialogYesNo", Run("screen"));
		Run("tap btnClose", "frames 30");
		P.coin = 1200;
		Run(SwipeRight, "frames 30", SwipeLeft, "frames 30", "tap btnUnlock", "frames 10");   // the board again
		Assert.True(P.gardens[1].isUnblock);
		Assert.Equal(200, P.coin);
		Assert.Contains(Garden(1), Sim.gardenList);
		Assert.False(Garden(1).meowList.Single().meowProperties.IsLocked);   // its preview cat is now the player's
		Assert.True(Sim.warehouseUI.activeSelf);
	}

	[Fact]
	public void TheHudCountsCoinsUpAndALevelUpRebuildsTheBuses()
	{
		ReturningGame();
		P.coin += 1000;
		P.diamond += 5;
		Run("call SimulationInstanceBehaviour UpdateCoinAndDiamond", "frames 10");
		int shown = int.Parse(Sim.txtCoin.text);
		Assert.InRange(shown, 501, 1499);                                 // counting up, one step a frame
		Run("frames 120");
		Assert.Equal("1500", Sim.txtCoin.text);
		Assert.Equal("25", Sim.txtDiamond.text);

		var oldBuses = Sim.busList.ToList();
		Run("call SimulationInstanceBehaviour calculateLevelUp 1 15 30", "call SimulationInstanceBehaviour UpdateLevelUI", "frames 5");
		Assert.Equal(2, P.level);
		Assert.Equal(25, P.exp);                                          // 45 xp less the 20 of level 1
		Assert.Equal("2", Sim.lvlnumberText.text);
		Assert.Equal("25/40", Sim.lvlValue.text);
		Assert.Equal(5, Sim.busList.Count);
		Assert.All(oldBuses, bus => Assert.True(bus == null));

		Run("call SimulationInstanceBehaviour calculateLevelUp 14 0 5000");   // the last level keeps its full bar
		Assert.Equal(15, P.level);
		Assert.Equal(GameModel.Instance.levelConfig[14], P.exp);
	}

	[Fact]
	public void TappingACatShowsItsBarAndDraggingItDownPutsItInTheInventoryUnlessFull()
	{
		MeowProperties a = null, b = null, c = null;
		ReturningGame(p => { a = Cat(p, MeowSkin.Munchkin, 0); b = Cat(p, MeowSkin.Bombay, 0); c = Cat(p, MeowSkin.Balinese, 0); });
		Run(SwipeLeft, "frames 30");
		int love = Now(a).loveMaster;
		string shown = Run("tap " + Meow(a).name, "frames 5", "screen");
		Assert.Contains("Name: TextMesh \"" + a.name + "\"", shown);
		Assert.Equal(MeowState.LayUp, Meow(a).meowState);
		Assert.Equal(love - 1, Now(a).loveMaster);
		Assert.Equal(1, P.numOfTapOnCat);

		Run("tap groundMove", "frames 30");                               // the ground closes the cat's dressing panel
		Run(DragToInventory(b), "frames 10");
		Assert.Contains(P.cats, cat => cat.id == b.id);
		Assert.False(P.gardens[0].catList.ContainsKey(b.id));
		Assert.Equal(2, Garden(0).meowList.Count);
		Assert.Equal(PanelItemBehaviour.Tab.Cat, PanelItemBehaviour.Instance.currentTab);

		Run("tap btnClosePanel", "frames 30");
		P.capacity = PanelItemBehaviour.Instance.returnTotal();           // no room for one more
		Run(DragToInventory(c), "frames 10");
		Assert.True(P.gardens[0].catList.ContainsKey(c.id));
		Assert.DoesNotContain(P.cats, cat => cat.id == c.id);
		Assert.Contains("Dialog DialogNoSpaceBehaviour", Run("screen"));
	}

	[Fact]
	public void CatsEatFromABowlGrowAndFromLevelFiveNeedGrooming()
	{
		MeowProperties young = null, grown = null;
		ReturningGame(p =>
		{
			young = Cat(p, MeowSkin.Munchkin, 0, 1, 4); young.stomach = 0;
			grown = Cat(p, MeowSkin.Bombay, 0, 4, 19); grown.stomach = 0;
			PlayerPrefs.SetString("[BathRoom] IsOutOfService Earth", DateTime.Now.ToString());   // bathed just now
		});
		Vector3 youngScale = Meow(young).transform.localScale;
		Run(SwipeLeft, "frames 30", "drag foodBowl 0 576", "frames 10");   // a bowl of 10 fish into the first garden
		Assert.Equal(110, P.fish);
		Run("drag foodBowl 200 0", "frames 10");                          // dropped on the panel, not the ground: no bowl
		Assert.Equal(110, P.fish);
		Assert.Single(Object.FindObjectsOfType<FishBowlBehavior>());

		Run("frames 600");
		Assert.Equal(2, Now(young).level);
		Assert.True(Now(young).stomach > 0 && Now(young).startDigest.HasValue);
		Assert.Equal(youngScale.x * 1.05f, Meow(young).transform.localScale.x, 3);
		Assert.Equal(5, Now(grown).level);
		Assert.Equal((int)DirtyCat.Type.Cut, P.MewoInDirty[grown.id]);
		Assert.Equal(MeowState.Dirty, Meow(grown).meowState);
		Assert.NotEqual("", PlayerPrefs.GetString("LastGroomingTime"));
	}

	[Fact]
	public void ToysAndPotionsDraggedFromTheInventoryChangeTheCatsStates()
	{
		MeowProperties a = null, b = null;
		ReturningGame(p =>
		{
			a = Cat(p, MeowSkin.Munchkin, 0); b = Cat(p, MeowSkin.Bombay, 0);
			foreach (var toy in new[] { "Firework", "chili", "BigPotion", "MachineMouse" }) { p.effects[toy] = 1; p.effectsList.Add(toy); }
		});
		Run(SwipeLeft, "frames 30", "tap Button1", "frames 30");
		Run("drag Toy.chili warehouseUI", "frames 5");                    // let go on the inventory bar: still in the list
		Assert.Equal(1, P.effects["chili"]);

		Run("drag Toy.Firework " + Meow(a).name, "frames 5");
		Assert.Equal(MeowState.Dance, Meow(a).meowState);
		Assert.Equal(MeowState.Dance, Meow(b).meowState);
		Assert.False(P.effects.ContainsKey("Firework"));
		Run("frames 600");                                                // the firework's 8 s are over
		Assert.NotEqual(MeowState.Dance, Meow(a).meowState);
		Assert.Null(GameObject.Find("Firework"));

		Vector3 scale = Meow(b).transform.localScale;
		Run("drag Toy.BigPotion " + Meow(b).name, "frames 5", "drag Toy.chili " + Meow(a).name, "frames 5");
		Assert.True(Meow(a).underChiliEffect);
		Assert.Equal(MeowState.ChiliRun, Meow(a).meowState);
		Vector3 at = Meow(a).transform.position;
		Run("frames 3");
		Assert.NotEqual(at, Meow(a).transform.position);                  // its body runs with the chili's speed
		Assert.Equal(1, Meow(b).bigScaleTimes);
		Assert.True(Meow(b).transform.localScale.x > scale.x);
		Assert.Empty(Object.FindObjectsOfType<PotionItem>());             // eaten

		Run("frames 600", "drag Toy.MachineMouse " + Meow(a).name, "frames 5");
		Assert.Equal(MeowState.RunToTarget, Meow(a).meowState);          // after the mouse that rolled off
	}

	[Fact]
	public void ACatInTheGardenOnScreenTalksEveryMinute()
	{
		ReturningGame(p => { Cat(p, MeowSkin.Munchkin, 0); Cat(p, MeowSkin.Bombay, 0); });
		Run("frames 1800");                                               // a minute at the bus stop: no garden, nobody talks
		Assert.DoesNotContain("Bubble: TextMesh", Run("screen"));
		Run(SwipeLeft, "frames 1800");
		Assert.Contains("Bubble: TextMesh", Run("screen"));
	}

	[Fact]
	public void TheInventoryAndClothPanelsOpenAndClose()
	{
		ReturningGame();
		P.listClothNotice["Head"] = new System.Collections.Generic.Dictionary<string, int> { { "Worker", 1 } };
		Run(SwipeLeft, "frames 30", "tap Button1", "frames 30");
		Assert.Equal(Panel.State.APPEAR, PanelItemBehaviour.Instance.state);
		Assert.Contains("label: Text \"Head Worker x1\"", Run("screen"));
		Assert.False(Sim.panelMenuBottom.gameObject.activeSelf);
		Assert.Equal(0, GameModel.GetNumOfNewItem());
		Run("tap btnClosePanel", "frames 30");
		Assert.NotEqual(Panel.State.APPEAR, PanelItemBehaviour.Instance.state);
		Assert.True(Sim.panelMenuBottom.gameObject.activeSelf);
		Assert.Empty(P.listClothNotice);                                  // what it showed is no longer new
		Run("tap btnClosePanel", "frames 30");   // closed twice: still closed
		Assert.NotEqual(Panel.State.APPEAR, PanelItemBehaviour.Instance.state);

		Run("tap btnOpenPanelCloth", "frames 30");
		Assert.Equal(Panel.State.APPEAR, PanelItemBehaviour.Instance.state);
		Assert.False(Sim.panelMenu.activeSelf);
		Run("tap btnClosePanelCloth", "frames 30");
		Assert.NotEqual(Panel.State.APPEAR, PanelItemBehaviour.Instance.state);
		Assert.True(Sim.panelMenu.activeSelf);
	}

	[Fact]
	public void TheDonateBoxGivesAwayTheItemDroppedInIt()
	{
		MeowProperties bengal = null;
		ReturningGame(p => { bengal = new MeowProperties(MeowSkin.Bengal); p.cats.Add(bengal); });
		Run(SwipeLeft, "frames 30", "tap btnDonateBox", "frames 30");
		Run("call UI_SimulationDelegate OnTouchShowDonateBox", "frames 30");   // a second tap opens no second box
		Run("tap TabCat", "frames 5");
		Assert.Single(Object.FindObjectsOfType<DonateBehaviour>());
		Run("tap Cat." + bengal.id, "frames 30");                        // a tap gives nothing
		Assert.Contains(P.cats, cat => cat.id == bengal.id);
		Run("drag Cat." + bengal.id + " DialogDonateBox(Clone)", "frames 30");
		Assert.DoesNotContain(P.cats, cat => cat.id == bengal.id);
		Assert.Null(Sim.DonateBox);
		Assert.Equal(1, P.cloths["Head"]["Worker"]);
		Assert.Empty(Garden(0).meowList);

		Run("call UI_SimulationDelegate OnTouchShowDonateBox", "frames 30", "tap btnClosePanel", "frames 30");
		Assert.Null(Sim.DonateBox);                                       // closing the panel cancels the box: nothing given
		Assert.Equal(1, P.cloths["Head"]["Worker"]);
		Assert.True(Sim.foodBowl.gameObject.activeInHierarchy);            // the garden's menu is back
	}

	[Fact]
	public void TheDailyRewardGivesTodaysPrizeOnceAndMovesToTheNextDay()
	{
		ReturningGame(p => p.DailyRewardTime = 0);
		string dialog = Run("screen");
		Assert.Contains("txtDays0: Text \"100 coin\"", dialog);
		Assert.Contains("txtDays6: Text \"1 SerkirkRex\"", dialog);
		Run("tap btnClaim", "frames 30");
		Assert.Equal(600, P.coin);
		Assert.Equal(1, P.DailyRewardDay);
		Assert.Equal(GameUtils.getTomorrowTimeSecond(), P.DailyRewardTime);
		Assert.InRange(P.DailyRewardTimeToPush - GameUtils.getCurrentTimeSecondLocalTime(), 86000, 86400);

		Run("tap btnDailyReward", "frames 30");
		Assert.Contains("txtDays0: Text \"v 100 coin\"", Run("screen"));
		Run("tap btnClaim", "frames 30");                                 // tomorrow's is not due yet
		Assert.Equal(600, P.coin);
		Assert.Equal(1, P.DailyRewardDay);

		P.DailyRewardDay = 6;                                             // the week's last day: a cat in a box
		P.DailyRewardTime = 0;
		Run("tap btnDailyReward", "frames 30", "tap btnClaim", "frames 60", "tap", "frames 60", "tap", "frames 60");
		Assert.Equal(new[] { 1, 0 }, new[] { P.DailyRewardWeek, P.DailyRewardDay });
		Assert.Contains(P.cats, cat => cat.skin == MeowSkin.SerkirkRex);
	}

	[Fact]
	public void GiftBoxesAreOpenedOneByOneIntoTheInventoryUnlessItIsFull()
	{
		ReturningGame(p =>
		{
			p.rewardAcquired = new System.Collections.Generic.List<int> { 9, 7 };
			PlayerPrefs.SetInt("UnboxReward_mRewardType", 4);                // the first box's roll, kept from before the app closed
			PlayerPrefs.SetString("UnboxReward_CatName", "Sphynx");
		});
		Assert.Contains("mRewardTxt: TextMesh \"01\"", Run("screen"));   // one more box after this one
		Run("tap", "frames 60", "tap", "frames 60");
		Assert.Contains(P.cats, cat => cat.skin == MeowSkin.Sphynx);
		Assert.Equal(1, P.numOfUnboxedGift);
		Run("tap", "frames 60", "tap", "frames 60", "frames 60");
		Assert.Equal(2, P.numOfUnboxedGift);
		Assert.Null(P.rewardAcquired);
		Assert.Null(UnboxReward.Instance);
		Assert.Equal(-1, PlayerPrefs.GetInt("UnboxReward_mRewardType"));     // no roll kept for a box
	}

	[Fact]
	public void AGiftThatDoesNotFitWaitsBehindTheNoSpaceDialog()
	{
		ReturningGame(p =>
		{
			p.rewardAcquired = new System.Collections.Generic.List<int> { 8 };
			p.capacity = 1;                                                  // the Worker hat fills it
			PlayerPrefs.SetInt("UnboxReward_mRewardType", 4);
			PlayerPrefs.SetString("UnboxReward_CatName", "Sphynx");
		});
		Run("tap", "frames 60", "tap", "frames 60");
		Assert.Empty(P.cats);
		Assert.Equal(0, P.numOfUnboxedGift);
		Assert.Contains("Dialog DialogNoSpaceBehaviour", Run("screen"));
		Assert.NotNull(UnboxReward.Instance);
	}

	[Fact]
	public void TheSkyGardenSignAsksAboutTheNewGarden()
	{
		ReturningGame();
		string shown = Run("tap NewGardenChange", "frames 30", "screen");
		Assert.Contains("Dialog DialogGarden", shown);
		Assert.Equal("true", PlayerPrefs.GetString("[NewGarden]IsTap"));
		Run("tap btnClose", "frames 30");
		Assert.DoesNotContain("Dialog DialogGarden", Run("screen"));
		Assert.Equal("State_Simulation", Scene);
	}

	[Fact]
	public void TheGardensNameFieldIsSwitchedOffAndTakesNoTyping()
	{
		ReturningGame(p => p.gardenname = "Whisker Park");
		Assert.Contains("type: GardenName is off", Run("type GardenName Other"));
		Assert.Equal("Whisker Park", P.gardenname);
		Assert.Contains("Text: Text \"Whisker Park\"", Run("screen"));
	}

	[Fact]
	public void MoreGamesAndTheTickerOpenTheirLinks()
	{
		ReturningGame();
		Assert.Contains("OpenURL market://search?q=pub:Obvofen+Lab", Run("tap btnMoreGame"));
		Assert.Contains("OpenURL market://search?q=pub:Sample+Publisher", Run("tap btnMoreGame2"));
		Assert.Contains("OpenURL play.google.com", Run("tap TickerButton"));
	}

	[Fact]
	public void FishBowlsInTwoGardensAreSavedWhenTheSceneGoesAndPutBack()
	{
		ReturningGame(p => { p.gardens[1].isUnblock = true; p.gardens[1].catList = null; });   // no cat to eat from them
		Run(SwipeLeft, "frames 30", "drag foodBowl 0 576", "frames 10", SwipeLeft, "frames 30", "drag foodBowl 0 576", "frames 10");
		Assert.Equal(100, P.fish);
		Run("call NewLoadingScreenBehaviour LoadScene State_Simulation", "frames 400");
		var bowls = Object.FindObjectsOfType<FishBowlBehavior>().OrderBy(f => f.prop.GardenIndex).ToList();
		Assert.Equal(new[] { 0, 1 }, bowls.Select(f => f.prop.GardenIndex));
		Assert.Equal(new[] { 10, 10 }, bowls.Select(f => f.prop.NumOfFood));
		Assert.Equal(new[] { Garden(0).transform, Garden(1).transform }, bowls.Select(f => f.transform.parent));
		Assert.Equal(new[] { 6.0, 12.0 }, bowls.Select(f => Math.Round(f.transform.position.x, 3)));
	}

	[Fact]
	public void AGrownCatGetsDirtyAfterTheBathIntervalAndIsWashed()
	{
		MeowProperties big = null, small = null;
		ReturningGame(p => { big = Cat(p, MeowSkin.Munchkin, 0, 4); small = Cat(p, MeowSkin.Bombay, 0, 3); });
		Assert.Equal(new[] { big.id }, P.MewoInDirty.Keys);               // 48 h since the last bath: the cat above level 3
		Assert.Equal((int)DirtyCat.Type.Soap, P.MewoInDirty[big.id]);
		Assert.True(PlayerPrefs.HasKey("[BathRoom] IsOutOfService Earth"));
		Assert.Equal(MeowState.Dirty, Meow(big).meowState);

		Run(SwipeLeft, "frames 30", "tap " + Meow(big).name, "frames 5");
		Assert.True(Object.FindObjectOfType<DirtyCat>().optionPanel.activeSelf);
		Run("tap btnWash", "frames 10");
		Assert.Equal(MeowState.Shower, Meow(big).meowState);
		Run("frames 40");
		Assert.Empty(P.MewoInDirty);
		Assert.Equal(MeowState.Dance, Meow(big).meowState);
	}

	[Fact]
	public void NoCatGetsDirtyBeforeTheIntervalIsOver()
	{
		MeowProperties big = null;
		ReturningGame(p =>
		{
			big = Cat(p, MeowSkin.Munchkin, 0, 6);
			PlayerPrefs.SetString("[BathRoom] IsOutOfService Earth", DateTime.Now.AddHours(-40).ToString());
		});
		Run("frames 60");
		Assert.Empty(P.MewoInDirty);
		Assert.NotEqual(MeowState.Dirty, Meow(big).meowState);
	}

	[Fact]
	public void AnEmptyStopGetsABusThatCountsDownBeforeItCanBeTapped()
	{
		ReturningGame(p => { p.buspro[1] = null; p.timerefreshbus = 0; });   // the bus of stop 1 was played
		Assert.Equal(5, Sim.busList.Count);
		var bus = Sim.busList.Single(b => b.busProperties.index == 1);
		Assert.True(bus.busProperties.IsProcessing);
		Assert.Matches("00:(09|10):\\d\\d", bus.txtCountDown.text);
		Run("tap Bus1", "frames 10");                                     // still on its way: it does not open
		Assert.DoesNotContain("Dialog BusInfo", Run("screen"));

		bus.busProperties.timeToRefresh = GameUtils.getCurrentTimeSecond();   // its time has come
		Run("frames 40");
		Assert.False(bus.txtCountDown.gameObject.activeSelf);
	}

	[Fact]
	public void BusInfoShowsALevelsGoalsAndPlayStartsIt()
	{
		ReturningGame(p =>
		{
			p.buspro[0] = GameModel.Instance.createNewMode(0, GameMode.MODE_PLAY_FEED);
			p.buspro[1] = GameModel.Instance.createNewMode(1, GameMode.MODE_PLAY_GIFT);
		});
		Run("tap Bus0", "frames 30");
		string feed = Run("screen");
		Assert.Contains("txtTitle: Text \"Catch the fish\"", feed);
		Run("tap btnQuit", "frames 30");
		Run("tap Bus1", "frames 30");
		Assert.Contains("txtTitle: Text \"Pick the gifts\"", Run("screen"));
		var info = Object.FindObjectOfType<BusInfo>();
		int gifts = ((System.Collections.Generic.List<object>)((System.Collections.Generic.Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(P.buspro[1].pack))["GiftList"]).Count;
		Assert.Equal(gifts, info.PanelGiftObject.Count(slot => slot.gameObject.activeSelf));
		Assert.Equal("=> 1", Run("call BusInfo FindMapModeWithID G7").Trim());

		Run("tap PlayButton", "frames 300");
		Assert.Equal("State_Game", Scene);
		Assert.Equal(1, P.timesLoadMatchThreeGame);
		Assert.Null(P.buspro[1]);
		Assert.Equal(GameMode.MODE_PLAY_GIFT, GameModel.Instance.currentMode);
	}
}
