using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State_Loading's controller: shows the loading screen (with one of the player's tutorial images
/// when canShowImagesTut was set before leaving for a level) for a moment, then changes to
/// AppManager.mNextState, or to the garden when none was given.
/// </summary>
public class LoadingScreenBehaviour : MonoBehaviour
{
	public const float MIN_SHOW_TIME = 1f;

	public static bool canShowImagesTut;

	public Image tutorialImage;

	void Start()
	{
		StartCoroutine(LoadNextState());
	}

	private IEnumerator LoadNextState()
	{
		ShowImageTutorial();
		yield return new WaitForSeconds(MIN_SHOW_TIME);

		AppManager app = MonoSingleton<AppManager>.Instance;
		string next = string.IsNullOrEmpty(app.mNextState) ? GameConsts.DEFAULT_SCENE_SIMULATION_NAME : app.mNextState;
		app.ChangeState(next);
	}

	private void ShowImageTutorial()
	{
		bool show = canShowImagesTut && tutorialImage != null && PlayerData.Current != null
			&& PlayerData.Current.imagesTutorial != null && PlayerData.Current.imagesTutorial.Count > 0;
		canShowImagesTut = false;
		if (tutorialImage == null)
		{
			return;
		}

		tutorialImage.gameObject.SetActive(show);
		if (show)
		{
			int image = PlayerData.Current.imagesTutorial[Random.Range(0, PlayerData.Current.imagesTutorial.Count)];
			tutorialImage.sprite = Resources.Load<Sprite>("sprites/tutorial/" + image);
		}
	}
}
