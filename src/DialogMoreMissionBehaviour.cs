/*
 * Reloads the player's missions, which analytics records as RECHARGE_MISSION or reload-mission
 * events, either for a diamond price from GameModel or by watching a rewarded video. Both paid and
 * video routes call refreshFullMode, refresh the simulation's bus, save PlayerData and close
 * through closeDialog. closeDialog destroys the dialog and restores the UI once the hide ends.
 * Every outcome, cancel included, is reported to analytics with the source tag. A caller can set
 * onClose to hear about a cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogMoreMissionBehaviour : Dialog 
{
    public Text txtPrice;
    public Button buttonRewardAds;
    public Action onClose;

    /// <summary>
    /// Tag sent with every reload-mission event; Init resets it to "MANUAL", so a caller must
    /// assign it after Init has run.
    /// </summary>
    [HideInInspector] public string source = "MANUAL";
    
    protected override void Init()
    {
        base.Init();
        
        // Labels are located by child-index paths under the dialog, so reordering the prefab's
        // children changes which Text receives each string.
        Text text = AppManager.SafeGetChildComponent<Text>(this.transform, 1, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_MORE_MISSION_TITLE);
        
        Transform child = transform.GetChild(3);
        text = AppManager.SafeGetChildComponent<Text>(child, 0, 2, 1);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_DIALOG_FREE);
        text = AppManager.SafeGetChildComponent<Text>(child, 0, 1);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_MORE_MISSION_CONTENT_1);

        text = AppManager.SafeGetChildComponent<Text>(child, 1, 1);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_MORE_MISSION_CONTENT_2);
        
        // The shown price and the amount OnBuyClick deducts both come from
        // PURCHASE_MORE_MISSION_DIAMOND_COST, so they match.
        txtPrice.text = GameModel.Instance.PURCHASE_MORE_MISSION_DIAMOND_COST.ToString();
        txtPrice.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        buttonRewardAds.interactable = AdsManager.Instance.GetIsReady(AdsId.moreMission);
        source = "MANUAL";
    }
    
    public override void OnTouchCloseButton()
    {
        SoundController.Instance.playButtonSound();
        
        // closeDialog only starts the hide, so onClose and the CANCEL event run immediately,
        // before the dialog is destroyed.
        closeDialog();
        if (onClose != null)
        {
            onClose();        
        }

        AnalyticManager.Instance.SetReloadMissionEvent("CANCEL", source);
    }

    void closeDialog(Action callback = null)
    {
        // Any callback runs after destroy and showUI, so a callback that hides the UI again, as
        // both video outcomes do, has the last word.
        hideWithAction(() =>
        {
            destroy();
            SimulationInstanceBehaviour.Instance.showUI();
            if (callback != null)
            {
                callback();
                callback = null;            
            }
        });
    }

	public void OnBuyClick() 
	{
		SoundController.Instance.playButtonSound();
        var diamondCost = GameModel.Instance.PURCHASE_MORE_MISSION_DIAMOND_COST;

        // The >= check lets an exact balance buy, leaving zero diamonds.
        if (PlayerData.Current.diamond >= diamondCost) 
        {
            OnPurchaseSuccess(diamondCost);
           
        }
        else
        {
            OnPurchaseFail(); 
        }
	}
    
    public void OnWatchVideoClick()
    {
        SoundController.Instance.playButtonSound();
        
        // The first lambda is the reward path and the second the failure path; each closes the
        // dialog, hides the UI, and shows an alert whose buttons restore it.
        AdsManager.Instance.ShowRewardedVideoAds(AdsId.moreMission, ()=>
        {
            // Analytics events are sent before missions reload and the save happens.
            AnalyticManager.Instance.SetReloadMissionEvent("VIDEOS_ADS", source);
            AnalyticManager.Instance.SetRewardAdsPlayEvent("RECHARGE_MISSION");
            
            GameModel.Instance.refreshFullMode();
            SimulationInstanceBehaviour.Instance.refreshBus();
            PlayerData.Save ();
            
            closeDialog(() =>
            {
                SimulationInstanceBehaviour.Instance.hideUI(false, true);
                AppManager.ShowAlert (
                    GameText.Instance.TEXT_REWARD_TITLE, 
                    GameText.Instance.TEXT_REWARD_MISSION_DESC,
                    () => {
                        SimulationInstanceBehaviour.Instance.showUI();
                    }, 
                    () => {
                        SimulationInstanceBehaviour.Instance.showUI();
                    });   
            });
        } , () =>
        {
            closeDialog(() =>
            {
                SimulationInstanceBehaviour.Instance.hideUI(false, true);
                AppManager.ShowAlert (
                    GameText.Instance.TEXT_REWARD_FAILED_TITLE, 
                    GameText.Instance.TEXT_REWARD_FAILED_DESC,
                    () => {
                        SimulationInstanceBehaviour.Instance.showUI();
                    }, 
                    () => {
                        SimulationInstanceBehaviour.Instance.showUI();
                    });   
            });
        });
    }
    /// <summary>
    /// Diamonds are deducted and the counter refreshed, missions reload, the dialog starts closing,
    /// data is saved, and the DIAMOND event is sent last.
    /// </summary>
    private void OnPurchaseSuccess (int diamondCost) 
	{
        AnalyticManager.Instance.SetDiamondUseEvent(diamondCost, "RECHARGE_MISSION", "NONE", "NONE");

		PlayerData.Current.diamond -= diamondCost;
		SimulationInstanceBehaviour.Instance.updateDiamond(true);

		GameModel.Instance.refreshFullMode();
		SimulationInstanceBehaviour.Instance.refreshBus();

		closeDialog();
		PlayerData.Save ();
        AnalyticManager.Instance.SetReloadMissionEvent("DIAMOND", source);
	}
    
    void OnPurchaseFail ()
    {
		hideWithAction (() => {
			destroy ();
            // Yes opens the diamond shop dialog and sets IAPController.source to
            // "RECHARGE_MISSION"; the other two callbacks restore the UI. This dialog is already
            // destroyed, so nothing returns to it.
            AppManager.ShowYesNo (GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
                GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
                () => {
                    AppManager.ShowDialog("prefabs/simulation/DialogDiamondShop");
                    IAPController.source = "RECHARGE_MISSION";
                },()=> {
                    SimulationInstanceBehaviour.Instance.showUI();
                },()=> {
                    SimulationInstanceBehaviour.Instance.showUI();
                },
                GameText.Instance.TEXT_DIALOG_YES,
                GameText.Instance.TEXT_DIALOG_NO);
        });
    }
}
