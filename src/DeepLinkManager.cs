/*
 * Starts a Branch session when the object starts. When the app was opened through a clicked Branch
 * link, it records the link's "~id" in PlayerData.Current.listRewardIdFromDeepLink and opens the
 * free-cat dialog once the simulation scene is active.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;

public class DeepLinkManager : Singleton<DeepLinkManager>
{
    private void Start()
    {
        InitBranch();
    }

    private void InitBranch()
    {
        // Debug mode is turned on before the session starts when BranchData asks to simulate fresh
        // installs.
        if (BranchData.Instance.simulateFreshInstalls)
        {
            Branch.setDebug();
        }

        // Start the Branch session
        Branch.initSession(CallbackWithBranchUniversalObject);
    }

    //For legacy callback
    public void CallbackWithParams(Dictionary<string, object> parameters, string error)
    {
        if (error != null)
        {
            return;
        }

        //Convert data to Dictionary<string, string> type
        Dictionary<string, string> latestParams = new Dictionary<string, string>();
        foreach (string key in parameters.Keys)
        {
            // Every value is stored as its ToString text and also logged.
            latestParams.Add(key, parameters[key].ToString());
            UnityEngine.Debug.Log(key + " : " + parameters[key].ToString());
        }

        // The cast throws unless "+clicked_branch_link" holds a boxed bool. This callback shows
        // the dialog on every click, before the id is checked.
        bool clicked_branch_link = (bool)parameters["+clicked_branch_link"];

        if (clicked_branch_link == true) //Click link
        {
            ShowFreeCatDialog();
            if (PlayerData.Current.listRewardIdFromDeepLink == null)
            {
                PlayerData.Current.listRewardIdFromDeepLink = new List<string>();
            }

            string id_reward = parameters["~id"].ToString();
            if (!string.IsNullOrEmpty(id_reward) && !PlayerData.Current.listRewardIdFromDeepLink.Contains(id_reward))
            {
                PlayerData.Current.listRewardIdFromDeepLink.Add(id_reward);
            }
        }
    }

    //For universal object callback
    public void CallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error)
    {
        if (error != null)
        {
        }
        else if (universalObject.metadata.ContainsKey("+clicked_branch_link"))
        {
            // Metadata values are strings, so the flag is compared to "true" without regard to
            // case.
            bool clicked_branch_link = universalObject.metadata["+clicked_branch_link"].ToLower() == "true";

            if (clicked_branch_link == true) //Click link
            {
                if (PlayerData.Current.listRewardIdFromDeepLink == null)
                {
                    PlayerData.Current.listRewardIdFromDeepLink = new List<string>();
                }

                string id_reward = universalObject.metadata["~id"].ToString();
                // Empty and already recorded ids are skipped, so a link already rewarded does not
                // open the dialog again.
                if (!string.IsNullOrEmpty(id_reward) && !PlayerData.Current.listRewardIdFromDeepLink.Contains(id_reward))
                {
                    PlayerData.Current.listRewardIdFromDeepLink.Add(id_reward);
                    ShowFreeCatDialog();
                }
            }
        }
    }

    public void ShowFreeCatDialog() {
        StartCoroutine (_ShowFreeCatDialog ());
    }

    /// <summary>
    /// Waits one frame at a time until "State_Simulation" is the active scene. It then hides the
    /// simulation UI, shows the dialog set up from the latest referring object's metadata, and
    /// restores the UI through the close callback.
    /// </summary>
    IEnumerator _ShowFreeCatDialog() {
        var wait = new UnityEngine.WaitForSeconds(1.5f);

        while (SceneManager.GetActiveScene().name != "State_Simulation") {
            yield return null;
        }
        BranchUniversalObject universalObject = Branch.getLatestReferringBranchUniversalObject ();
        MonoSingleton <SimulationInstanceBehaviour>.Instance.hideUI (false, true);
        DialogFreeCatBehaviour dialogFreeCat = AppManager.ShowDialog<DialogFreeCatBehaviour> ("prefabs/simulation/DialogFreeCat", null, () => {
            MonoSingleton <SimulationInstanceBehaviour>.Instance.showUI (true);
        });
        dialogFreeCat.Setup (universalObject.metadata);
    }

}
