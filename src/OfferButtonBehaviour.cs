/*
 * Countdown button for the timed offer in GameConsts.TimeOffer. While enabled, it updates its
 * HH:MM:SS text once a second. It hides itself when there is no offer, when the offer is bought or
 * when its time runs out. On click it opens the offer dialog once.
 */
using System;
using UnityEngine;

public class OfferButtonBehaviour : MonoBehaviour
{
    public TextMesh Time;

    private string _hours;
    private string _minutes;
    private string _seconds;
    private double _remainSeconds;

    public bool IsEngaging;
    public static bool IsEngageValid = false;

    void OnEnable()
    {
        InvokeRepeating("UpdateTime", 0f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void UpdateTime()
    {
        // A bought offer hides the button, but the rest of this pass still runs and updates the
        // text.
        if (GameConsts.TimeOffer == null || GameConsts.TimeOffer.IsBought)
        {
            gameObject.SetActive(false);
            if (GameConsts.TimeOffer == null) return;
        }

        _remainSeconds = (GameConsts.TimeOffer.EndDate - DateTime.UtcNow).TotalSeconds;

        GameUtils.formatTimeHHMM((long) _remainSeconds, ref _hours, ref _minutes, ref _seconds);
        Time.text = string.Format("{0}:{1}:{2}", _hours, _minutes, _seconds);

        // An expired local offer is recorded as used and saved before the button hides.
        if (_remainSeconds <= 0)
        {
            if (Singleton<AnalyticManager>.Instance.IsLocalOffer(GameConsts.TimeOffer.DecisionPoint))
            {
                GameConsts.UsedLocalOffer.Add(GameConsts.TimeOffer.OfferString);
                GameUtils.SaveUsedOffer();
            }

            gameObject.SetActive(false);
        }
    }

    void OnMouseUpAsButton()
    {
        if (IsEngaging == false && GameConsts.TimeOffer != null)
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false, true);
            var offerDialog = AppManager.ShowDialog<DialogDDNAOffer>("prefabs/simulation/DialogDDNAOffer");
            offerDialog.transform.parent.SetParent(Camera.main.transform);
            offerDialog.SetDialogData(GameConsts.TimeOffer, false, false);
            // Blocks further clicks; nothing here sets it back to false.
            IsEngaging = true;
        }
        
    }
}
