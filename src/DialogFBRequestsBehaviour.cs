/*
 * Shows the Facebook request messages held by the social provider, one FBRequest row per message,
 * built when the dialog initializes. The rows are parented under RequestsPanel and kept in
 * Requests. Each row gets this dialog in its Init. Update shows or hides the empty-state label
 * every frame, based on that list. CreateClaimFishEffect spawns a short-lived effect at a world
 * position and destroys it two seconds later through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogFBRequestsBehaviour : Dialog 
{
    public Text Title;
    public Text NoRequestText;
    public GameObject RequestsPanel;

    /// <summary>
    /// Rebuilt in Init; Update reads its count, so the no-request label appears whenever the list
    /// is null or empty.
    /// </summary>
    [HideInInspector]
    public List<FBRequest> Requests;

    void Update()
    {
        if (Requests != null && Requests.Count > 0)
            NoRequestText.gameObject.SetActive(false);
        else
            NoRequestText.gameObject.SetActive(true);
    }

    protected override void Init()
    {
        base.Init();
        AppManager.SafeSetText(Title, Singleton<GameText>.Instance.TEXT_TITLE_FB_REQUESTS);
        AppManager.SafeSetText(NoRequestText, Singleton<GameText>.Instance.TEXT_NO_FB_REQUEST);
        // Reset before rows are built, so it holds only the rows made by this Init.
        Requests = new List<FBRequest>();
        
        if (ClassSingleton<FBSocialProvider>.Instance.MessagesData != null)
        {
            
            // Loaded once and instantiated once per message; with zero messages the panel is still
            // moved below.
            Object fbRequestPrefab = Resources.Load(AppManager.PREFAB_PATH_SIMULATION + "FBRequest");
            for (int i = 0; i < ClassSingleton<FBSocialProvider>.Instance.MessagesData.Count; i++)
            {
                GameObject requestGO = (GameObject)Instantiate(fbRequestPrefab); 
                FBRequest request = requestGO.GetComponent<FBRequest>();
                request.Init(ClassSingleton<FBSocialProvider>.Instance.MessagesData[i], this);
                // SetParent keeps world position and scale by default, so the local scale is reset
                // to 1 afterwards to undo the parent's scaling.
                request.transform.SetParent(RequestsPanel.transform);
                request.transform.localScale = new Vector3(1, 1, 1);
                Requests.Add(request);
            }

            // Runs only when message data exists, after all rows are added.
            RequestsPanel.transform.localPosition = new Vector3(0, 0, -2);
        }
    }

    public override void OnTouchCloseButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();

        hideWithAction(() =>
        {
            destroy();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
        });
    }

    public void CreateClaimFishEffect(Vector3 position)
    {
        Object fishEffectPrefab = Resources.Load(AppManager.PREFAB_PATH_SIMULATION + "ClaimFishEffect");
        GameObject effectGO = (GameObject)Instantiate(fishEffectPrefab);
        effectGO.transform.SetParent(this.transform);
        effectGO.transform.localScale = new Vector3(1, 1, 1);
        // Set after parenting, so the effect lands at the given world point whatever the parent's
        // transform.
        effectGO.transform.position = position;
        StartCoroutine(DestroyEffectAfterTime(2f, effectGO));
    }

    /// <summary>
    /// Waits the given seconds, then destroys the effect; with 2f, the effect lives about two
    /// seconds.
    /// </summary>
    private IEnumerator DestroyEffectAfterTime(float second, GameObject effect)
    {
        yield return new WaitForSeconds(second);
        Destroy(effect);
    }

}
