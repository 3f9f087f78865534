/*
 * Language picker. Init labels three Text children, then fills one button per supported language,
 * in list order, with a display name and its culture on a ButtonLanguageBehaviour. Outside the
 * first-time tutorial, the current language's button is made non-interactive. A click closes the
 * dialog and resets the buttons so only the loaded culture's one is disabled. In the tutorial,
 * SetInFirstTime swaps the titles, hides the close control and marks the language as chosen.
 * Closing runs the end action if one is set; otherwise, outside the tutorial, it opens the option
 * dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;
using ArabicSupport;

public class DialogLanguageSelectBehaviour : Dialog
{

    public GameObject title;
    public GameObject close;
    public GameObject title2;

    /// <summary>
    /// Indexed by the position of the supported language, so it needs at least as many entries as
    /// there are languages; extra buttons are left untouched.
    /// </summary>
    public Button[] listButton;
    private List<SmartCultureInfo> listLanguageSupported;
    protected override void Init()
    {
        base.Init();

        UnityEngine.UI.Text title = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 1, 0);
        title.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(title, Singleton<GameText>.Instance.TEXT_DIALOG_OPTION_LANGUAGE);



        // The local variable is reused for the Text children at indices 4,0 and 3,0.
        title = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 4, 0);
        title.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(title, Singleton<GameText>.Instance.TEXT_DIALOG_OPTION_LANGUAGE);

        title = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 3, 0);
        title.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(title, Singleton<GameText>.Instance.TEXT_DIALOG_CHOOSE_LANGUAGE_DESC);

        listLanguageSupported = LanguageManager.Instance.GetSupportedLanguages();

        for (int i = 0; i < listLanguageSupported.Count; i++)
        {
            string nameLanguage = listLanguageSupported[i].nativeName;

            // uppercase first char
            nameLanguage = GameUtils.UppercaseFirst(nameLanguage);

            string languageCode = listLanguageSupported[i].languageCode;

            // Arabic names go through ArabicFixer for display; the two Chinese codes get a prefix
            // naming the script, so their buttons can be told apart.
            if (languageCode == "ar")
                nameLanguage = ArabicFixer.Fix(nameLanguage);
            else if (languageCode == "zh-CHT")
                nameLanguage = "繁體" + nameLanguage;
            else if (languageCode == "zh-CHS")
                nameLanguage = "简体" + nameLanguage;

            listButton[i].GetComponentInChildren<Text>().text = nameLanguage;
            listButton[i].GetComponentInChildren<ButtonLanguageBehaviour>().langInfo = listLanguageSupported[i];
            
            // During the tutorial the current language's button stays clickable, so the player can
            // confirm it.
            if (LanguageManager.Instance.CurrentlyLoadedCulture == listLanguageSupported[i] && !MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
            {				
                listButton[i].interactable = false;
            }

            // Every listener reads the loaded culture at click time. If IndexOf returns -1 because
            // the culture is not in the list, every button ends up interactable.
            listButton[i].onClick.AddListener(() =>
            {
                this.OnTouchCloseButton();

                for (int j = 0; j < listButton.Length; j++)
                {
                    listButton[j].interactable = true;

                    if (j == listLanguageSupported.IndexOf(LanguageManager.Instance.CurrentlyLoadedCulture))
                    {
                        listButton[j].interactable = false;
                    }
                }

            });
        }

        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
        {
            SetInFirstTime();
        }
		

    }

    public void SetInFirstTime()
    {
        title.SetActive(false);
        close.SetActive(false);
        title2.SetActive(true);
        // Set as soon as the dialog opens in the tutorial, before any language is picked.
        PlayerData.Current.HaveSelectLanguage = true;

    }
    public override void OnTouchCloseButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();

        hideWithAction(() =>
        {
            destroy();

            // A pending end action replaces the default of reopening the option dialog.
            if (mEndAction != null)
                mEndAction();

            else
            {
                if (!MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
                {
                    // Refresh is called right after the option dialog is created.
                    DialogOptionBehaviour dialog = AppManager.ShowDialog<DialogOptionBehaviour>(AppManager.PREFAB_PATH_SIMULATION + "DialogOption");

                    dialog.Refresh();
                }
            }
        });
    }
}
