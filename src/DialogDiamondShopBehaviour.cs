/*
 * Runs a diamond shop dialog. Init fills the title, pack names, gain amounts and localized prices
 * from shared singletons. The three paid buttons record their pack panel's position and pass the
 * purchase to IAPController. The free button plays a rewarded ad; on success it adds diamonds,
 * saves, refreshes the active scene's counter and shows an alert. Every close path goes hide,
 * destroy, closeAction, then clears Instance, and closeAction either runs the pending end action
 * once or restores the scene's UI. diamondEffectStartPosition, set by the pack buttons, is where
 * ShowDiamondFlyEffect spawns its diamonds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class DialogDiamondShopBehaviour : StaticDialog<DialogDiamondShopBehaviour>
{
    public Text[] txtDiamondGains;
    [SerializeField]
    private Text[] txtPrice;
    public Button buttonReward;

    private Vector3 diamondEffectStartPosition;
    protected override void Init()
    {
        base.Init();
        // The child indices here and below assume a fixed hierarchy: child 1 holds the title and
        // children 2 to 5 are the pack panels.
        Text text = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        text.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, Singleton<GameText>.Instance.TEXT_PREFAB_SHOP_TITLE);
        Text txt;
        // Panels 2 to 5 map to DiamondShopPackNames entries 0 to 3 through i-2.
        for (int i = 2; i < 6; i++)
        {
            txt = AppManager.SafeGetChildComponent<Text>(this.transform, i, 0);
            txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
            AppManager.SafeSetText(txt, Singleton<GameText>.Instance.DiamondShopPackNames[i-2]);
        }
        // This is the label inside the free pack panel's button.
        txt = AppManager.SafeGetChildComponent<Text>(this.transform, 5, 3, 0);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_DIALOG_FREE);


        // txtDiamondGains[i] pairs with diamondIAPList[i], so the list needs at least as many
        // entries as there are texts.
        for (int i = 0; i < txtDiamondGains.Length; i++)
        {
            txtDiamondGains[i].text = GameModel.Instance.diamondIAPList[i].ToString();
        }
        // Prices are written only once the IAP controller has localized prices; otherwise the
        // texts keep their scene content.
        if (MonoSingleton<IAPController>.Instance.localizedPrice.Count > 0)
        {
            for (int i = 0; i < txtPrice.Length; i++)
            {
                txtPrice[i].text = MonoSingleton<IAPController>.Instance.localizedPrice[i];
            }
        }
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Ad readiness is checked only when the dialog is enabled, not again while it stays open.
        buttonReward.interactable = Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreDiamonds);
    }

    public void OnTouchSmallPackButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        // The pack panel's position becomes the origin of the later diamond fly effect.
        diamondEffectStartPosition = transform.GetChild(2).transform.position;
        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseSmallDiamondPack();
    }

    public void OnTouchMediumPackButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        diamondEffectStartPosition = transform.GetChild(3).transform.position;
        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseMediumDiamondPack();
    }

    public void OnTouchBigPackButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        diamondEffectStartPosition = transform.GetChild(4).transform.position;
        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseBigDiamondPack();
    }

    public void OnTouchFreePackButton()
    {
        diamondEffectStartPosition = transform.GetChild(5).transform.position;
        // The first callback handles a completed ad and the second a failed one; both hide and
        // destroy the dialog before alerting.
        Singleton<AdsManager>.Instance.ShowRewardedVideoAds(AdsId.moreDiamonds, () => {
            Singleton<AnalyticManager>.Instance.SetRewardAdsPlayEvent("FREE_DIAMONDS");
            hideWithAction(() =>
            {
                destroy();
                // Index 3 is the free pack's amount, the same value Init shows for the fourth gain
                // text.
                PlayerData.Current.diamond += GameModel.Instance.diamondIAPList[3];
                PlayerData.Save();

                // Only these scene names get a counter refresh; any other scene still gets the
                // diamonds and the alert.
                if(SceneManager.GetActiveScene().name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.updateDiamond(true);
                }
                else if (SceneManager.GetActiveScene().name == "State_Game")
                {
                    MonoSingleton<GameInstanceBehaviour>.Instance.updateDiamond(true);
                    
                }
                // closeAction is used for both alert buttons, so UI restore or the end action
                // waits until the alert is dismissed.
                AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_DESC + ": " + GameModel.Instance.diamondIAPList[3] + " diamonds", closeAction, closeAction);

                Instance = null;
            
            });
        }, () => {
            hideWithAction(() => {
                destroy();
                AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC, closeAction, closeAction);
                Instance = null;
            });
        });
    }

    void InstantiateDiamondEffect()
    {
        GameObject go = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.diamondFly, true);
        // Each diamond is offset by up to 2 units in any direction so the five copies do not
        // stack.
        go.transform.position = diamondEffectStartPosition + UnityEngine.Random.insideUnitSphere * 2f;
        FlyToTargetBehaviour flyScript = go.GetComponent<FlyToTargetBehaviour>();

        // Stays at the origin when the active scene matches neither branch.
        Vector3 targetPosition = Vector3.zero;
        if (SceneManager.GetActiveScene().name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            targetPosition = MonoSingleton<SimulationInstanceBehaviour>.Instance.DiamondChild.position;
        }
        else if (SceneManager.GetActiveScene().name == "State_Game")
        {
            targetPosition = MonoSingleton<GameInstanceBehaviour>.Instance.diamondTransform.position;
        }
        flyScript.SetFlyTo(targetPosition);
        flyScript.SortLayer();
    }

    IEnumerator GetDiamondSuccessEffect()
    {
        // Five diamonds, one every 0.1 seconds, so the burst lasts about half a second.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.1f);
            InstantiateDiamondEffect();
        }
    }

    public void ShowDiamondFlyEffect()
    {
        // The coroutine runs on AppManager, so it keeps going after this dialog is destroyed.
        MonoSingleton<AppManager>.Instance.StartCoroutine(GetDiamondSuccessEffect());
    }

    void closeDialog()
    {
        if (SceneManager.GetActiveScene().name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            // After a purchase offer, no UI is restored in the simulation scenes.
            if (IAPController.source != "PURCHASE_OFFER")
            {
                if (Singleton<DressingRoomBehaviour>.Instance.state != DressingRoomBehaviour.DressingRoomState.ShowShop)
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                }
                else
                {
                    Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                }
            }
        }
        else if (SceneManager.GetActiveScene().name == "State_Game")
        {
            // In the game scene, closing turns off the overlay, hides the resource HUD and
            // re-enables power-up and board touch.
            MonoSingleton<GameInstanceBehaviour>.Instance.black.turnOff();
            MonoSingleton<GameInstanceBehaviour>.Instance.resourceHUD.SetActive(false);
            PowerUpManager.Instance.enableTouchPowerUp(-1);
            BoardBehaviours.Instance.enableBoardTouch();
        }  
    }
    void closeAction()
    {
        // mEndAction is cleared after it runs, so a second close falls back to closeDialog.
        if (mEndAction != null)
        {
            mEndAction();
            mEndAction = null;
        }
        else
        {
            closeDialog();
        }
    }

    public override void OnTouchCloseButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        EndDiamondShop();
    }

    public void EndDiamondShop()
    {

        // destroy runs before closeAction, and Instance is cleared last, inside the hide callback.
        hideWithAction(()=> {
            destroy();
            closeAction();
            Instance = null;
        });

    }
}
