/*
 * Shows a forced-update dialog once the game reaches the scene at build index 2 and nothing else
 * is on screen. ShowUpdatePopUp stores the dialog text in fields, then starts a coroutine that
 * waits, hides the UI and shows the dialog; both button callbacks bring the UI back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.MiniJSON;

public class CheckUpdateAvailable : Singleton<CheckUpdateAvailable>
{
    private string updateTitle, updateDesc, updateType, updateUrl;
    private bool isReady;
    private bool needToUpdate = false;
    private string baseUrl = "http://203.0.113.10:7777/fc?id={0}&lang={1}";

    void Start()
    {
    }

    IEnumerator ShowUpdatePopUp()
    {
        while (SceneManager.GetActiveScene().buildIndex != 2)
            yield return null;

        while (AppManager.mCurrentActiveDialog != null || UnboxReward.Instance != null)
            yield return null;

        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        AppManager.ShowForceUpdate(updateTitle, updateDesc, updateType, OnUpdateClick, OnCloseClick);
    }

    /// <summary>
    /// The fields are shared, so a second call before the dialog appears replaces what the earlier
    /// pending coroutine will show.
    /// </summary>
    public void ShowUpdatePopUp(string title, string description, string announcementType, string url)
    {
        updateTitle = title;
        updateDesc = description;
        updateType = announcementType;
        updateUrl = url;

        StartCoroutine(ShowUpdatePopUp());
    }

    private void OnUpdateClick()
    {
        // Only a "URL" type with a non-empty url opens that url; any other case opens the fixed
        // store page.
        if (updateType == "URL" && !string.IsNullOrEmpty(updateUrl))
        {
            Application.OpenURL(updateUrl);
        }
        else
        {
            Application.OpenURL("market://details?id=com.veltelio.fancycats");
        }
        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
    }

    private void OnCloseClick()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
    }
}
