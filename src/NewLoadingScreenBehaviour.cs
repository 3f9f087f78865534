/*
 * Drives a full-screen loading overlay that first picks random content (a fun fact, sticker,
 * tutorial or baking-mode tutorial) and a random background color. It then fades the CanvasGroup
 * in over 0.5 s and starts the loading coroutine only once that fade ends. The coroutines pass
 * through the State_Empty scene, clear GlobalObjectPool's cached data in most cases, unload unused
 * assets and force garbage collection. After that they load the target scene and fade the overlay
 * back out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using SmartLocalization;

public class NewLoadingScreenBehaviour : Singleton<NewLoadingScreenBehaviour>
{
	/// <summary>
	/// PlayerPrefs key counting how often the baking tutorial has been shown;
	/// ShowTutorialForBakingMode increments it.
	/// </summary>
	const string TIME_OF_SHOW_BAKING_TUT = "TIME_OF_SHOW_BAKING_TUT";
	public CanvasGroup canvasGroup;

	[Header("Tutorial")]
	public GameObject tutorialObj;

	public GameObject[] tutorials;
	public GameObject tutorialForBakingMode;

	[Header("Sticker")]
	public Image sticker;

	public Sprite[] listSticker;

	[Header("Fun Fact & Loading")]
	public Text txtFunfact;

	public Text txtLoading;
	public int numOfFunfact;

	[Header("Background Color")]
	public Image background;

	public Color[] listColor;
	AsyncOperation async;

	/// <summary>
	/// With funfactPercent chance it shows a fun fact plus a sticker; otherwise it shows the plain
	/// loading text and uses the no-argument randomPercent roll to choose between sticker and
	/// tutorial. The background color is rerolled either way.
	/// </summary>
	public void RandomEverything (int funfactPercent)
	{
		if (GameUtils.randomPercent (funfactPercent)) {
			ShowFunfact ();
			ShowSticker ();
		} else {
			ShowLoading ();

			if (GameUtils.randomPercent ())
				ShowSticker ();
			else
				ShowTutorial ();
		}

		RandomBackgroundColor ();
	}

	public void LoadScene (string nextScene, int showFunfactPercent = 50)
	{
		RandomEverything (showFunfactPercent);
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		FadeIn (() => {
			StartCoroutine (_Load (nextScene));
		});
	}

	/// <summary>
	/// Like LoadScene, but without the early asset unload and GC and with a fixed 50 percent
	/// fun-fact chance; _LoadScene loads in single mode by default, as _Load does explicitly.
	/// </summary>
	public void LoadAndDestroyScene (string nextScene)
	{
		RandomEverything (50);

        FadeIn(() => {
            StartCoroutine(_LoadScene(nextScene));
		});
	}

	/// <summary>
	/// The first three calls (stored count 0, 1, 2) always show the baking tutorial; later calls
	/// show it when the 0-99 roll is below 20, and otherwise pick normal content with a 65 percent
	/// fun-fact chance. The baking path leaves the background color as it was.
	/// </summary>
	public void LoadSceneWithTutorialForBackingMode (string nextScene)
	{
		int timeOfShowBakingTut = PlayerPrefs.GetInt (TIME_OF_SHOW_BAKING_TUT);

		if (timeOfShowBakingTut < 3)
			ShowTutorialForBakingMode ();
		else {
			int rate = Random.Range (0, 100);

			if (rate < 20) {
				ShowTutorialForBakingMode ();
			} else {
				RandomEverything (65);
			}
		}

		
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		FadeIn (() => {
			StartCoroutine (_Load (nextScene));
		});
	}
	IEnumerator _LoadScene(string nextScene)
	{
		string prevSceneName = SceneManager.GetActiveScene().name;
		// Loading State_Empty first unloads the previous scene before the next one is loaded.
		async = SceneManager.LoadSceneAsync ("State_Empty");
        while (!async.isDone)
        {
            yield return null;
        }

		// Pool data is kept only when leaving a simulation scene for a scene other than
		// State_Game; going from a simulation scene to State_Game, or from any other scene
		// anywhere, clears it.
		if (prevSceneName == "State_Simulation" || prevSceneName == "State_Simulation_Sky") {
                        if (nextScene == "State_Game")
                        {
						GlobalObjectPool.Instance.RemoveDataJsonCalled ();
						GlobalObjectPool.Instance.RemoveDataObjectCalled ();
                        }
                        
					}else{

                        GlobalObjectPool.Instance.RemoveDataJsonCalled();
                        GlobalObjectPool.Instance.RemoveDataObjectCalled();
					}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();

        async = SceneManager.LoadSceneAsync(nextScene);
        while (!async.isDone)
        {
			yield return null;
        }
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		FadeOut();
	}
	IEnumerator _Load (string nextScene)
	{
        string prevSceneName = SceneManager.GetActiveScene().name;
        async = SceneManager.LoadSceneAsync("State_Empty");
        while (!async.isDone)
        {
            yield return null;
        }
        
		if (prevSceneName == "State_Simulation" || prevSceneName == "State_Simulation_Sky") {
                        if (nextScene == "State_Game")
                        {
						GlobalObjectPool.Instance.RemoveDataJsonCalled ();
						GlobalObjectPool.Instance.RemoveDataObjectCalled ();
                        }
                        
					}else{

                        GlobalObjectPool.Instance.RemoveDataJsonCalled();
                        GlobalObjectPool.Instance.RemoveDataObjectCalled();
					}
        

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        async = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
        while (!async.isDone)
        {
			yield return null;
        }
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		FadeOut ();

	}

	void ShowTutorial ()
	{
		tutorialObj.SetActive (true);
		sticker.gameObject.SetActive (false);
		tutorialForBakingMode.gameObject.SetActive (false);

		foreach (var item in tutorials) {
			item.SetActive (false);
		}

		// Random.Range with ints excludes the maximum, so every entry can be picked; the array
		// needs at least one entry.
		tutorials [Random.Range (0, tutorials.Length)].SetActive (true);
	}

	/// <summary>
	/// Leaves the fun-fact and loading text as the caller set them.
	/// </summary>
	void ShowSticker ()
	{
		tutorialObj.SetActive (false);
		tutorialForBakingMode.gameObject.SetActive (false);

		sticker.sprite = listSticker [Random.Range (0, listSticker.Length)];
		sticker.gameObject.SetActive (true);
	}

	void ShowTutorialForBakingMode ()
	{
		tutorialObj.SetActive (false);
		tutorialForBakingMode.gameObject.SetActive (true);

		sticker.gameObject.SetActive (false);
		txtFunfact.gameObject.SetActive(false);
		txtLoading.gameObject.SetActive(true);

		int count = PlayerPrefs.GetInt (TIME_OF_SHOW_BAKING_TUT);
		count += 1;
		PlayerPrefs.SetInt (TIME_OF_SHOW_BAKING_TUT, count);
		PlayerPrefs.Save ();
	}

	void ShowFunfact ()
	{
		txtLoading.gameObject.SetActive(true);
		txtFunfact.gameObject.SetActive(true);
		int index = Random.Range (1, numOfFunfact + 1);
		// Range gives 1 to numOfFunfact; 31 is folded to 30, so with numOfFunfact at 31 the key
		// CATS_FUN_FACT_30 comes up twice as often.
		if(index == 31) index = 30;
		txtFunfact.text = Singleton<GameText>.Instance.FixText(LanguageManager.Instance.GetTextValue ("CATS_FUN_FACT_" + index));
	}

	void ShowLoading ()
	{
		txtLoading.gameObject.SetActive (true);
		txtFunfact.gameObject.SetActive (false);
	}

	void RandomBackgroundColor ()
	{
		background.color = listColor [Random.Range (0, listColor.Length)];
	}

	public void FadeIn (System.Action callback)
	{
		canvasGroup.DOFade (1, 0.5f).OnComplete(() => {
				if (callback != null)
					callback ();
			}
		);
	}

	public void FadeOut ()
	{
		canvasGroup.DOFade (0, 0.5f);
	}
}
