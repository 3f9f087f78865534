/*
 * Holds the splash screen until player data is ready, then loads the game scene while growing a
 * progress bar. Init either shows the login choice or marks loading ready. The New Game button
 * sets the ready flag itself. The Restore button starts a coroutine that polls the Android service
 * flags each frame. The load coroutine waits for the flag and initializes missions. It clears fish
 * bowls once, records the version flag and picks the scene from GardenTypeId.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenBehaviour : MonoBehaviour
{
	public Transform Loading;

	/// <summary>
	/// Set by Init, the button handlers and the coroutines; load polls it every frame and continues
	/// only once it is true.
	/// </summary>
	private bool isReadyLoading;

	[Header("UI")]
	[SerializeField] private Transform panelHudLogin;
	[SerializeField] private Transform hudLogin;
	[SerializeField] private Button newGame;
	[SerializeField] private Button loginGoogleAccount;

	private void Start()
	{
		Init();
		// Init runs first, so the flag may already be true when load starts.
		StartCoroutine(load());
	}

	IEnumerator CheckDataFromFB()
	{
		// Waits frame by frame for the fetch to end. Empty data or a deserialization error falls
		// back to Init.
		while (AppManager.Instance.IsLoadingDataFromeFireBase)
		{
			yield return null;
		}

		if (string.IsNullOrEmpty(AppManager.Instance.FireBaseData))
		{
			Init();
		}
		else
		{
			try
			{
				// Replaces the current player data with the fetched JSON and saves it before
				// letting loading continue.
				PlayerData.Current = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(AppManager.Instance.FireBaseData);
				PlayerData.Save();
				isReadyLoading = true;

			}
			catch
			{
				Init();
			}
		}
	}

	void Init()
	{
		// GetInt returns 0 when the key is absent. load sets the key to 1, so later launches skip
		// the login choice.
		if (PlayerPrefs.GetInt("OLDVERSION") == 0)
		{
			// An exp below 1 is treated as a fresh player, so the player is offered new game or
			// restore instead of loading straight away.
			if (PlayerData.Current.exp < 1)
			{
				if (hudLogin)
				{
					hudLogin.gameObject.SetActive(true);
				}

				if (panelHudLogin)
				{
					panelHudLogin.gameObject.SetActive(true);
				}

			}
			else
			{
				isReadyLoading = true;
			}

		}
		else
		{
			isReadyLoading = true;
		}

		// Add TEXT
		if (newGame)
		{
			newGame.GetComponentInChildren<Text>().text = Singleton<GameText>.Instance.TEXT_NEW_GAME;
			// Starting a new game keeps the local data; it sets the flag and hides the panel so
			// that load continues.
			newGame.onClick.AddListener(() =>
			{
				PlayerPrefs.SetInt("FirstTimeToLogin", 1);
				isReadyLoading = true;
				if (panelHudLogin)
				{
					panelHudLogin.gameObject.SetActive(false);
				}
			});
		}

		if (loginGoogleAccount)
		{
			loginGoogleAccount.GetComponentInChildren<Text>().text = Singleton<GameText>.Instance.TEXT_RESTORE_GAME;
			loginGoogleAccount.onClick.AddListener(() =>
			{
				hudLogin.gameObject.SetActive(false);
				// The coroutine is started before Login so it is already polling when the outcome
				// flags are set.
				StartCoroutine(WaitingForLoginSuccess());
				AndroidSync.AndroidService.Login();
			});
		}
	}

	IEnumerator CheckLogin()
	{
		AndroidSync.AndroidService.CheckForLogin();

		while (!AndroidSync.AndroidService.IsCompleteCheck)
		{
			yield return null;
		}

		// Clears the completion flag so that a later check waits again.
		AndroidSync.AndroidService.IsCompleteCheck = false;

		if (!AndroidSync.AndroidService.IsSuccess) // FIRST TIME TO LOGIN
		{
			if (hudLogin)
			{
				hudLogin.gameObject.SetActive(true);
			}

			if (panelHudLogin)
			{
				panelHudLogin.gameObject.SetActive(true);
			}
			AndroidSync.AndroidService.IsFirstTimeToLogin = false;
		}
		else
		{
			isReadyLoading = true;
		}

		AndroidSync.AndroidService.IsSuccess = false;
	}

	IEnumerator WaitingForLoginSuccess()
	{
		while (!(AndroidSync.AndroidService.IsSuccess || AndroidSync.AndroidService.IsFailed))
		{
			yield return null;
		}

		if (AndroidSync.AndroidService.IsSuccess)
		{
			isReadyLoading = true;
			// Replaces the player data with the data from the service, then saves it.
			PlayerData.LoadFromData(AndroidSync.AndroidService.dataSave);

			PlayerPrefs.SetInt("FirstTimeToLogin", 1);
			if (panelHudLogin)
			{
				panelHudLogin.gameObject.SetActive(false);
			}

			PlayerData.Save();
		}
		else if (AndroidSync.AndroidService.IsFailed)
		{
			PlatformDialog.Show(
				"Can not sync",
				"Please check your Google Play Service and internet connection",
				 PlatformDialog.Type.SubmitOnly,
				 () => { },
				 null);

			// Shows the login HUD again and clears both flags so that a retry waits for a new
			// outcome.
			if (hudLogin)
			{
				hudLogin.gameObject.SetActive(true);
				AndroidSync.AndroidService.IsFailed = false;
				AndroidSync.AndroidService.IsSuccess = false;
			}
		}
	}

	private IEnumerator load()
	{
		// The bar starts at zero width, and its x scale later follows the load progress from 0 to
		// 1.
		var scale = Loading.localScale;
		scale.x = 0;
		Loading.localScale = scale;
		while (!isReadyLoading)
		{
			yield return null;
		}

		// Misstion Loading
		try
		{
			// A failure in mission setup is only logged, so loading still proceeds.
			MisionControl.control.Init();
		}
		catch (Exception e)
		{
			Debug.Log("MISSSION LOADING " + e.Message);
		}

		// Runs once per install: the key is set after the fish bowls are cleared.
		if (PlayerPrefs.GetInt("[FoodBowl]FirstTimeLoad", 0) == 0 && PlayerData.Current.fishBowls != null)
		{
			// First time, when use new version
			// Lost FishBowl
			PlayerData.Current.fishBowls.Clear();
			PlayerData.Save();
			PlayerPrefs.SetInt("[FoodBowl]FirstTimeLoad", 1);

		}

		PlayerPrefs.SetInt("OLDVERSION", 1);
		PlayerData.Current.VersionDataAdd();

		string sceneLoad = "State_Simulation";

		// GardenTypeId 1 loads the sky scene, and 0 or any other value keeps State_Simulation.
		switch (PlayerData.Current.GardenTypeId)
		{
			case 0:
				sceneLoad = "State_Simulation";
				break;

			case 1:
				sceneLoad = "State_Simulation_Sky";
				break;
		}

		var async = SceneManager.LoadSceneAsync(sceneLoad);
		async.allowSceneActivation = true;
		while (!async.isDone)
		{
			scale.x = async.progress;
			Loading.localScale = scale;
			yield return null;
		}
	}

	void takeScreenshot()
	{
		// Once a screenshot path has been saved, later calls return without capturing.
		if (PlayerPrefs.GetString("SPLASH_PATH", string.Empty) != string.Empty)
		{
			return;
		}
		AppManager.Instance.TakeScreenshotWithReadPixel((result) =>
		{
			var fullpath = getSplashScreenPath();
			AppManager.Instance.SaveFile(result, fullpath, () =>
				{
					PlayerPrefs.SetString("SPLASH_PATH", fullpath);
					PlayerPrefs.Save();
				});
		}, 1f);
	}

	string getSplashScreenPath()
	{
		return GameUtils.SavePath + "/splash.png";
	}
}
