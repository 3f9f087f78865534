// Cloud transfer, social SDKs, free stuff, deep links, analytics, A/B tests, offers, update check and HTTP
// helpers, driven from the garden.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DeltaDNA;
using Facebook.Unity;
using GetSocialSdk.Core;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SocialTests : GameTest
{
	/// <summary>
	/// True only while a GameObject of that name exists and is active, since GameObject.Find skips
	/// inactive objects; the tests use it to see whether a panel is showing.
	/// </summary>
	static bool Active(string name) => GameObject.Find(name) != null;

	/// <summary>
	/// Names of the DeltaDNA events recorded so far, in the order they were recorded; later checks
	/// test both presence and order.
	/// </summary>
	static List<string> Events() => DDNA.RecordedEvents.Select(e => e.Name).ToList();

	/// <summary>
	/// Where an upload lands on disk: under the data folder, then firebase, the bucket, and a
	/// folder named by a transfer code or a device id, in a file data.dat. Tests check File.Exists
	/// on this path to see an upload happen and a download consume it.
	/// </summary>
	string Cloud(string dir, string bucket, string folder) => Path.Combine(dir, "firebase", bucket, folder, "data.dat");

	// The app is closed and started again on the data folder GAME_DATA_DIR names, as a new process would.
	void Restart() => base.Relaunch();

	// A game whose first garden tutorial is over, saved, started again (engagement answers set before its garden starts),
	// its daily reward closed.
	string PlayedGameRelaunched(params (string Point, string Json)[] answers)
	{
		StartNewGame();
		// The tutorial flag is saved before the restart, so the relaunched game reads a save whose
		// first garden tutorial is already over.
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		Run("call PlayerData Save");
		// Relaunch sets the engagement answers before any frame of the new start runs, so the
		// garden's first engagements already get them.
		string start = Relaunch(answers);
		// The day's reward comes first; what waits for a free screen shows once it is closed.
		return start + Run("tap btnClose", "frames 60");
	}

	// Started again into the garden of a finished tutorial, with these engagement answers.
	string Relaunch(params (string Point, string Json)[] answers)
	{
		// The answers are handed in only after the restart and before any frame runs; given
		// earlier, they would belong to the process being replaced.
		Restart();
		foreach (var a in answers) Run(Engage(a.Point, a.Json));
		// All console output of the start is gathered and returned, so callers can search it for
		// lines such as the engagement requests. Worked bound: 200 frames plus at most 6 × 100
		// gives 800 frames before the scene assert fails.
		string start = Run("frames 200");
		for (int i = 0; i < 6 && Scene != "State_Simulation"; i++) start += Run("frames 100");
		Assert.Equal("State_Simulation", Scene);
		return start;
	}

	// The campaign server's answer to later engagements at a decision point, as the console hands it in.
	static string Engage(string point, string json) => "call DDNA SetEngagementResponse " + point + " \"" + json + "\"";

	/// <summary>
	/// Opens the options menu and then the transfer dialog; the returned screen dump holds the
	/// generated code in CodeOutput.
	/// </summary>
	string OpenTransfer() => Run("call UI_SimulationDelegate OnTouchOptionButton", "frames 30", "tap btnTransferData", "frames 60", "screen");

	/// <summary>
	/// Closes the first panel, switches to the new-device panel, types the code into CodeInput1 and
	/// asks for the restore; the screen after 5 frames shows either the new save or the DownFailed
	/// panel.
	/// </summary>
	string EnterCode(string code) => Run("tap btnClose", "tap BtnNewDevice",
		"type CodeInput1 " + code, "tap BtnRestoreData", "frames 5", "screen");

	// The cats of every garden, by id and breed.
	static string Cats() => string.Join(",", PlayerData.Current.gardens.Where(g => g.catList != null).SelectMany(g => g.catList.Values).Select(c => c.id + ":" + c.skin));

	[Fact]
	public void TransferCodeMovesTheSaveToANewDeviceOnce()
	{
		StartNewGame();
		PlayerData.Current.coin = 4321;
		PlayerData.Current.gardenname = "Jardín Nº 1";
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		PlayerData.Current.CurrentMissionActive = new List<int> { 1, 2 };
		PlayerData.Current.waitingForClaimMission = new List<int> { 3 };
		string cats = Cats();
		// The code is read off the screen as exactly 12 lower-case hex characters; with no match
		// the group value is empty and the length check fails.
		string code = Regex.Match(OpenTransfer(), "CodeOutput: Text \"([0-9a-f]{12})\"").Groups[1].Value;
		Assert.Equal(12, code.Length);
		// Transfer-code uploads go into this bucket; device-id uploads in the tests below use a
		// different one.
		const string bucket = "your-project-id.appspot.com";
		Assert.True(File.Exists(Cloud(DataDir, bucket, code)));

		// The new device sees the same cloud; its own fresh save is uploaded as the dialog opens.
		string device = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		// The finally block restores GAME_DATA_DIR and deletes the temporary device folder even
		// when an assert fails, so later tests run on the usual data folder.
		try
		{
			// Copying the upload into the new device's own firebase folder makes the two data
			// folders share the cloud file, as two devices would.
			Directory.CreateDirectory(Path.Combine(device, "firebase", bucket, code));
			File.Copy(Cloud(DataDir, bucket, code), Cloud(device, bucket, code));
			// The callback sets GAME_DATA_DIR before the relaunched game starts, so the new
			// process reads and writes only the device folder.
			base.Relaunch(() => Environment.SetEnvironmentVariable("GAME_DATA_DIR", device));
			StartNewGame();
			// A fresh save has 500 coins, not 4321, so nothing of the old save has been loaded
			// yet.
			Assert.Equal(500, PlayerData.Current.coin);
			OpenTransfer();

			// A wrong code, or the right one in capitals, shows the dialog's own error and leaves the upload in place.
			foreach (string wrong in new[] { "zzzz", code.ToUpperInvariant() })
			{
				// A made-up code and the real code in capitals both fail, so the code lookup is
				// exact and case-sensitive.
				string failed = EnterCode(wrong);
				Assert.Contains("DownFailed: Text \"Download failed.\"", failed);
				Assert.True(Active("PanelDownFailed") && !Active("PanelNew"));
			}
			// Failed attempts leave the cloud file in place; only a successful restore removes it.
			Assert.True(File.Exists(Cloud(device, bucket, code)));

			// Errors are counted from here, so only errors logged by the restore itself fail the
			// check at the end.
			int errors = Engine.Errors.Count;
			EnterCode(code);
			// The cloud file is gone as soon as the right code is entered; this is why the same
			// code fails again at the end.
			Assert.False(File.Exists(Cloud(device, bucket, code)));
			Run("frames 600");
			Assert.Equal("State_Simulation", Scene);
			Assert.Equal(4321, PlayerData.Current.coin);
			Assert.Equal("Jardín Nº 1", PlayerData.Current.gardenname);
			// Cats are compared as an id:breed list in garden order, so a lost, added or re-bred
			// cat changes the string.
			Assert.Equal(cats, Cats());
			Assert.Equal(new[] { 1, 2 }, PlayerData.Current.CurrentMissionActive);
			Assert.Equal(new[] { 3 }, PlayerData.Current.waitingForClaimMission);
			Assert.Empty(Engine.Errors.Skip(errors));
			// The restore removes the TransferData preference key.
			Assert.False(PlayerPrefs.HasKey("TransferData"));
			// After the reload exactly one AppManager exists, so the restore did not leave a
			// second persistent manager behind.
			Assert.Single(Object.FindObjectsOfType<AppManager>());

			// The code worked once.
			OpenTransfer();
			Assert.Contains("Download failed.", EnterCode(code));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			try { Directory.Delete(device, true); } catch (IOException) { }
		}
	}

	[Fact]
	public void SaveUploadedUnderTheDeviceIdComesBackOnce()
	{
		// No new game is started; 60 frames of boot are enough for the AppManager and the current
		// save to exist.
		Run("frames 60");
		AppManager app = Live<AppManager>();
		// Device-id uploads are stored in a folder named by this device's id.
		string id = app.GetDeviceID(), file = Cloud(DataDir, "YOUR_FIREBASE_BUCKET", id);
		PlayerData.Current.coin = 777;
		PlayerData.Current.gardenname = "Café";
		Run("call AppManager SendDataToFBHost " + id);
		Assert.True(File.Exists(file));

		// The download has already finished when the call returns, since the loading flag is false
		// at once.
		Run("call AppManager GetDataFromFBHost");
		Assert.False(app.IsLoadingDataFromeFireBase);
		var downloaded = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(app.FireBaseData);
		Assert.Equal((777, "Café"), (downloaded.coin, downloaded.gardenname));
		// Downloading deletes the cloud file, so a second get finds nothing and leaves
		// FireBaseData as an empty string.
		Assert.False(File.Exists(file));
		Run("call AppManager GetDataFromFBHost");
		Assert.Equal("", app.FireBaseData);

		// Offline nothing is sent.
		Engine.Reachability = NetworkReachability.NotReachable;
		Run("call AppManager SendDataToFBHost " + id);
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void ICloudRestoreTakesTheBase64SaveAndIgnoresUnreadableData()
	{
		Run("frames 60");
		string icloud = Path.Combine(GameUtils.SavePath, "icloud.txt");
		// The iCloud file holds the save as base64 text of the binary form that ObjectToByteArray
		// produces.
		File.WriteAllText(icloud, Convert.ToBase64String(GameUtils.ObjectToByteArray(new PlayerData { coin = 2468 })));
		Run("call PlayerData RestoreFromICloud");
		Assert.Equal(2468, PlayerData.Current.coin);
		// A successful restore also sets HAS_USE_CAT_PAW to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_USE_CAT_PAW"));

		PlayerData current = PlayerData.Current;
		File.WriteAllText(icloud, "not a save");
		Run("call PlayerData RestoreFromICloud");
		// Text that is not base64 of a save leaves the very same PlayerData object in place, not
		// just equal values.
		Assert.Same(current, PlayerData.Current);
		// The fetch-success handler given an empty JSON object logs nothing containing "error".
		Assert.DoesNotContain("error", Run("call AppManager OnFetchICloudDataSucces {}"));
	}

	[Fact]
	public void SocialSdksStartAndTheirViewsOpenAndBadWordsAreStarred()
	{
		StartNewGame();
		Assert.Contains("GetSocial: activities view shown: Fancy Cats", Run("call UI_SimulationDelegate OnTouchGetSocialButton"));
		Assert.Contains("fc_albumTap", Events());
		Assert.Contains("GetSocial: smart invites view shown", Run("call UI_SimulationDelegate OnTouchInviteFriendButton"));
		// The notification centre opens only for a Facebook user.
		Assert.DoesNotContain("notifications view", Run("call UI_SimulationDelegate OnTouchGetSocialMailButton"));
		// FB.TestLogIn signs a Facebook user in straight from test code; the mail button needs one
		// before it opens the notifications view.
		FB.TestLogIn("42");
		Assert.Contains("GetSocial: notifications view shown", Run("call UI_SimulationDelegate OnTouchGetSocialMailButton"));

		// Whole words are matched regardless of case, and each becomes three asterisks whatever
		// its length: "stupid" and "IDIOTS" turn into ***, while "stupidity" stays because only
		// the whole word is matched.
		Assert.Equal("You are *** and ***, not stupidity", Live<SocialController>().FilterBadWord("You are stupid and IDIOTS, not stupidity"));
	}

	[Fact]
	public void FacebookLoginAnswersNotLoggedInSoTheMailboxShowsTheLoginError()
	{
		StartNewGame();
		Run("call UI_SimulationDelegate OnTouchMailBoxButton", "frames 30");
		Assert.Contains("Text \"" + GameText.Instance.TEXT_FACEBOOK_LOGIN_REQUIRE + "\"", Run("screen"));
		// Yes on the login prompt starts a Facebook login, which answers cancelled, so the login
		// error dialog follows and no FBName is stored.
		string login = Run("tap btnYes", "frames 30");
		Assert.Contains("FB: log-in cancelled", login);
		Assert.Contains("fc_facebookSignUp", Events());
		Assert.Contains("Text \"" + GameText.Instance.TEXT_LOGIN_ERROR_TITLE + "\"", Run("screen"));
		Assert.Equal("", PlayerPrefs.GetString("FBName", ""));
		Assert.False(Live<SocialController>().isUserLoggedInFacebook() || Live<SocialController>().isUserLoggedInGetSocial());

		// A Facebook user still cannot link GetSocial here, and Twitter never signs in. Only a test signs one in, no console line.
		Assert.Contains("call: no public method FB.TestLogIn", Run("call FB TestLogIn 42"));
		FB.TestLogIn("42");
		int failed = 0;
		// Each login takes a success and a failure callback; both failures must have run before
		// the count is checked, and any success fails the test.
		Live<SocialController>().loginWithGetSocial(() => Assert.Fail("linked"), () => failed++);
		Live<SocialController>().loginWithTwitter(() => Assert.Fail("twitter"), () => failed++);
		Assert.Equal(2, failed);
	}

	[Fact]
	public void MailboxWithoutRequestsShowsTheEmptyState()
	{
		StartNewGame();
		FB.TestLogIn("42");
		Run("call UI_SimulationDelegate OnTouchMailBoxButton", "frames 30");
		// With a Facebook user the mailbox opens without the login prompt.
		Assert.Null(Live<DialogYesNo>());
		string screen = Run("call UI_SimulationDelegate OnTouchGetFBRequestButton", "frames 30", "screen");
		Assert.Contains("Dialog DialogFBRequestsBehaviour", screen);
		Assert.Contains("NoRequestText: Text \"" + GameText.Instance.TEXT_NO_FB_REQUEST + "\"", screen);
		Assert.Null(Live<FBRequest>());
		Assert.Equal(0, ClassSingleton<FBSocialProvider>.Instance.MessageCount);
		Run("tap btnClose", "frames 30");
		Assert.Null(Live<DialogFBRequestsBehaviour>());
	}

	[Fact]
	public void AskingFriendsForFishNeedsAFacebookUser()
	{
		StartNewGame();
		Run("call UI_SimulationDelegate OnTouchShowDialogMoreFood", "frames 30", "tap btnAskFriends", "frames 30");
		Assert.Contains("Text \"" + GameText.Instance.TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_MAILBOX + "\"", Run("screen"));
		// Without a Facebook user, Yes shows an alert and the food dialog is closed.
		Run("tap btnYes", "frames 30");
		Assert.NotNull(Live<DialogAlert>());
		Assert.Null(Live<DialogMoreFoodBehaviour>());

		// A Facebook user gets the dialog; the stand-in lists no friends and cancels the invite, so it stays open until closed.
		FB.TestLogIn("42");
		// The alert is closed first, then the food dialog is reopened, now with a Facebook user.
		Run("tap btnClose", "call UI_SimulationDelegate OnTouchShowDialogMoreFood", "frames 30", "tap btnAskFriends", "frames 30");
		Assert.Contains("Title: Text \"" + GameText.Instance.TEXT_BUTTON_ASK_FRIENDS + "\"", Run("screen"));
		Assert.Null(Live<FBFriend>());
		Run("tap btnSend", "tap btnInvite", "frames 30");
		Assert.NotNull(Live<DialogAskFriendsBehaviour>());
		Run("tap btnClose", "frames 30");
		Assert.Null(Live<DialogAskFriendsBehaviour>());
	}

	[Fact]
	public void PostingToFacebookAsksForThePublishPermissionUnlessTheUserHoldsIt()
	{
		Run("frames 60");
		FBSocialProvider fb = ClassSingleton<FBSocialProvider>.Instance;
		TextWriter console = Console.Out;
		var log = new StringWriter();
		// Console output is redirected into a StringWriter so the Facebook log lines can be
		// counted, and restored right after the two posts.
		Console.SetOut(log);
		FB.TestLogIn("42");
		fb.UpdateStatus("status", () => { }, () => { });
		FB.TestLogIn("42", "publish_actions");
		fb.UpdateStory("m", "n", "c", "d", "http://www.game-site.example/", "http://www.game-site.example/cat.png", () => { }, () => { }, () => { });
		Console.SetOut(console);
		// Exactly one cancelled login is logged: the status post without publish_actions asks for
		// that permission, and the story post with the permission held does not ask again.
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("FB: log-in cancelled"));
	}

	/// <summary>
	/// Runs a GetSocial action string (kind, currency, price, then its item), confirms with Yes and
	/// returns the screen that follows.
	/// </summary>
	string Buy(string action) => Run("call SocialController HandleAction " + action, "frames 10", "tap btnYes", "frames 30", "screen");

	[Fact]
	public void GetSocialActionsBuyClothCatToyAndBoxWithCoinsOrDiamonds()
	{
		StartNewGame();
		PlayerData p = PlayerData.Current;
		// Worked: 500 coins minus the price of 100 leaves 400.
		Assert.Contains("Text \"" + GameText.Instance.BUY_SUCCESS_TITLE + "\"", Buy("CLOTH_COIN_100_Head_Worker"));
		Assert.Equal(400, p.coin);
		Assert.Equal(2, p.cloths["Head"]["Worker"]);
		Run("tap btnClose", "frames 30");
		// Worked: 20 diamonds minus 5 leaves 15, and a Bengal cat joins the cats.
		Buy("CAT_DIAMOND_5_Bengal");
		Assert.Equal(15, p.diamond);
		Assert.Contains(p.cats, c => c.skin == MeowSkin.Bengal);
		Run("tap btnClose", "frames 30");
		// Worked: 400 − 50 = 350 coins, and one chili effect is added.
		Buy("TOY_COIN_50_chili");
		Assert.Equal(350, p.coin);
		Assert.Equal(1, p.effects["chili"]);
		Run("tap btnClose", "frames 30");
		// Worked: 15 − 10 = 5 diamonds; the box is queued as reward 8 in rewardAcquired.
		Buy("BOX_DIAMOND_10_RARE");
		Assert.Equal(5, p.diamond);
		Assert.Equal(new List<int> { 8 }, p.rewardAcquired);
		// The spend events come one per purchase, matching each purchase's currency and in
		// purchase order.
		Assert.Equal(new[] { "fc_coinUse", "fc_diamondUsed", "fc_coinUse", "fc_diamondUsed" }, Events().Where(e => e.EndsWith("Use") || e.EndsWith("Used")));
		Run("tap btnClose", "frames 60");
		// Closing the purchase dialog opens the unboxing of the bought box.
		Assert.NotNull(Live<UnboxReward>());
	}

	[Fact]
	public void GetSocialBuysNothingWhenShortRefusedOrMalformed()
	{
		StartNewGame();
		PlayerData p = PlayerData.Current;
		int cats = p.cats.Count;
		// 21 diamonds is one more than the 20 a new game holds.
		Assert.Contains("Text \"" + GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE + "\"", Buy("CAT_DIAMOND_21_Bengal"));
		Run("tap btnClose", "frames 30");
		// 501 coins is one more than the 500 a new game holds.
		Assert.Contains("Text \"" + GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE + "\"", Buy("TOY_COIN_501_chili"));
		Run("tap btnClose", "frames 30", "call SocialController HandleAction CAT_COIN_5_Bengal", "frames 10", "tap btnNo", "frames 30");
		// A negative price, a price that is not a number, a cloth with no item and a bare kind all
		// open no dialog and spend nothing.
		foreach (string bad in new[] { "CAT_COIN_-5_Bengal", "CAT_COIN_x_Bengal", "CLOTH_COIN_5_Head", "TOY" })
			Run("call SocialController HandleAction " + bad, "frames 10");
		Assert.Null(Live<DialogYesNo>());
		Assert.Equal((500, 20, cats), (p.coin, p.diamond, p.cats.Count));
		Assert.False(p.effects.ContainsKey("chili"));
	}

	/// <summary>
	/// Opens the free-stuff dialog from its prefab path and returns the screen dump, whose button
	/// lines show which rewards are still offered.
	/// </summary>
	string OpenFreeStuff() => Run("call AppManager ShowDialog prefabs/simulation/DialogFreeStuff", "frames 10", "screen");

	[Fact]
	public void FreeStuffLikeAndTweetPayOnceAndRatingGivesTheCat()
	{
		StartNewGame();
		OpenFreeStuff();
		// Liking opens the fan page; closing afterwards pays 500 coins, so 500 becomes 1000.
		Assert.Contains("OpenURL " + ShareApp.FACEBOOK_FANPAGE_URL, Run("tap btnFB", "frames 90"));
		Run("tap btnClose", "frames 60");
		Assert.Equal(1000, PlayerData.Current.coin);
		string again = OpenFreeStuff();
		// The like button is gone once used, while the tweet button stays.
		Assert.DoesNotContain("btnFB: Button", again);
		Assert.Contains("btnTW: Button", again);
		Assert.Contains("[ShareApp] share to TWITTER", Run("tap btnTW", "frames 90"));
		Run("tap btnOk", "frames 60");
		// Worked: 1000 + 500 = 1500 coins after the tweet.
		Assert.Equal(1500, PlayerData.Current.coin);

		OpenFreeStuff();
		Assert.Contains("OpenURL market://details?id=com.example.pawsgame", Run("tap btnRate", "frames 90"));
		Assert.Contains(PlayerData.Current.cats, c => c.skin == MeowSkin.Balinese);
		// The regex takes the first quoted word value in each fc_freeStuff event, giving one event
		// per reward in the order taken.
		Assert.Equal(new[] { "FACEBOOK", "TWITTER", "RATING" }, DDNA.RecordedEvents.Where(e => e.Name == "fc_freeStuff").Select(e => Regex.Match(e.Json, ":\"(\\w+)\"").Groups[1].Value));
		Run("tap btnClose", "frames 30");
		string used = OpenFreeStuff();
		Assert.DoesNotContain("btnTW: Button", used);
		Assert.DoesNotContain("btnRate: Button", used);
	}

	[Fact]
	public void FreeStuffWithoutTheAppOnlyAlertsAndTheOutsideRewardCallCountsOnce()
	{
		StartNewGame();
		// With the Facebook app missing from InstalledApps, liking only shows an install alert.
		ShareApp.InstalledApps.Remove(ShareApp.ShareAppProvider.FACEBOOK);
		OpenFreeStuff();
		Run("tap btnFB", "frames 90");
		Assert.Contains("Text \"" + GameText.Instance.TEXT_ALERT_FACEBOOK_APP_INSTALL + "\"", Run("screen"));
		Run("tap btnClose", "frames 60");
		Assert.Equal(500, PlayerData.Current.coin);
		Assert.Contains("btnFB: Button", OpenFreeStuff());

		// Called twice, yet the Facebook record is 1, and the Twitter record stays 0.
		Run("call AppManager ShowRewardAlert FB", "call AppManager ShowRewardAlert FB");
		Assert.Equal(1, PlayerPrefs.GetInt("record_free_stuff_fbABC"));
		Assert.Equal(0, PlayerPrefs.GetInt("record_free_stuff_twABC"));
	}

	[Fact]
	public void DeepLinkWithAnIdGivesOneFreeCatPerId()
	{
		// The link opened the app: the cat waits for the garden.
		Run("call Branch TestLink +clicked_branch_link=true&~id=link7&cat=Bengal");
		StartNewGame();
		Assert.Contains("txtCatName: Text \"Bengal\"", Run("screen"));
		Run("tap btnClaim", "frames 30");
		Assert.Null(Live<DialogFreeCatBehaviour>());
		Assert.Single(PlayerData.Current.cats, c => c.skin == MeowSkin.Bengal);

		// Repeating the same id gives nothing, and a link with clicked_branch_link=false is
		// ignored.
		Run("call Branch TestLink +clicked_branch_link=true&~id=link7&cat=Bengal");
		Run("call Branch TestLink +clicked_branch_link=false&~id=link9");
		Run("frames 10");
		Assert.Null(Live<DialogFreeCatBehaviour>());
		// "True" in capitals counts as clicked; a link without a cat parameter offers a Munchkin.
		Run("call Branch TestLink +clicked_branch_link=True&~id=link8");
		Run("frames 10");
		Assert.Contains("txtCatName: Text \"Munchkin\"", Run("screen"));
		// Only ids that gave a cat are stored, in order; link9 is not among them.
		Assert.Equal(new List<string> { "link7", "link8" }, PlayerData.Current.listRewardIdFromDeepLink);
	}

	[Fact]
	public void AnalyticsEventsAreRecordedUnlessTrackingIsOff()
	{
		StartNewGame();
		Assert.Contains("fc_packageName", Events());
		Assert.Contains("fc_tutorial", Events());
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		// After two pauses with true the counter reads 2, and the last fc_sessionAccount event
		// carries that count.
		Run("call AppManager OnApplicationPause true", "call AppManager OnApplicationPause true");
		Assert.Equal(2, PlayerData.Current.sessionCounter);
		Assert.Contains("\"sessionAccountSessionCount\":2", DDNA.RecordedEvents.Last(e => e.Name == "fc_sessionAccount").Json);
		Run("call UI_SimulationDelegate OnTouchMailBoxButton", "frames 10", "tap btnNo", "frames 30");
		Assert.Contains("fc_tapMail", Events());

		DDNA.RecordedEvents.Clear();
		// set_AllowTrack is the property setter called by name; from then on no events are
		// recorded.
		Run("call GameSetting set_AllowTrack false", "call UI_SimulationDelegate OnTouchMailBoxButton", "frames 10", "tap btnNo", "frames 30",
			"call AppManager OnApplicationPause true");
		Assert.Empty(Events());
		// With tracking off the pause adds no session either, so the counter stays at 2.
		Assert.Equal(2, PlayerData.Current.sessionCounter);
	}

	[Fact]
	public void ABTestsTakeTheABranchUnlessTheEngagementAnswersB()
	{
		PlayedGameRelaunched();
		// With no engagement answers, the A branch holds: gift odds of 15 and a stored
		// Level2UserUnbox of 0.
		Assert.Equal(15, GameModel.Instance.giftRewardPercents[7][0]);
		Assert.Equal(0, PlayerPrefs.GetInt("Level2UserUnbox", -1));

		// The unbox request reports ORIGINAL; with both decision points answering B, the odds
		// become 10 and Level2UserUnbox is stored as 1.
		Assert.Contains("DDNA engagement UnboxDecisionPoint {\"ab_unbox\":\"ORIGINAL\"}", Relaunch(("UnboxDecisionPoint", "{'parameters':{'ab_unbox':' B_OPTION '}}"),
			("Level2UserUnboxDecisionPoint", "{'parameters':{'ab_unbox':'B_OPTION'}}")));
		Assert.Equal(10, GameModel.Instance.giftRewardPercents[7][0]);
		Assert.Equal(1, PlayerPrefs.GetInt("Level2UserUnbox"));

		// Another option keeps the stored Level2 answer; the unbox odds are back to A at each start.
		Relaunch(("Level2UserUnboxDecisionPoint", "{'parameters':{'ab_unbox':'C_OPTION'}}"));
		// Odds return to 15 on this start, while the stored Level2 answer of 1 is kept.
		Assert.Equal(15, GameModel.Instance.giftRewardPercents[7][0]);
		Assert.Equal(1, PlayerPrefs.GetInt("Level2UserUnbox"));
	}

	[Fact]
	public void NoOfferWithoutAnEngagementAndACachedLocalOfferCountsDown()
	{
		// The start asks for an offer, sending the 500 coins held; with no answer, neither a
		// dialog nor the offer button appears.
		Assert.Contains("DDNA engagement OfferDecisionPoint {\"coinLeft\":500", PlayedGameRelaunched());
		Assert.Null(Live<DialogDDNAOffer>());
		Assert.False(Active("OfferButtonBehaviour"));

		var offer = new DDNAOffer { DecisionPoint = "OfferLevelUpDecisionPoint", OfferString = "Starter|5|01/01/2030|2|COIN:100", EndDate = DateTime.UtcNow.AddHours(2) };
		// The offer is stored in TimeOffer as base64 of its binary form, which the next start
		// reads back as the cached offer.
		PlayerPrefs.SetString("TimeOffer", Convert.ToBase64String(GameUtils.ObjectToByteArray(offer)));
		PlayerPrefs.Save();
		Relaunch();
		// The end is two hours ahead, less the seconds the restart took, so the countdown reads
		// between 01:50:00 and 01:59:59.
		Assert.Matches("Time: TextMesh \"01:5\\d:\\d\\d\"", Run("screen"));
		string dialog = Run("tap OfferButtonBehaviour", "frames 30", "screen");
		Assert.Contains("txtName: Text \"Starter\"", dialog);
		Assert.Matches("txtTime: Text \"01:5\\d:\\d\\d\"", dialog);
		Run("tap btnClose", "frames 30");

		// At its end the local offer is stored as used and the button goes.
		GameConsts.TimeOffer.EndDate = DateTime.UtcNow.AddSeconds(-1);
		Run("frames 40");
		Assert.False(Active("OfferButtonBehaviour"));
		// The expired offer's string is recorded in UsedLocalOffer.
		Assert.Contains("Starter|5|01/01/2030|2|COIN:100", PlayerPrefs.GetString("UsedLocalOffer"));
	}

	// A one-time offer the campaign server answers, its picture loaded from the server
	[Fact]
	public void AnOfferTheCampaignServerAnswersOpensAndItsBuyTakesItsDiamonds()
	{
		// The local server lets the offer picture load over HTTP; the requests it sees are not
		// checked here.
		var http = Serve(new List<string>(), out int port);
		try
		{
			PlayedGameRelaunched(("OfferDecisionPoint", "{'image':{'url':'http://127.0.0.1:" + port + "/offer.png'},'parameters':{'offerString':'Starter|5|01/01/2030|0|COIN:100'}}"));
			Run("frames 60");
			Assert.Contains("txtName: Text \"Starter\"", Run("screen"));
			int diamond = P.diamond, coin = P.coin;
			Run("tap btnBuy", "frames 30");
			// Buying takes the 5 diamonds and gives the 100 coins named in the offer string.
			Assert.Equal((diamond - 5, coin + 100), (P.diamond, P.coin));
			Assert.Contains("Starter|5|01/01/2030|0|COIN:100", PlayerPrefs.GetString("UsedLocalOffer"));

			// An offer running two days from today opens as the mission board closes.
			Run(Engage("OfferMissionDecisionPoint", "{'image':{'url':'http://127.0.0.1:" + port + "/offer.png'},'parameters':{'offerString':'Weekend|3|" + DateTime.Now.ToString("dd'/'MM'/'yyyy") + "|48|COIN:50'}}"));
			// Cancelling the mission board is what brings the second offer up.
			Assert.Contains("txtName: Text \"Weekend\"", Run("tap btnMission", "frames 30", "tap btnCancel", "frames 60", "screen"));
		}
		finally { http.Close(); }
	}

	[Fact]
	public void AnnouncementOpensItsLinkAndAForcedUpdateCannotBeClosed()
	{
		PlayedGameRelaunched(("checkForNewAnnouncementOnGameLaunch", "{'heading':'News','message':'New cats','parameters':{'announcementType':'URL','url':'http://www.game-site.example/news'}}"));
		Assert.Contains("txtTitle: Text \"News\"", Run("screen"));
		// A URL announcement can be closed.
		Assert.True(Live<DialogForceUpdate>().btnClose.gameObject.activeSelf);
		// The launch announcement sets OnLaunch to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("OnLaunch"));
		Assert.Contains("OpenURL http://www.game-site.example/news", Run("tap btnUpdate", "frames 30"));
		Assert.Null(Live<DialogForceUpdate>());

		// A notice without a link opens too; its button goes to the store.
		Run(Engage("checkForNewAnnouncementOnGameResume", "{'heading':'Hello','message':'New hats','parameters':{'announcementType':'URL'}}"));
		// The resume check is called directly to ask the resume decision point.
		Assert.Contains("txtTitle: Text \"Hello\"", Run("call AnalyticManager CheckUpdateOnResume", "frames 30", "screen"));
		Assert.Contains("OpenURL market://details?id=", Run("tap btnUpdate", "frames 30"));

		Run(Engage("checkForNewAnnouncementOnGameResume", "{'heading':'Update','message':'Please update','parameters':{'announcementType':'FORCE_UPDATE','url':''}}"));
		Run("call AnalyticManager CheckUpdateOnResume", "frames 30");
		Assert.Contains("txtTitle: Text \"Update\"", Run("screen"));
		Assert.False(Live<DialogForceUpdate>().btnClose.gameObject.activeSelf);
		// A forced update stays open after its button, the Escape key and a tap on the hidden
		// close button.
		Assert.Contains("OpenURL market://details?id=", Run("tap btnUpdate", "key Escape", "tap btnClose", "frames 30"));
		Assert.NotNull(Live<DialogForceUpdate>());
	}

	[Fact]
	public void SwitchGameNoticeUploadsTheSaveThenOpensTheNewGame()
	{
		PlayedGameRelaunched(("showSwitchingGameOnLaunch", "{'heading':'Moving','message':'Our new game','parameters':{'url':'http://www.game-site.example/new'}}"));
		Assert.Contains("txtMessage: Text \"Our new game\"", Run("screen"));
		Engine.Reachability = NetworkReachability.NotReachable;
		// Offline, the upload fails with a status line and the dialog stays open.
		Assert.Contains("txtStatus: Text \"" + GameText.Instance.TEXT_TRANSFER_UP_FAILED + "\"", Run("tap btnUpload", "frames 5", "screen"));

		Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Contains("OpenURL http://www.game-site.example/new", Run("tap btnUpload", "frames 30"));
		Assert.Null(Live<DialogUploadData>());
		// Online, the save is uploaded under the device id before the new game's URL opens.
		Assert.True(File.Exists(Cloud(DataDir, "YOUR_FIREBASE_BUCKET", Live<AppManager>().GetDeviceID())));

		// A cached answer is not a notice.
		Run(Engage("showSwitchingGameOnResume", "{'isCachedResponse':true,'parameters':{'url':'http://www.game-site.example/new'}}"));
		// EngageTransferData is asked directly; the cached answer opens no dialog.
		Run("call AnalyticManager EngageTransferData showSwitchingGameOnResume", "frames 30");
		Assert.Null(Live<DialogUploadData>());
	}

	void Wait(Func<bool> done)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		// Replies come in on other threads in real time, not per frame, so this polls with 5 ms
		// sleeps and one frame at a time for up to 10 seconds; the last assert fails the test on a
		// timeout.
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10)) { Thread.Sleep(5); Run("frames 1"); }
		Assert.True(done());
	}

	[Fact]
	public void RestHelperGetsAndPostsThroughTheMappedAddress()
	{
		var seen = new List<string>();
		var http = Serve(seen, out int port);
		// GAME_HOSTS maps the host and port used in the URLs below onto the local server.
		Environment.SetEnvironmentVariable("GAME_HOSTS", "203.0.113.10:7777=127.0.0.1:" + port);
		try
		{
			Run("frames 10");
			RestAPIHelper rest = Singleton<RestAPIHelper>.Instance;
			int replies = 0;
			rest.GET("http://203.0.113.10:7777/fc?id=android&lang=en", () => replies++);
			Wait(() => replies == 1);
			// The server echoes method, path, a space and the body; an empty GET body leaves the
			// trailing space.
			Assert.Equal("GET /fc?id=android&lang=en ", rest.Results);
			rest.POST("http://203.0.113.10:7777/save", new Dictionary<string, string> { { "name", "Mochi Cat" }, { "coin", "5" } }, () => replies++);
			Wait(() => replies == 2);
			// Form fields are URL-encoded in order, so the space in the name becomes %20.
			Assert.Equal("POST /save name=Mochi%20Cat&coin=5", rest.Results);

			// A failed request never calls back and leaves the last reply in Results.
			WWW failed = rest.GET("http://203.0.113.10:7778/fc", () => replies++);
			Wait(() => !failed.keepWaiting);
			// Two more frames give a late callback time to run before the reply count is checked.
			Run("frames 2");
			Assert.Equal(2, replies);
			Assert.StartsWith("POST", rest.Results);

			// The new component requests the ios/ja JSON by itself once it starts.
			new GameObject("json").AddComponent<GetJsonDataFromUrl>();
			Wait(() => { lock (seen) return seen.Contains("GET /fc?id=ios&lang=ja"); });
			// Three requests reached the server: the GET, the POST and the JSON fetch; the failed
			// request never did.
			lock (seen) Assert.Equal(3, seen.Count);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_HOSTS", null);
			http.Close();
		}
	}

	// A web server on this machine answering each request with its method, path and body; what it saw goes to seen.
	static HttpListener Serve(List<string> seen, out int port)
	{
		// Binding to port 0 lets the OS pick a free port, which is read off and released for the
		// HttpListener.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		// A background thread does not keep the process alive after the tests finish.
		new Thread(() =>
		{
			try
			{
				// Close on the listener makes GetContext throw, which ends this loop through the
				// empty catch.
				while (true)
				{
					HttpListenerContext c = http.GetContext();
					// The whole body is read before replying; line is the method and the raw URL
					// with its query.
					string body = new StreamReader(c.Request.InputStream).ReadToEnd(), line = c.Request.HttpMethod + " " + c.Request.RawUrl;
					// The lock is needed because the test thread reads seen while this thread adds
					// to it.
					lock (seen) seen.Add(line);
					byte[] reply = Encoding.UTF8.GetBytes(line + " " + body);
					c.Response.OutputStream.Write(reply, 0, reply.Length);
					c.Response.Close();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		// The caller owns the listener and must close it, which also stops the thread.
		return http;
	}
}
