/*
 * Offers the player 90 units of fish food (the amount added to PlayerData.Current.fish) by three
 * routes: paying GameModel's diamond cost, watching a rewarded video, or asking friends once
 * logged in to Facebook. Each route hides the dialog and does its follow-up work in the callback
 * that runs after the hide finishes. That work is destroying the dialog and then opening the next
 * screen or restoring the simulation UI. The video button is interactable only when the moreFood
 * ad is ready, and the no-ads button is shown exactly when it is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogMoreFoodBehaviour : Dialog 
{
    /// <summary>
    /// Fish added by a diamond purchase and by a watched video alike, so changing it changes both
    /// rewards.
    /// </summary>
    private const int PURCHASE_NUM_OF_FOOD = 90;
    
    public Button btnWatchVideo;
    public Button btnNoAds;
    public Button btnClose;
    public Button btnAskFriends;

    [Header("UI")]
    public Text FreeFood;
    public Text titletxt;
    public Text buytxt;
    public Text askfriendstxt;

    protected override void Init()
    {
        base.Init();
        // Readiness is read in both Init and enable, so the buttons reflect the ad state at each
        // point the dialog is set up or shown again.
        btnWatchVideo.interactable = AdsManager.Instance.GetIsReady(AdsId.moreFood);
        
        if (btnWatchVideo.interactable) btnNoAds.gameObject.SetActive(false);
        else btnNoAds.gameObject.SetActive(true);
    }

    public override void enable() 
    {
        base.enable ();
        btnWatchVideo.interactable = AdsManager.Instance.GetIsReady(AdsId.moreFood);
        
        if (btnWatchVideo.interactable) btnNoAds.gameObject.SetActive(false);
        else btnNoAds.gameObject.SetActive(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Labels are read from GameText.Instance each time the object is enabled, so any change to
        // those values shows on the next enable.
        FreeFood.text = GameText.Instance.TEXT_DIALOG_FREE;
        titletxt.text = GameText.Instance.TEXT_PREFAB_MORE_FOOD_TITLE;
        buytxt.text = GameText.Instance.TEXT_DIALOG_BUY;
        askfriendstxt.text = GameText.Instance.TEXT_BUTTON_ASK_FRIENDS;
    }
    
    public override void OnTouchCloseButton()
    {
        SoundController.Instance.playButtonSound();
        // Destroying the dialog and restoring the UI wait for the hide to finish rather than
        // happening at once.
        hideWithAction(() =>
        {
            destroy ();
            SimulationInstanceBehaviour.Instance.showUI();
        });
    }

	public void OnBuyClick() 
	{
		SoundController.Instance.playButtonSound();
        var diamondCost = GameModel.Instance.PURCHASE_MORE_FOOD_DIAMOND_COST;
        
        // The check uses >=, so a balance equal to the cost succeeds and leaves zero, e.g. 20
        // diamonds at cost 20 ends at 0.
        if (PlayerData.Current.diamond >= diamondCost) 
        {
            OnPurchaseSuccess(diamondCost, PURCHASE_NUM_OF_FOOD);
        }
        else
        {
            OnPurchaseFail();
        }
	}
			
    public void OnWatchVideoClick()
    {
        SoundController.Instance.playButtonSound();
        AnalyticManager.Instance.SetRewardAdsPlayEvent("FREE_FISH");

        // Only a success callback is passed here. On reward, fish are added, the bowl counter is
        // refreshed, and the dialog closes through OnTouchCloseButton, button sound included.
        AdsManager.Instance.ShowRewardedVideoAds(AdsId.moreFood, ()=>
        {
            PlayerData.Current.fish += PURCHASE_NUM_OF_FOOD;
            SimulationInstanceBehaviour.Instance.foodBowl.UpdateFoodNumber(PlayerData.Current.fish);
            OnTouchCloseButton();
        });
    }

    public void OnTouchNoAds()
    {
        // Both alert callbacks reopen this dialog from its prefab, so the player comes back to a
        // fresh instance after reading the notice.
        hideWithAction (() => {
            AppManager.ShowAlert (
                GameText.Instance.TEXT_ADS_NOT_AVAILABLE_TITLE, 
                GameText.Instance.TEXT_ADS_NOT_AVAILABLE_DESC, 
                () => {
                    AppManager.ShowDialog ("prefabs/simulation/DialogMoreFood");
                }, 
                () => {
                    AppManager.ShowDialog ("prefabs/simulation/DialogMoreFood");
                },
                string.Empty, 2);
            
            // Removes the parent object rather than calling destroy(), taking down the container
            // this dialog sits under.
            Destroy (transform.parent.gameObject);
        });
    }
   
    public void OnAskFriendsClick()
    {
        SoundController.Instance.playButtonSound();
        
        // A logged-in user goes straight to the ask-friends dialog; otherwise a yes/no prompt
        // offers to log in first.
        if (SocialController.Instance.isUserLoggedInFacebook ()) 
        {
            hideWithAction (() => {
                destroy ();
                AppManager.ShowDialog ("prefabs/simulation/DialogAskFriends");
            });
        } 
        
        else 
        {
            hideWithAction (() => {
                destroy ();
                AppManager.ShowYesNo (
                    GameText.Instance.TEXT_FACEBOOK_LOGIN_REQUIRE, 
                    GameText.Instance.TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_MAILBOX, 
                    () => {
                        AnalyticManager.Instance.SetSignUpEvent("MAILBOX");
                        // Success opens the ask-friends dialog and failure shows a login error
                        // alert; showUI on the next line runs right after the login starts,
                        // without waiting for either result.
                        SocialController.Instance.loginWithGetSocial(()=>{
                            AppManager.ShowDialog ("prefabs/simulation/DialogAskFriends");        
                        },()=>{
                            AppManager.ShowAlert (
                                GameText.Instance.TEXT_LOGIN_ERROR_TITLE, 
                                GameText.Instance.TEXT_LOGIN_ERROR_MESSAGE);        
                        });
                        SimulationInstanceBehaviour.Instance.showUI();
                    }, 
                    () => {
                        SimulationInstanceBehaviour.Instance.showUI();
                    },
                    () => {SimulationInstanceBehaviour.Instance.showUI();},
                    GameText.Instance.TEXT_DIALOG_OKIE,
                    GameText.Instance.TEXT_PREFAB_EXTEND_POPULATION_LATER);
            });
        }
    }

  	void OnPurchaseSuccess (int diamondCost, int fishGain) 
	{
        AnalyticManager.Instance.SetDiamondUseEvent(diamondCost, "MORE_FISH", "NONE", "NONE");

		// Balances change in memory first, then the diamond and bowl counters refresh, the dialog
		// starts closing, and only then does PlayerData.Save persist the new values.
		PlayerData.Current.diamond -= diamondCost;
		PlayerData.Current.fish += fishGain;
        
		SimulationInstanceBehaviour.Instance.updateDiamond(true);
		SimulationInstanceBehaviour.Instance.foodBowl.UpdateFoodNumber(PlayerData.Current.fish);

        OnTouchCloseButton();
		PlayerData.Save ();
	}

	void OnPurchaseFail ()
	{
		hideWithAction (() => {
			destroy ();
            AppManager.ShowAlert (
                GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
                GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC, 
				() => {
					// Confirming opens the shop on the diamond tab and sets IAPController.source
					// to "FISH"; closing the shop or dismissing the alert restores the simulation
					// UI.
					SimulationInstanceBehaviour.Instance.OpenShop ( OpenShopTo.Diamond, () => {
	                    SimulationInstanceBehaviour.Instance.showUI();
                	});
                IAPController.source = "FISH";
				},() => {
	                SimulationInstanceBehaviour.Instance.showUI();
				});
		});
	}
}
