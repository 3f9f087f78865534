// The start chain: splash, new game or restore, loading, the save file and its backups, texts,
// the back key, the generic dialogs, screenshots and the pause bookkeeping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game with Run and Relaunch command strings, such as frames, tap, key, call
/// and screen, and checks the result. It reads the returned text for log lines and screen dumps,
/// and also checks the current Scene, the live objects, PlayerPrefs and the files under DataDir.
/// </summary>
public class StartTests : GameTest
{
	/// <summary>
	/// The main save file. After a save its bytes equal BackupFile's, and the recovery tests below
	/// corrupt one or both of them to force each fallback.
	/// </summary>
	string SaveFile => Path.Combine(DataDir, "readme.txt");
	string BackupFile => Path.Combine(DataDir, "bak.dat");

	/// <summary>
	/// GameObject.Find only returns active objects, so a hidden panel counts as not shown.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;

	// A new game whose first garden tutorial is over, with some progress, saved.
	void PlayedGame(int coin = 1234, int level = 3)
	{
		// Setting the tutorial flag matters: the tests below show that a save made with it false
		// loads back as a fresh PlayerData.
		StartNewGame();
		PlayerData p = PlayerData.Current;
		p.HaveShowFirstTimesSimulationTutorial = true;
		p.coin = coin;
		p.level = level;
		p.exp = 5;
		p.gardenname = "Paws";
		// The explicit save writes the file, its backup and the SecondBackup JSON in PlayerPrefs,
		// which the relaunch tests then read back.
		Run("call PlayerData Save");
	}

	// The cats in the gardens: id, skin, level and garden of each.
	static string Cats() => string.Join(";", PlayerData.Current.gardens.Where(g => g.catList != null).SelectMany(g => g.catList.Values)
		.Select(c => c.id + "," + c.skin + "," + c.level + "," + c.gardenIndex));

	/// <summary>
	/// On a launch with no save, the splash waits at the login panel until newGame is tapped.
	/// </summary>
	[Fact]
	public void FirstLaunchShowsTheLoginPanelAndNewGameLoadsTheGardenAndWritesTheSave()
	{
		// Three hundred frames let the splash settle. The screen dump is plain text, searched here
		// for the button names.
		string screen = Run("frames 300", "screen");
		Assert.Equal("State_Splash", Scene);
		Assert.True(Shown("hudLogin") && Shown("panelHudLogin"));
		Assert.Contains("newGame", screen);
		Assert.Contains("loginGoogleAccount", screen);
		// No save exists yet. This precondition is what keeps the splash at the panel.
		Assert.False(File.Exists(SaveFile));

		Run("tap newGame");
		// The panel goes away on the tap itself. The 900 frames that follow cover the whole load
		// into the garden.
		Assert.False(Shown("panelHudLogin") || Shown("newGame"));
		Run("frames 900");
		Assert.Equal("State_Simulation", Scene);
		Assert.NotNull(Engine.Find<SimulationInstanceBehaviour>());
		Assert.True(File.Exists(SaveFile) && File.Exists(BackupFile));
		// Starting a new game sets both PlayerPrefs flags to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeToLogin"));
		Assert.Equal(1, PlayerPrefs.GetInt("OLDVERSION"));
	}

	/// <summary>
	/// Once a played game is saved, the splash goes on to the garden without waiting for a tap.
	/// </summary>
	[Fact]
	public void SecondLaunchSkipsTheLoginPanelAndBringsBackTheSavedValues()
	{
		PlayedGame();
		Relaunch("frames 2");
		Assert.Equal("State_Splash", Scene);
		// Two frames into the relaunch the splash is still up, and the newGame button's child Text
		// reads New game.
		Assert.Equal("New game", Engine.Live.First(g => g.name == "newGame").GetComponentInChildren<UnityEngine.UI.Text>().text);
		string screen = Run("frames 300", "screen");                     // loads on with no tap
		Assert.Equal("State_Simulation", Scene);
		Assert.Equal(1234, PlayerData.Current.coin);
		Assert.Equal(3, PlayerData.Current.level);
		Assert.Equal("Paws", PlayerData.Current.gardenname);
		// The dump lists the garden name as a Text element, which shows the loaded value reached
		// the screen.
		Assert.Contains("Text \"Paws\"", screen);
	}

	/// <summary>
	/// Covers two launches that pass the panel without a tap: a missing OLDVERSION flag, and a save
	/// whose tutorial flag is false.
	/// </summary>
	[Fact]
	public void LoginPanelRules()
	{
		// A player from an older version (no OLDVERSION flag) with some exp does not wait at the panel either.
		PlayedGame();
		PlayerPrefs.DeleteKey("OLDVERSION");
		Relaunch("frames 300");
		Assert.Equal("State_Simulation", Scene);                          // loaded on with no tap

		// A save made before the first garden tutorial ended starts over, but the splash does not wait at the panel.
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = false;
		PlayerData.Current.coin = 999;
		Run("call PlayerData Save");
		Relaunch("frames 2");
		// The reset is checked against a freshly built PlayerData, so the test holds whatever the
		// default coin is.
		Assert.Equal(new PlayerData().coin, PlayerData.Current.coin);
		Run("frames 300");
		Assert.Equal("State_Simulation", Scene);
	}

	/// <summary>
	/// With no signed-in account, restore logs a platform dialog and leaves the splash usable.
	/// </summary>
	[Fact]
	public void RestoreWithGoogleFailsAsNotSignedInAndNewGameStillWorks()
	{
		string output = Run("frames 300", "tap loginGoogleAccount", "frames 5");
		Assert.Contains("[PlatformDialog] Can not sync", output);
		Assert.True(Shown("hudLogin"));
		// IsFailed stays false, so a second tap fails the same way rather than being blocked, as
		// the repeat below confirms.
		Assert.False(AndroidSync.AndroidService.IsFailed);
		Assert.Equal("State_Splash", Scene);

		Assert.Contains("Can not sync", Run("tap loginGoogleAccount", "frames 5"));
		Run("tap newGame", "frames 900");
		Assert.Equal("State_Simulation", Scene);
	}

	/// <summary>
	/// While the first tutorial flag is false, Escape does nothing. Afterwards it closes the open
	/// dialog, steps back a screen, or asks whether to quit.
	/// </summary>
	[Fact]
	public void BackKeyIsIgnoredBeforeTheTutorialThenReachesTheOpenDialog()
	{
		StartNewGame();
		// The alert is still there after Escape and 30 frames, because the tutorial flag is still
		// false.
		Run("call AppManager ShowAlert Title Text", "frames 2", "key Escape", "frames 30");
		Assert.NotNull(Engine.Find<DialogAlert>());

		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		Run("key Escape", "frames 30");
		Assert.Null(Engine.Find<DialogAlert>());
		// Closing the alert also clears the static active-dialog slot, so a later Escape goes on
		// to screen navigation.
		Assert.Null(AppManager.mCurrentActiveDialog);

		// With no dialog open the back key goes back a screen (the tutorial moved on to the next one), then from the first
		// screen asks whether to quit; back again closes the question.
		Assert.Equal(1, SimulationInstanceBehaviour.currentScreenIndex);
		Run("frames 90", "key Escape", "frames 30");
		Assert.Equal(0, SimulationInstanceBehaviour.currentScreenIndex);
		string screen = Run("key Escape", "frames 10", "screen");
		Assert.Contains("Dialog DialogYesNo", screen);
		Assert.Contains(Texts("en")["TEXT_DIALOG_QUIT_TITLE"], screen);
		// With the quit question open, Escape closes it rather than quitting.
		Run("key Escape", "frames 30");
		Assert.Null(Engine.Find<DialogYesNo>());
		// The question is opened again, and this time Yes is tapped.
		string yes = Run("key Escape", "frames 10", "tap btnYes", "frames 15");
		Assert.Contains("moveTaskToBack", yes);
		Assert.Contains("[LocalNotification] hungry in", yes);   // the app went to the background: paused, the game saved
	}

	/// <summary>
	/// The start texts and every GameText property must resolve from the en language data.
	/// </summary>
	[Fact]
	public void StartTextsComeFromTheEnglishLanguageData()
	{
		var en = Texts("en");
		string screen = Run("frames 300", "screen");
		Assert.Equal("en", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Contains("\"" + en["TEXT_NEW_GAME"] + "\"", screen);
		Assert.Contains("\"" + en["TEXT_RESTORE_GAME"] + "\"", screen);

		// Every text the game asks GameText for is in the language data.
		var missing = typeof(GameText).GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
			.Where(p => string.IsNullOrEmpty((string)p.GetValue(Singleton<GameText>.Instance))).Select(p => p.Name).ToList();
		// Only string properties without index parameters are read, because GetValue with no index
		// arguments throws on an indexer. Any property whose value is null or empty is named in
		// missing.
		Assert.Empty(missing);

		screen = Run("tap newGame", "frames 900", "screen");
		Assert.Contains("\"" + en["TEXT_PREFAB_TUTORIAL_TAP_TO_CONTINUE"] + "\"", screen);
	}

	/// <summary>
	/// One save produces three copies: the file, a byte-identical backup and a JSON string.
	/// </summary>
	[Fact]
	public void SaveWritesTheFileItsBackupAndAJsonCopy()
	{
		PlayedGame(coin: 4321);
		Assert.Equal(File.ReadAllBytes(SaveFile), File.ReadAllBytes(BackupFile));
		Assert.Equal(4321, JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("SecondBackup")).coin);
	}

	/// <summary>
	/// Recovery falls back in order: save file, then backup file, then the SecondBackup JSON.
	/// </summary>
	[Fact]
	public void CorruptSaveRecoversFromTheBackupThenTheJsonCopy()
	{
		PlayedGame(coin: 4321, level: 20);
		string cats = Cats();
		Assert.NotEmpty(cats);
		string output = Relaunch(() => File.WriteAllText(SaveFile, "garbage"), "frames 2");
		Assert.Contains("[PlatformDialog] Oops: " + Texts("en")["DATA_RECOVERY_REVERT"], output);
		Assert.Equal(4321, PlayerData.Current.coin);
		Assert.Equal(cats, Cats());
		// After recovery from the backup, coin and cats match what was saved, but the level reads
		// 15 where 20 was saved.
		Assert.Equal(15, PlayerData.Current.level);
		// The corrupt file has been rewritten during recovery.
		Assert.NotEqual("garbage", File.ReadAllText(SaveFile));

		// Save and backup both unreadable: the JSON copy in PlayerPrefs.
		output = Relaunch(() => { File.WriteAllText(SaveFile, "garbage"); File.WriteAllText(BackupFile, "garbage"); }, "frames 2");
		Assert.Contains("Oops", output);
		Assert.Equal(4321, PlayerData.Current.coin);
		Assert.Equal(cats, Cats());
		// After recovery from the JSON, both files are written again with equal bytes.
		Assert.Equal(File.ReadAllBytes(SaveFile), File.ReadAllBytes(BackupFile));
	}

	/// <summary>
	/// Only the save file is corrupted here. The backup it falls back to still has the tutorial
	/// flag false, so the game comes back as a fresh PlayerData.
	/// </summary>
	[Fact]
	public void BackupOfAnUnfinishedTutorialRecoversAsANewGame()
	{
		StartNewGame();
		PlayerData.Current.coin = 4321;
		Run("call PlayerData Save");
		File.WriteAllText(SaveFile, "garbage");
		Relaunch("frames 2");
		Assert.Equal(new PlayerData().coin, PlayerData.Current.coin);
	}

	/// <summary>
	/// With the file, the backup and the JSON all unusable, the game builds a compensation save.
	/// </summary>
	[Fact]
	public void EveryCopyLostGivesTheCompensation()
	{
		PlayedGame();
		string output = Relaunch(() =>
		{
			File.WriteAllText(SaveFile, "garbage");
			File.Delete(BackupFile);
			PlayerPrefs.SetString("SecondBackup", "{not json");
			PlayerPrefs.Save();
		}, "frames 2");
		Assert.Contains("Oops: " + Texts("en")["DATA_RECOVERY_COMPENSATION"], output);
		PlayerData p = PlayerData.Current;
		Assert.True(p.HaveShowFirstTimesSimulationTutorial);
		// The tuple checks all three values together: 300 diamonds, level 4 and 3 cats.
		Assert.Equal((300, 4, 3), (p.diamond, p.level, p.cats.Count));
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_JUST_RECOVERY"));
		// The compensation save is written out to both files.
		Assert.True(File.Exists(SaveFile) && File.Exists(BackupFile));
	}

	/// <summary>
	/// A TransferData JSON in PlayerPrefs replaces the save on the next launch and is then deleted.
	/// </summary>
	[Fact]
	public void TransferDataReplacesTheSaveOnce()
	{
		PlayedGame();
		PlayerData moved = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("SecondBackup"));
		moved.coin = 777;
		PlayerPrefs.SetString("TransferData", JsonConvert.SerializeObject(moved));
		Relaunch("frames 2");
		Assert.Equal(777, PlayerData.Current.coin);
		Assert.False(PlayerPrefs.HasKey("TransferData"));
		// The second relaunch still shows 777, read from the save written during the transfer,
		// because the key is gone.
		Relaunch("frames 2");
		Assert.Equal(777, PlayerData.Current.coin);
	}

	/// <summary>
	/// A scene load passes through State_Empty behind the overlay, then the overlay fades away.
	/// </summary>
	[Fact]
	public void LoadingOverlayLoadsThroughTheEmptySceneAndFadesOut()
	{
		StartNewGame();
		var loading = Engine.Find<NewLoadingScreenBehaviour>();
		var scenes = new List<string>();
		// The handler records the name of every scene loaded from here on, in order.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => scenes.Add(s.name);
		Run("call NewLoadingScreenBehaviour LoadScene State_eCards 100", "frames 10");
		// Alpha is compared to two decimal places. Ten frames in, the overlay is fully opaque.
		Assert.Equal(1f, loading.canvasGroup.alpha, 2);
		Assert.True(loading.txtFunfact.gameObject.activeSelf && loading.sticker.gameObject.activeSelf);
		// The fun fact shown must be one of the CATS_FUN_FACT_ texts.
		Assert.Contains(loading.txtFunfact.text, Texts("en").Where(kv => kv.Key.StartsWith("CATS_FUN_FACT_")).Select(kv => kv.Value));
		Run("frames 60");
		Assert.Equal(new[] { "State_Empty", "State_eCards" }, scenes);
		Assert.Equal(0f, loading.canvasGroup.alpha, 2);
	}

	/// <summary>
	/// Each of the first three tutorial loads shows the baking overlay and raises its counter by
	/// one.
	/// </summary>
	[Fact]
	public void BakingTutorialShowsOnTheFirstThreeLoadsAndIsCounted()
	{
		StartNewGame();
		var loading = Engine.Find<NewLoadingScreenBehaviour>();
		for (int i = 1; i <= 3; i++)
		{
			// The overlay is turned off first, so activeSelf afterwards proves this load turned it
			// on again.
			loading.tutorialForBakingMode.SetActive(false);
			Run("call NewLoadingScreenBehaviour LoadSceneWithTutorialForBackingMode State_eCards", "frames 60");
			Assert.True(loading.tutorialForBakingMode.activeSelf);
			// After the i-th load the counter equals i: 1, 2, 3.
			Assert.Equal(i, PlayerPrefs.GetInt("TIME_OF_SHOW_BAKING_TUT"));
		}
		Assert.Equal("State_eCards", Scene);
	}

	/// <summary>
	/// The fade-black change stops on State_Loading, then goes on to the stored next state.
	/// </summary>
	[Fact]
	public void FadeBlackThroughStateLoadingReachesTheNextState()
	{
		StartNewGame();
		Run("call AppManager ChangeStateWithFadeBlack State_Loading State_Simulation", "frames 40");
		AppManager app = AppManager.Instance;
		Assert.Equal("State_Loading", Scene);
		Assert.Equal("State_Simulation", app.mNextState);
		Run("frames 60");
		Assert.Equal("State_Simulation", Scene);
		Assert.Equal(("State_Loading", "State_Simulation"), (app.mPreviousState, app.mCurrentState));
		// The black overlay is inactive once the target state is reached.
		Assert.False(app.BlackTexture.gameObject.activeSelf);
	}

	/// <summary>
	/// Dialogs use default labels from the language data and close on their own buttons, except the
	/// forced update.
	/// </summary>
	[Fact]
	public void AlertsAndQuestionsOpenWithDefaultLabelsAndCloseOnTheirButtons()
	{
		var en = Texts("en");
		StartNewGame();
		string screen = Run("call AppManager ShowAlert Hello World", "frames 2", "screen");
		// The dump shows each element as name: Text "value".
		Assert.Contains("txtTitle: Text \"Hello\"", screen);
		Assert.Contains("txtOk: Text \"" + en["TEXT_DIALOG_OK"] + "\"", screen);
		Run("tap btnOk", "frames 15");
		Assert.Null(Engine.Find<DialogAlert>());

		screen = Run("call AppManager ShowYesNo Sure Really", "frames 2", "screen");
		Assert.Contains("txtYes: Text \"" + en["TEXT_DIALOG_YES"] + "\"", screen);
		Assert.Contains("txtNo: Text \"" + en["TEXT_DIALOG_NO"] + "\"", screen);
		Run("tap btnNo", "frames 15");
		Assert.Null(Engine.Find<DialogYesNo>());

		// A forced update cannot be closed.
		Run("call AppManager ShowForceUpdate New Update FORCE", "frames 2", "tap btnUpdate", "frames 15");
		Assert.NotNull(Engine.Find<DialogForceUpdate>());
		Assert.False(Engine.Find<DialogForceUpdate>().btnClose.gameObject.activeSelf);
	}

	/// <summary>
	/// Only some rating record names are written to PlayerPrefs, and the dialog is not opened
	/// twice.
	/// </summary>
	[Fact]
	public void RatingPromptRecordsOnlyKnownNamesAndOpensOnce()
	{
		StartNewGame();
		// Two calls in a row leave a single dialog. Only the first record name is stored.
		Run("call AppManager ShowRating record_rate_level_3", "frames 2", "call AppManager ShowRating record_rate_fifth_cat", "frames 2");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogRating>());
		Assert.Equal(1, PlayerPrefs.GetInt("record_rate_level_3"));
		Assert.False(PlayerPrefs.HasKey("record_rate_fifth_cat"));

		// Rating opens the store link and sets the rated flag. A later call with an unknown name
		// still opens a dialog but writes no key under that name.
		string output = Run("tap btnRate", "frames 15", "call AppManager ShowRating something_else", "frames 2");
		Assert.Contains("OpenURL market://", output);
		Assert.Equal(1, PlayerPrefs.GetInt(AppManager.RECORD_HAVE_RATED_GAME));
		Assert.NotNull(Engine.Find<DialogRating>());
		Assert.DoesNotContain(PlayerPrefs.All, kv => kv.Key == "something_else");
	}

	/// <summary>
	/// The screenshot callback gets the texture right away, while the save's done callback comes
	/// after the 0.5 second delay.
	/// </summary>
	[Fact]
	public void ScreenshotIsSavedAsPngAndReportedHalfASecondLater()
	{
		StartNewGame();
		string png = Path.Combine(DataDir, "shot.png");
		Texture2D shot = null;
		bool saved = false;
		// The callback saves the texture to the PNG path and sets saved when the file's done
		// callback fires.
		AppManager.Instance.TakeScreenshotWithReadPixel(t => { shot = t; AppManager.Instance.SaveFile(t, png, () => saved = true); }, 0.5f);
		Run("frames 2");
		Assert.Equal((540, 960), (shot.width, shot.height));
		Assert.True(File.Exists(png));
		// The file is already on disk two frames later, but the done callback has not run yet.
		Assert.False(saved);
		Run("frames 20");
		Assert.True(saved);
		byte[] bytes = File.ReadAllBytes(png);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes.Take(4));
		// The four bytes are read big-endian. For example 0, 0, 2, 28 gives 2 × 256 + 28 = 540,
		// the texture width.
		Assert.Equal(540, (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19]);
	}

	/// <summary>
	/// Pausing saves and schedules reminders only once the first tutorial is over and push is
	/// allowed. Resuming clears both the reminders and the badge.
	/// </summary>
	[Fact]
	public void PauseSavesAndSchedulesNotificationsOnlyAfterTheTutorial()
	{
		StartNewGame();
		PlayerData.Current.coin = 4321;
		Run("call AppManager OnApplicationPause true");
		Assert.Empty(LocalNotification.Scheduled);
		// Before the tutorial, pausing leaves the SecondBackup JSON without the new coin value.
		Assert.NotEqual(4321, JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("SecondBackup")).coin);

		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		// With the daily reward time at 0, the daily reminder is scheduled 5 × 60 = 300 seconds
		// ahead.
		PlayerData.Current.DailyRewardTimeToPush = 0;
		Run("call AppManager OnApplicationPause true");
		Assert.Equal(4321, JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("SecondBackup")).coin);
		var byKind = LocalNotification.Scheduled.ToDictionary(n => n.kind, n => n.delaySeconds);
		// The hungry reminder is 4 × 3600 = 14400 seconds ahead.
		Assert.Equal(4 * 3600, byKind["hungry"]);
		Assert.Equal(5 * 60, byKind["daily"]);

		Run("call AppManager OnApplicationPause false");
		// Resuming empties the schedule and resets the badge count to 0.
		Assert.Empty(LocalNotification.Scheduled);
		Assert.Equal(0, AndroidBadger.BadgeNumber);

		// With push turned off nothing is scheduled.
		GameSetting.Instance.AllowPush = false;
		Run("call AppManager OnApplicationPause true");
		Assert.Empty(LocalNotification.Scheduled);
	}
}
