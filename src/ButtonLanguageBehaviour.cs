using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// One button of the language dialog; DialogLanguageSelectBehaviour gives it its language. A tap
/// switches the game to that language, reloads the game's texts and keeps the choice for the next
/// start (PlayerPrefs LANG_CODE). A language picked at the first start then starts the first-time
/// tutorial, as a language the game picks by itself does.
/// </summary>
public class ButtonLanguageBehaviour : MonoBehaviour
{
	public SmartCultureInfo langInfo;

	private void Awake()
	{
		Button button = GetComponentInParent<Button>();
		if (button)
			button.onClick.AddListener(OnTouchLanguage);
	}

	public void OnTouchLanguage()
	{
		if (langInfo == null)
			return;
		LanguageManager.Instance.ChangeLanguage(langInfo.languageCode);
		Singleton<GameText>.Instance.ReloadText();
		PlayerPrefs.SetString(GameConsts.LANG_CODE_KEY, langInfo.languageCode);
		PlayerPrefs.Save();
		SimulationInstanceBehaviour simulation = MonoSingleton<SimulationInstanceBehaviour>.Instance;
		if (simulation != null && simulation.IsInFirstTimesTutorial)
		{
			simulation.black.turnOff();
			simulation.ShowFirstTimesTutorial();
		}
	}
}
