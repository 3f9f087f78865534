// Album, catbook, achievements, eCards, language and options, driven from the garden.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AlbumTests : GameTest
{
	/// <summary>
	/// Where a shared capture is expected: the first share image, share0.png, under the given data
	/// directory.
	/// </summary>
	static string SharePng(string dir) => Path.Combine(dir, "share0.png");

	static void AssertPng(string path)
	{
		// The path is the failure message. Reading only the first four bytes means a shorter file
		// fails the equality rather than throwing.
		Assert.True(File.Exists(path), path);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4).ToArray());
	}

	// The album as the garden's camera opens it, its buttons active after the fade-in.
	string OpenAlbum()
	{
		// Each caller starts from a fresh new game. 120 frames after the camera tap is 4 s at the
		// engine's 1/30 s a frame, enough for the fade-in, and the final screen command returns
		// the dump the caller checks.
		StartNewGame();
		return Run("tap btnCamera", "frames 120", "screen");
	}

	[Fact]
	public void PhotoGoesToTheAlbumIsSharedAsPngToEachAppAndThrowCloses()
	{
		string screen = OpenAlbum();
		Assert.Contains("Dialog AlbumBehaviour", screen);
		// Line endings are normalised first so the \n in the expected text also matches a \r\n
		// dump; the trailing newline requires FBButton's entry to end right after Button.
		Assert.Contains("FBButton: Button\n", screen.Replace("\r", ""));
		// Opening the album through the camera counts as one photo taken.
		Assert.Equal(1, PlayerData.Current.numOfTimesToTakePhoto);

		string path = SharePng(DataDir);
		// Each share gets 60 frames (2 s) for the capture to be written before its log is checked.
		string fb = Run("tap FBButton", "frames 60");
		Assert.Contains("[ShareApp] share to FACEBOOK", fb);
		Assert.Contains("image \"" + path + "\"", fb);
		// The Facebook share carries the image only, not the game's web address.
		Assert.DoesNotContain("http://www.game.example/", fb);
		// A completed share leaves GameConsts.shareSocial True; the throw below sets it back to
		// False.
		Assert.Equal(ShareSocial.True, GameConsts.shareSocial);
		AssertPng(path);
		Assert.Contains("[ShareApp] share to TWITTER", Run("tap TWButton", "frames 60"));
		Assert.Contains("[ShareApp] share to INSTAGRAM", Run("tap InstagramButton", "frames 60"));

		// Throwing the photo away logs a DELETE sharePhotoAction, clears shareSocial and closes
		// the album.
		string thrown = Run("tap ThrowButton", "frames 60");
		Assert.Contains("\"sharePhotoAction\":\"DELETE\"", thrown);
		Assert.Equal(ShareSocial.False, GameConsts.shareSocial);
		Assert.DoesNotContain("Dialog AlbumBehaviour", Run("screen"));
	}

	[Fact]
	public void ShareTapsDuringACaptureAreDroppedAndAMissingAppOnlyAlerts()
	{
		OpenAlbum();
		// A second tap before the first capture is saved is dropped: one share only.
		string both = Run("tap FBButton", "tap TWButton", "frames 60");
		// Assert.Single with a predicate demands exactly one log line starting with [ShareApp].
		Assert.Single(both.Split('\n'), l => l.StartsWith("[ShareApp]"));
		Assert.Contains("share to FACEBOOK", both);

		// With Instagram removed from the installed apps, its button shows an alert instead of
		// sharing, and the album is hidden behind it.
		ShareApp.InstalledApps.Remove(ShareApp.ShareAppProvider.INSTAGRAM);
		string missing = Run("tap InstagramButton", "frames 30", "screen");
		Assert.DoesNotContain("[ShareApp]", missing);
		Assert.Contains("Please install Instagram first.", missing);
		Assert.DoesNotContain("Dialog AlbumBehaviour", missing);
		// The alert's OK brings the album back.
		Assert.Contains("Dialog AlbumBehaviour", Run("tap btnOk", "frames 30", "screen"));
	}

	[Fact]
	public void SaveAsksForAFacebookLoginThatFailsAndNoDeletesThePhoto()
	{
		OpenAlbum();
		// Save first asks a yes/no question, which replaces the album on screen.
		string ask = Run("tap YeahButton", "frames 30", "screen");
		Assert.Contains("Dialog DialogYesNo", ask);
		Assert.DoesNotContain("Dialog AlbumBehaviour", ask);

		// Yes tries a POST_PHOTO Facebook login. Here it fails, no share is logged, and battery is
		// 3 afterwards.
		string yes = Run("tap btnYes", "frames 120", "screen");
		Assert.Contains("POST_PHOTO", yes);
		Assert.Contains("Login failed", yes);
		Assert.DoesNotContain("[ShareApp]", yes);
		Assert.Equal(3, PlayerData.Current.battery);

		// OK dismisses the login failure and the question is asked again. No then closes it and
		// leaves no album behind.
		Run("tap btnOk", "frames 60", "tap YeahButton", "frames 30");
		string no = Run("tap btnNo", "frames 30", "screen");
		Assert.DoesNotContain("Dialog AlbumBehaviour", no);
		Assert.DoesNotContain("Dialog DialogYesNo", no);
	}

	[Fact]
	public void CatbookShowsDistinctOwnedBreedsOutOf39()
	{
		StartNewGame();
		// Two Bombays and a Munchkin are three cats but two breeds, so the status reads 2/39 both
		// in the catbook and in the simulation's catbookStatus.
		PlayerData.Current.cats.Add(new MeowProperties(MeowSkin.Bombay));
		PlayerData.Current.cats.Add(new MeowProperties(MeowSkin.Bombay));
		PlayerData.Current.cats.Add(new MeowProperties(MeowSkin.Munchkin));
		string screen = Run("call UI_SimulationDelegate OnTouchCatbook", "frames 30", "screen");
		Assert.Contains("Dialog CatbookBehaviour", screen);
		CatbookBehaviour book = Live<CatbookBehaviour>();
		Assert.Equal("2/39", book.txtStatus.text);
		Assert.Equal("2/39", SimulationInstanceBehaviour.Instance.catbookStatus.text);
		// catEntries is indexed by skin value minus one. An owned breed's entry is white; an
		// unowned one, Balinese here, is black.
		Assert.Equal(Color.white, book.catEntries[(int)MeowSkin.Bombay - 1].color);
		Assert.Equal(Color.black, book.catEntries[(int)MeowSkin.Balinese - 1].color);

		Run("tap btnClose", "frames 30");
		// Closing only deactivates the catbook: the kept reference still exists, with activeSelf
		// false.
		Assert.False(book.gameObject.activeSelf);
	}

	[Fact]
	public void CatsOfGardensPastTheFifthCountOnlyOnceUnlockOneIsRecorded()
	{
		StartNewGame();
		// A garden past index 4 that is unlocked and has cats of its own.
		GardenInfo sky = PlayerData.Current.gardens.First(g => g.mIndex > 4 && g.isUnblock && g.catList != null && g.catList.Count > 0);
		SimulationInstanceBehaviour sim = SimulationInstanceBehaviour.Instance;
		// A new game owns no cat types yet.
		Assert.Equal(0, sim.GetNumberOfCatTypeOwned());
		// Once an entry is added to GardernUnlock, that garden's cats count once per distinct
		// skin, as the expected value works out.
		PlayerData.Current.GardernUnlock.Add(1);
		Assert.Equal(sky.catList.Values.Select(m => m.skin).Distinct().Count(), sim.GetNumberOfCatTypeOwned());
		// The status text updates only on ReloadCatbook and reads owned/39.
		sim.ReloadCatbook();
		Assert.Equal(sim.GetNumberOfCatTypeOwned() + "/39", sim.catbookStatus.text);
	}

	[Fact]
	public void AchievementsReportProgressFromPlayerDataOnlyWhenSignedIn()
	{
		StartNewGame();
		PlayerData data = PlayerData.Current;
		// The counters are set before Init so the first report after sign-in can be checked
		// against them.
		data.numOfTapOnCat = 500;
		data.numOfTimesToFeed = 10;
		data.numOfTimesToTakePhoto = 3;
		data.numOfFishCollected = 40;
		data.numOfClothesHasBought = 5;
		data.numOfUnboxedGift = 15;
		// All cats the player has: those carried plus every garden's list, skipping null gardens
		// and lists.
		int cats = data.cats.Count + data.gardens.Where(g => g != null && g.catList != null).Sum(g => g.catList.Count);
		int unlocked = data.gardens.Count(g => g.isUnblock);

		// Without sign-in, Init reports nothing and the achievements button only logs that the UI
		// is unavailable.
		string off = Run("call AchievementController Init", "call UI_SimulationDelegate OnTouchAchievementButton");
		Assert.Contains("achievements UI unavailable", off);
		Assert.Empty(PlayGamesPlatform.Reported);

		PlayGamesPlatform.SignInSucceeds = true;
		Run("call AchievementController Init");
		var r = PlayGamesPlatform.Reported;
		// The third argument rounds both sides to three decimals, which lets the fractional cat
		// percentages compare.
		Assert.Equal(50, r["YOUR_CAT_TAPPER_ACHIEVEMENT_ID"], 3);
		Assert.Equal(5, r["YOUR_CAT_FRENZY_ACHIEVEMENT_ID"], 3);
		Assert.Equal(20, r["YOUR_CAT_MOMMY_ACHIEVEMENT_ID"], 3);
		Assert.Equal(6, r["YOUR_CAT_PHOTOGRAPHER_ACHIEVEMENT_ID"], 3);
		Assert.Equal(40, r["YOUR_FISHER_MAN_ACHIEVEMENT_ID"], 3);
		Assert.Equal(25, r["YOUR_COSPLAYER_ACHIEVEMENT_ID"], 3);
		Assert.Equal(50, r["YOUR_UNBOXING_MASTER_ACHIEVEMENT_ID"], 3);
		// Explorer is 50 per unlocked garden beyond the first: three unlocked gardens give (3 - 1)
		// * 50 = 100.
		Assert.Equal((unlocked - 1) * 50, r["YOUR_EXPLORER_ACHIEVEMENT_ID"], 3);
		// Cat lover and cat addict express the cat total as a percentage of 3 and of 15 cats; with
		// 2 cats, 66.667 and 13.333 are expected.
		Assert.Equal(cats / 3.0 * 100, r["YOUR_CAT_LOVER_ACHIEVEMENT_ID"], 3);
		Assert.Equal(cats / 15.0 * 100, r["YOUR_CAT_ADDICT_ACHIEVEMENT_ID"], 3);

		// r is the live Reported dictionary, so the added cat shows after SetCollectMeowEvent as
		// the new cat-lover value; going from 2 cats to 3 gives 100.
		data.cats.Add(new MeowProperties(MeowSkin.Bombay));
		Run("call AchievementController SetCollectMeowEvent");
		Assert.Equal((cats + 1) / 3.0 * 100, r["YOUR_CAT_LOVER_ACHIEVEMENT_ID"], 3);
		// Once signed in, the achievements button shows the UI.
		Assert.Contains("achievements UI shown", Run("call UI_SimulationDelegate OnTouchAchievementButton"));
	}

	string OpenECards()
	{
		StartNewGame();
		// Button0 leads to the eCards scene; 300 frames (10 s) cover the scene change before Scene
		// is checked.
		string r = Run("tap Button0", "frames 300");
		Assert.Equal("State_eCards", Scene);
		return r;
	}

	/// <summary>
	/// Only cards active in the hierarchy count, so inactive copies are left out; the order is
	/// whatever FindObjectsOfType gives.
	/// </summary>
	static eCardsTem[] Cards() => Object.FindObjectsOfType<eCardsTem>().Where(c => c.gameObject.activeInHierarchy).ToArray();

	[Fact]
	public void ECardGridSelectShareAndBackToTheGarden()
	{
		OpenECards();
		// Six cards show, and none of them is a mission card yet.
		Assert.Equal(6, Cards().Length);
		Assert.All(Cards(), c => Assert.False(c.IsHaveMission));
		// No code makes a mission card; the test marks them as a prefab card would be.
		foreach (eCardsTem c in Cards()) c.IsHaveMission = true;
		var collected = new List<object>();
		// Records every OnCollect parameter raised during the share.
		EventDispatcher.Instance.RegisterListener(EventID.OnCollect, (sender, param) => collected.Add(param));

		Run("tap Card(Clone)[2]", "frames 30");     // the third card
		eCardsShare board = Live<eCardsShare>();
		Assert.True(board.gameObject.activeSelf);
		// The selection marker UISelect is moved under the tapped card.
		Assert.Same(Cards()[2].transform, eCardsManager.Instance.UISelect.transform.parent);
		Assert.Equal("iconButton0", board.UIIconButton.sprite.name);
		// The typed caption goes into TextInput before sharing. The mission card logs fc_eCardSent
		// and shares the capture through the native chooser.
		string share = Run("type TextInput \"Happy cat day\"", "tap btnShare", "frames 60");
		Assert.Contains("fc_eCardSent", share);
		Assert.Contains("[ShareApp] share to NATIVE (chooser)", share);
		Assert.Contains("image \"" + SharePng(DataDir) + "\"", share);
		AssertPng(SharePng(DataDir));
		// A mission card's share raises OnCollect once, with the string "12.0".
		Assert.Equal(new object[] { "12.0" }, collected);
		Assert.Contains("UIShowText: Text \"Happy cat day\"", Run("screen"));   // written on the card in its colour

		// The first Escape closes the share board; the second leaves the scene for the garden
		// within 300 frames.
		Run("key Escape", "frames 30");
		Assert.False(board.gameObject.activeSelf);
		Run("key Escape", "frames 300");
		Assert.Equal("State_Simulation", Scene);
	}

	[Fact]
	public void PlainCardPostsNothingASecondTapWaitsAndSkyGardenIsTheWayBack()
	{
		OpenECards();
		var collected = new List<object>();
		EventDispatcher.Instance.RegisterListener(EventID.OnCollect, (sender, param) => collected.Add(param));
		eCardsTem[] cards = Cards();
		// Selects through eCardsManager directly instead of tapping.
		eCardsManager.Instance.DoSelectCard(cards[0]);
		Run("frames 30");
		// While the board is open another card is not taken.
		eCardsManager.Instance.DoSelectCard(cards[1]);
		// The marker stays on the first card, and the board shows iconButton1.
		Assert.Same(cards[0].transform, eCardsManager.Instance.UISelect.transform.parent);
		Assert.Equal("iconButton1", Live<eCardsShare>().UIIconButton.sprite.name);
		Assert.Contains("[ShareApp]", Run("tap btnShare", "frames 60"));
		// A card not marked as a mission still shares but raises no OnCollect.
		Assert.Empty(collected);
		Assert.Contains("UIShowText: Text \"" + cards[0].DefaultText + "\"", Run("screen"));   // no caption typed: the card's own
		Assert.NotEmpty(cards[0].DefaultText);

		// With GardenTypeId set to 1, Back leads to the sky garden's scene rather than
		// State_Simulation.
		PlayerData.Current.GardenTypeId = 1;
		Run("tap btnBack", "frames 300");
		Assert.Equal("State_Simulation_Sky", Scene);
	}

	// A first start takes the device's language when the game has it: the tutorial's welcome shows in it (Arabic shaped by ArabicFixer).
	[Theory]
	[InlineData("ja_JP.UTF-8", "ja")]
	[InlineData("ar_EG.UTF-8", "ar")]
	[InlineData("zh_TW.UTF-8", "zh-CHT")]
	public void FirstStartFollowsTheDeviceLanguage(string lang, string code)
	{
		// LANG is set before any frame runs, so the language is in place when the new game starts.
		System.Environment.SetEnvironmentVariable("LANG", lang);
		string screen = Run("frames 60", "tap newGame", "frames 300", "screen");
		// The loaded culture's code is the game's own code for the locale; for example, zh_TW
		// gives zh-CHT.
		Assert.Equal(code, LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		// The expected welcome is read from that language's text table. For Arabic it is compared
		// after ArabicFixer.Fix, since the screen shows the shaped form.
		string welcome = Texts(code)["SIMULATION_TUTORIAL_FIRST_GIFT_1"];
		Assert.Contains("Detail: Text \"" + (code == "ar" ? ArabicSupport.ArabicFixer.Fix(welcome) : welcome) + "\"", screen);
		// No engine error was logged during the start.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChosenLanguageChangesTheTextsAndIsKept()
	{
		StartNewGame();
		SimulationInstanceBehaviour.Instance.IsInFirstTimesTutorial = false;
		string list = Run("call UI_SimulationDelegate OnTouchOptionButton", "frames 30", "tap btnLanguage", "frames 30", "screen");
		Assert.Contains("Choose your language", list);
		DialogLanguageSelectBehaviour dialog = Live<DialogLanguageSelectBehaviour>();
		// Fourteen buttons carry a language name; any others in listButton have an empty label.
		Assert.Equal(14, dialog.listButton.Count(b => b.GetComponentInChildren<Text>().text.Length > 0));   // every language the game names
		Button english = dialog.listButton[2], french = dialog.listButton[4];
		Assert.Equal("English", english.GetComponentInChildren<Text>().text);
		Assert.Equal("Français", french.GetComponentInChildren<Text>().text);
		// The current language's button is disabled and the close button shows, unlike the
		// first-start dialog.
		Assert.False(english.interactable);
		Assert.True(dialog.close.activeSelf);

		// listButton4 is French. The culture loads, its code is saved under LANG_CODE_KEY, the
		// options dialog returns with txtLanguage in French, and GameText's strings change.
		string back = Run("tap listButton4", "frames 30", "screen");
		Assert.Equal("fr", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Equal("fr", PlayerPrefs.GetString(GameConsts.LANG_CODE_KEY));
		Assert.Contains("Dialog DialogOptionBehaviour", back);
		Assert.Contains("txtLanguage: Text \"Français\"", back);
		Assert.Equal("Regardez mes chats !", Singleton<GameText>.Instance.TEXT_TWITTER_SHARE_MESSAGE);

		string again = Run("tap btnLanguage", "frames 30", "screen");
		Assert.Contains("Choisissez votre langue", again);
		Assert.Contains("Text: Text \"Langue\"", again);
		dialog = Live<DialogLanguageSelectBehaviour>();
		// English is now tappable, and French, the current language, is not.
		Assert.True(dialog.listButton[2].interactable);
		Assert.False(dialog.listButton[4].interactable);
		// Every text the game reads has its French.
		Assert.Empty(typeof(GameText).GetProperties().Where(p => p.PropertyType == typeof(string))
			.Where(p => string.IsNullOrEmpty((string)p.GetValue(Singleton<GameText>.Instance))).Select(p => p.Name));

		// French is back after a relaunch.
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		// The save keeps the tutorial flag set above. After 600 frames (20 s), the relaunched game
		// still shows French.
		Run("call PlayerData Save");
		string relaunched = Relaunch("frames 600", "screen");
		Assert.Equal("fr", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Contains("Label: Text \"Arrêt de bus\"", relaunched);
	}

	// A first start in a language the game lacks (Dutch) asks, with no close: the tapped language closes the dialog and starts the
	// tutorial in it, and is kept after a relaunch.
	[Fact]
	public void AFirstStartInALanguageTheGameLacksAsksAndTheTappedOneStartsTheTutorial()
	{
		System.Environment.SetEnvironmentVariable("LANG", "nl_NL.UTF-8");
		Run("frames 60", "tap newGame", "frames 120");
		DialogLanguageSelectBehaviour dialog = Live<DialogLanguageSelectBehaviour>();
		// With no close button and title2 shown, the player must pick; HaveSelectLanguage is
		// already true while the dialog is open.
		Assert.False(dialog.close.activeSelf);
		Assert.True(dialog.title2.activeSelf);
		Assert.True(PlayerData.Current.HaveSelectLanguage);

		string after = Run("tap listButton4", "frames 300", "screen");   // Français
		Assert.DoesNotContain("Dialog DialogLanguageSelectBehaviour", after);
		Assert.DoesNotContain("Dialog DialogOptionBehaviour", after);
		// The tutorial's welcome appears in French, and the choice is saved and survives a
		// relaunch.
		Assert.Contains("Detail: Text \"Bienvenue dans votre jardin !\"", after);
		Assert.Equal("fr", PlayerPrefs.GetString(GameConsts.LANG_CODE_KEY));
		Assert.Contains("Label: Text \"Arrêt de bus\"", Relaunch("frames 300", "screen"));
	}

	[Fact]
	public void OptionsLeadToLanguageCreditsAndDataTransferAndClose()
	{
		StartNewGame();
		// A new game names English in the options.
		Assert.Contains("txtLanguage: Text \"English\"", Run("call UI_SimulationDelegate OnTouchOptionButton", "frames 30", "screen"));
		// Credits replace the options dialog; btnAnyWhere closes them below.
		string credits = Run("tap btnCredit", "frames 30", "screen");
		Assert.Contains("Dialog CreditBehaviour", credits);
		Assert.Contains("Made with love for cats everywhere.", credits);
		Assert.DoesNotContain("Dialog DialogOptionBehaviour", credits);

		Run("tap btnAnyWhere", "frames 10", "call UI_SimulationDelegate OnTouchOptionButton", "frames 30");
		// With the options reopened, Transfer data opens its own dialog.
		string transfer = Run("tap btnTransferData", "frames 30", "screen");
		Assert.Contains("Dialog DialogTransferDataBehaviour", transfer);
		Assert.Contains("Transfer data", transfer);

		Run("tap btnClose", "frames 30", "call UI_SimulationDelegate OnTouchOptionButton", "frames 30");
		Assert.Contains("Dialog DialogLanguageSelectBehaviour", Run("tap btnLanguage", "frames 30", "screen"));
		// The language dialog's close is called directly rather than tapped.
		Run("call DialogLanguageSelectBehaviour OnTouchCloseButton", "frames 30");
		Assert.DoesNotContain("Dialog DialogLanguageSelectBehaviour", Run("screen"));

		Run("call UI_SimulationDelegate OnTouchOptionButton", "frames 30");
		// The options' close button removes the dialog.
		Assert.DoesNotContain("Dialog DialogOptionBehaviour", Run("tap btnClose", "frames 30", "screen"));
		// Past the tutorial the back key closes it too.
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		Run("call UI_SimulationDelegate OnTouchOptionButton", "frames 30");
		Assert.DoesNotContain("Dialog DialogOptionBehaviour", Run("key Escape", "frames 30", "screen"));
	}
}
