/*
 * Button handlers for the simulation scene's bottom bar, top bar and side buttons. Each one
 * forwards to shared singletons for sound, analytics, dialogs and panels. Most handlers hide the
 * main UI before they open a shop or dialog, and they rely on a close callback or the opened
 * dialog to call showUI again. Awake sets the static Instance, so it points at whichever instance
 * woke last.
 */
using System;
using TickedPriorityQueue;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SimulationDelegate : MonoBehaviour
{
    public static UI_SimulationDelegate Instance;

    void Awake()
    {
        Instance = this;
    }

    #region UIBottom delegate

    /// <summary>
    /// The button is disabled first so repeated taps cannot start the load twice, and the fish bowl
    /// is saved before the scene is left.
    /// </summary>
    public void OnTouchECards(Button btn)
    {
        btn.interactable = false;
        MonoSingleton<SimulationInstanceBehaviour>.Instance.saveFishBowl();
        Singleton<SoundController>.Instance.playButtonSound();
        Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene("State_eCards", 50);
    }

    public void OnTouchCoinShopButton()
    {
        // Ignored entirely while isStartMoving is true, so no panel or shop changes happen then.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.isStartMoving)
            return;

        // Depending on its state, the dressing room's open panel or shop is closed before the shop
        // appears over it.
        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.AppearPanel)
            Singleton<DressingRoomBehaviour>.Instance.HidePanel();
        else if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.ShowShop)
            Singleton<DressingRoomBehaviour>.Instance.DisableUI();

        MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();
        // The UI is hidden while the shop is open; showUI in the close callback restores it.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        Singleton<SoundController>.Instance.playButtonSound();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Coin, () =>
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
        });
    }

    /// <summary>
    /// Same sequence as the coin shop; the purchase source is set after the shop is opened.
    /// </summary>
    public void OnTouchDiamondShopButton()
    {
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.isStartMoving)
            return;

        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.AppearPanel)
            Singleton<DressingRoomBehaviour>.Instance.HidePanel();
        else if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.ShowShop)
            Singleton<DressingRoomBehaviour>.Instance.DisableUI();

        MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        Singleton<SoundController>.Instance.playButtonSound();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Diamond, () =>
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
        });
        IAPController.source = "DIRECT";
    }

    public void OnTouchWareButton()
    {
        PanelItemBehaviour.Instance.ResetTab();

        // During tutorial phase three, the tap opens the cat panel and advances the tutorial
        // instead of taking the bottom-bar and item-panel path.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorialPhaseThree())
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.openPanelCat();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.FinishFirstTimeTutorialPart();
        }
        else
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.hideBotUI(false, true);
            MonoSingleton<SimulationInstanceBehaviour>.Instance.openPanelItem();
        }
        // The new-item notice and the sound apply in both branches.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.turnOffNotifyNewItem();
        Singleton<SoundController>.Instance.playButtonSound();     
    }

    #endregion
    #region Topbar UI Delegate

    public void OnTouchClosePanelItemButton()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();

        // The tap-inventory reset flag is set only in tutorial phase three; at other times closing
        // just closes the panel.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorialPhaseThree())
            MonoSingleton<SimulationInstanceBehaviour>.Instance.IsResetFirstTimesTutorialTapInventory = true;
    }

    public void OnTouchClosePanelClothButton()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelCloth();
    }

    public void OnTouchOpenPanelClothButton()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.openPanelCloth();
    }

    public void OnTouchShowDialogFreeCat()
    {
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchShowDialogDailyReward()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        // The sound plays on every tap, but the dialog opens only while some daily reward is still
        // unclaimed.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.HaveNotReceivedAllDailyReward())
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowDailyReward();
    }

    public void OnTouchShowDonateBox()
    {
        // An existing donate box blocks a second one; the early return also skips the sound.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox != null)
            return;

        Singleton<SoundController>.Instance.playButtonSound();
        // Uses hideUI with its default arguments, unlike the shop handlers, and opens the item
        // panel before it shows the box.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.openPanelItem();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowDonateBox();
    }

    public void OnTouchShowShopShortcutPanel()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        // Opens the shop on its cats page; the close callback brings the UI back.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Cats, () =>
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
        });
    }

    public void OnTouchCatbook()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowCatbook();
    }
    #endregion
    #region Left Side UI Delegate
    public void OnTouchShowDialogMoreFood()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        Singleton<SoundController>.Instance.playButtonSound();
        // The dialog is loaded by its resource path; nothing in this handler restores the UI.
        AppManager.ShowDialog("prefabs/simulation/DialogMoreFood");
    }

    public void OnTouchGetSocialButton()
    {

        // The tap is logged before the activity view opens.
        Singleton<AnalyticManager>.Instance.SetAlbumTapEvent();
        MonoSingleton<SocialController>.Instance.ShowGetSocialActivityView();
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchInviteFriendButton()
    {
        // Unlike the album button, this handler logs no analytics event.
        MonoSingleton<SocialController>.Instance.ShowInviteFriendView();
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchAchievementButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        Singleton<AchievementController>.Instance.ShowAchievementUI();
        // Logs the shop tap event after the achievements are shown.
        Singleton<AnalyticManager>.Instance.SetShopTapEvent();
    }
    #endregion

    #region Right Side UI Delagate

    public void OnTouchMailBoxButton()
    {
        // Incoming requests are checked on every tap, before the login test.
        ClassSingleton<FBSocialProvider>.Instance.CheckRequestMessage();

        if( MonoSingleton<SocialController>.Instance.isUserLoggedInFacebook())
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMessagePanel();
        }
        else
        {
            // When the user is not logged in, the UI is hidden and a yes/no offer to log in is
            // shown; each of its three callbacks restores the UI.
            MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);

            AppManager.ShowYesNo(
                    Singleton<GameText>.Instance.TEXT_FACEBOOK_LOGIN_REQUIRE,
                    Singleton<GameText>.Instance.TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_MAILBOX,
                    () =>
                    {
                        Singleton<AnalyticManager>.Instance.SetSignUpEvent("MAILBOX");
                        // The showUI below runs right after login is started, not after its
                        // success or failure callback; success re-checks requests and opens the
                        // message panel, and failure shows an error alert.
                        MonoSingleton<SocialController>.Instance.loginWithGetSocial(
                            () =>
                            {
                                ClassSingleton<FBSocialProvider>.Instance.CheckRequestMessage();
                                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMessagePanel();
                            },
                            () =>
                            {
                                AppManager.ShowAlert(
                                    Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_TITLE,
                                    Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_MESSAGE);
                            });

                        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                    },
                    () =>
                    {
                        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                    },
                    () =>
                    {
                        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                    },
                    Singleton<GameText>.Instance.TEXT_DIALOG_OKIE,
                    Singleton<GameText>.Instance.TEXT_PREFAB_EXTEND_POPULATION_LATER);
        }
        

        // Sent in both branches with the current level appended; e.g. level 7 gives "LEVEL_7".
        Singleton<AnalyticManager>.Instance.SetTapMailEvent("LEVEL_"+PlayerData.Current.Level);
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchGetFBRequestButton()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        AppManager.ShowDialog("prefabs/simulation/DialogFBRequests");
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchGetSocialMailButton()
    {
        // The notification center opens only for a user logged in to Facebook; the sound plays
        // either way.
        if( MonoSingleton<SocialController>.Instance.isUserLoggedInFacebook() )
            MonoSingleton<SocialController>.Instance.ShowNotificationCenterView();

        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchReloadBusButton()
    {
        // Uses DisableUI rather than hideUI before the bus dialog.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.DisableUI();
        Singleton<SoundController>.Instance.playButtonSound();
        AppManager.ShowDialog("prefabs/simulation/DialogMoreBus");
    }

    public void OnTouchOptionButton()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
        Singleton<SoundController>.Instance.playButtonSound();
        // The generic ShowDialog returns the dialog's component, which is refreshed as soon as it
        // is shown.
        var dialog=AppManager.ShowDialog<DialogOptionBehaviour>("prefabs/simulation/DialogOption");
        dialog.Refresh();
    }

    public void OnTouchObvofenMoreGame()
    {
        // Opens a store search page; the sound plays after the URL is requested.
        Application.OpenURL("market://search?q=pub:Obvofen+Lab");
        Singleton<SoundController>.Instance.playButtonSound();
    }

    public void OnTouchVeltelioMoreGame()
    {
        // Same as the other store-search handler, with a different search.
        Application.OpenURL("market://search?q=pub:Sample+Publisher");
        Singleton<SoundController>.Instance.playButtonSound();
    }

    #endregion
}
