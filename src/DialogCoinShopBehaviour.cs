/*
 * Sells coin packs for diamonds, or grants a free pack after a rewarded video, and then restores
 * whichever screen opened the dialog. Each row of GameModel.Instance.coinIAPList is one pack:
 * index 0 is its diamond cost and the player's Level indexes the coins it gives. A pack button
 * records the analytics type and the start point for the coin effect, then purchaseCoin sends the
 * call to OnPurchaseSuccess or OnPurchaseFail. Success updates PlayerData, posts OnEarnCoins,
 * flies five coins and hides the dialog. The inherited mEndAction is run instead of the UI restore
 * when set, and is cleared after use.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogCoinShopBehaviour : Dialog
{
    /// <summary>
    /// Entry i shows row i of coinIAPList, so this array must not be longer than that list.
    /// </summary>
    public Text[] txtCoinGains;
    public Button butonReward;

    /// <summary>
    /// Where the dialog was opened from. It suppresses the UI restore in closeDialog when
    /// "PURCHASE_OFFER", and picks the environment label for analytics when "UNLOCK_GARDEN".
    /// </summary>
    [HideInInspector] public string source;
    [HideInInspector] public string type;

    /// <summary>
    /// Set by each pack button. The fly coroutine waits 0.1 s before its first spawn, so assigning
    /// it after purchaseCoin still takes effect.
    /// </summary>
    private Vector3 coinEffectStartPosition;

    protected override void Init()
    {
        base.Init();
        // Child 1's first child is the title text. Children 2 to 5 are the four packs, with the
        // free pack at child 5.
        var text = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        text.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, Singleton<GameText>.Instance.TEXT_PREFAB_SHOP_TITLE);
        // Maps child i to pack name i - 2, so child 2 gets name 0 and child 5 gets name 3.
        for (int i = 2; i < 6; i++)
        {
            var txtName = AppManager.SafeGetChildComponent<Text>(transform, i);
            txtName.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
            AppManager.SafeSetText(txtName, Singleton<GameText>.Instance.CoinShopPackNames[i - 2]);
        }
        var txtFree = AppManager.SafeGetChildComponent<Text>(transform, indexchild: 5, indexgrandchild: 3);
        txtFree.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txtFree, Singleton<GameText>.Instance.TEXT_DIALOG_FREE);

        // Shows what each pack gives at the current level, not its cost at index 0.
        for (var i = 0; i < txtCoinGains.Length; i++)
        {
            txtCoinGains[i].text = GameModel.Instance.coinIAPList[i][PlayerData.Current.Level].ToString();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Readiness is checked only when the dialog is enabled. An ad that becomes ready later
        // leaves the button disabled until the next enable.
        butonReward.interactable = Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreCoins);
    }

    public void OnTouchSmallPackButton()
    {
        type = "PILE_OF_COINS";
        Singleton<SoundController>.Instance.playButtonSound();
        purchaseCoin(GameModel.Instance.coinIAPList[0]);
        coinEffectStartPosition = transform.GetChild(2).transform.position;
    }

    public void OnTouchMediumPackButton()
    {
        type = "BAG_OF_COINS";
        Singleton<SoundController>.Instance.playButtonSound();
        purchaseCoin(GameModel.Instance.coinIAPList[1]);
        coinEffectStartPosition = transform.GetChild(3).transform.position;
    }

    public void OnTouchBigPackButton()
    {
        type = "CHEST_OF_COINS";
        Singleton<SoundController>.Instance.playButtonSound();
        purchaseCoin(GameModel.Instance.coinIAPList[2]);
        coinEffectStartPosition = transform.GetChild(4).transform.position;
    }

    public void OnTouchFreePackButton()
    {
        type = "FREE_COINS";
        Singleton<SoundController>.Instance.playButtonSound();

        coinEffectStartPosition = transform.GetChild(5).transform.position;

        // The free pack costs no diamonds. Its coins come from row 3 at the player's level, and
        // the cost slot of that row is not read here.
        Singleton<AdsManager>.Instance.ShowRewardedVideoAds(AdsId.moreCoins,
            /*success*/
            () =>
            {
                Singleton<AnalyticManager>.Instance.SetRewardAdsPlayEvent("FREE_COINS");

                var mCoinGain = GameModel.Instance.coinIAPList[3][PlayerData.Current.Level];
                OnPurchaseSuccess(coingain: mCoinGain, isReward: true);
            },
            /*skip || fail*/
            () =>
            {
                // On skip or failure the dialog is torn down first. Both alert callbacks then go
                // through closeDialog so the previous UI comes back.
                hideWithAction(() =>
                {
                    destroy();
                    AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC,
                        closeDialog, closeDialog);
                });
            });
    }

    /// <summary>
    /// Restores the simulation UI, or the dressing-room UI when that shop is showing, but only in
    /// the two simulation scenes. It then runs and clears any end action.
    /// </summary>
    void closeDialog()
    {
        var scene = SceneManager.GetActiveScene();
        if (scene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            if (source != "PURCHASE_OFFER")
            {
                if (Singleton<DressingRoomBehaviour>.Instance.state != DressingRoomBehaviour.DressingRoomState.ShowShop)
                {
                    // The HUD is shown only when no other shop is open at this moment.
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(!ShopManager.Instance.IsShopOpening);
                }
                else
                {
                    Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                }
            }
        }

        if (mEndAction != null)
        {
            mEndAction();
            mEndAction = null;
        }
    }

    public override void OnTouchCloseButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        hideWithAction(() =>
        {
            destroy();
            closeDialog();
        });
    }

    /// <summary>
    /// Example: a row {50, 100, 200} at Level 2 costs 50 diamonds and gives 200 coins. With exactly
    /// 50 diamonds the purchase succeeds, since the test is &gt;=.
    /// </summary>
    void purchaseCoin(int[] coinPack)
    {
        // Diamonds the player owns
        var diamondsOwned = PlayerData.Current.diamond;
        // Pay with diamonds
        var mCost = coinPack[0];
        // How many coins do you get
        var mCoinGain = coinPack[PlayerData.Current.Level];

        // Enough diamonds
        if (diamondsOwned >= mCost)
        {
            OnPurchaseSuccess(mCost, mCoinGain);
        }
        // if not enough diamonds
        else
        {
            OnPurchaseFail();
        }
    }

    void InstantiateCoinEffect()
    {
        var coinObject = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.coinFly);
        // Spreads each coin randomly within 2 units of the pressed pack button.
        coinObject.transform.position = coinEffectStartPosition + UnityEngine.Random.insideUnitSphere * 2;
        var coinBehavior = coinObject.GetComponent<FlyToTargetBehaviour>();
        Vector3 targetObject = Vector3.zero;
        var scene = SceneManager.GetActiveScene();
        // Outside the simulation scenes there is no coin counter, so coins fly to the world
        // origin.
        if (scene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            targetObject = MonoSingleton<SimulationInstanceBehaviour>.Instance.CoinChild.position;
        }
        coinBehavior.SetFlyTo(targetObject);
        coinBehavior.SortLayer();
    }

    IEnumerator GetCoinSuccessEffect()
    {
        // Spawns five coins 0.1 s apart. The first spawn comes after a wait, not immediately.
        for (var i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(.1f);
            InstantiateCoinEffect();
        }
    }

    void ShowCoinFlyEffect()
    {
        // Started on AppManager rather than on this dialog, so the coroutine keeps running after
        // the dialog is destroyed.
        MonoSingleton<AppManager>.Instance.StartCoroutine(GetCoinSuccessEffect());
    }

    void OnPurchaseSuccess(int diamondcost = 0, int coingain = 0, bool isReward = false)
    {
        // Reward coins cost nothing, so only paid packs log diamond use.
        if (!isReward)
        {
            Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(diamondcost, "MORE_COINS", "NONE", "NONE");
        }

        // For a reward, diamondcost keeps its default of 0, and this subtraction leaves diamonds
        // unchanged.
        PlayerData.Current.coin += coingain;
        PlayerData.Current.diamond -= diamondcost;

        EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins, coingain);

        var scene = SceneManager.GetActiveScene();
        // The on-screen counters are refreshed only in the two scenes that have them.
        if (scene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond();
        }

        ShowCoinFlyEffect();

        hideWithAction(() =>
        {
            destroy();

            // A caller-supplied end action replaces every UI restore below, the reward alert
            // included.
            if (mEndAction != null)
            {
                mEndAction();
                mEndAction = null;
            }
            else
            {
                // After a paid purchase the previous UI comes back at once. A reward first shows
                // an alert with the coin count, and the UI returns when that alert is closed
                // either way.
                if (!isReward)
                {
                    var scene2 = SceneManager.GetActiveScene();
                    if (scene2.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
                    {
                        if (Singleton<DressingRoomBehaviour>.Instance.state != DressingRoomBehaviour.DressingRoomState.ShowShop)
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                        }
                        else
                        {
                            Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                        }
                    }
                }
                else
                {
                    AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_TITLE,
                            Singleton<GameText>.Instance.TEXT_REWARD_DESC + ": " + coingain + " coins",
                          /*on close*/
                          () =>
                          {
                              if (Singleton<DressingRoomBehaviour>.Instance.state != DressingRoomBehaviour.DressingRoomState.ShowShop)
                              {
                                  MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                              }
                              else
                              {
                                  Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                              }
                          }, () => {
                              if (Singleton<DressingRoomBehaviour>.Instance.state != DressingRoomBehaviour.DressingRoomState.ShowShop)
                              {
                                  MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                              }
                              else
                              {
                                  Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                              }
                          }, "", 4);
                }
            }
        });
        // Saves the new balances right after the hide is requested. It does not wait for the hide
        // callback.
        PlayerData.Save();
        // Free coins are already logged as a rewarded-ad event, so only paid packs send the
        // purchase event.
        if (!isReward)
        {
            //analytics            
            var environment = "NONE";
            string gardenID = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mInfo.mID;
            // Maps known garden IDs to analytics labels. Any other ID keeps "NONE".
            switch (gardenID)
            {
                case "GardenFall":
                    environment = "RED_LEAVES";
                    break;

                case "GardenWinter":
                    environment = "FROZEN BAMBOO";
                    break;

                case "GardenGalaxy":
                    environment = "GALAXY";
                    break;

                case "GardenCandy":
                    environment = "CANDY";
                    break;
            }
            // The environment label is sent only for purchases made from the garden-unlock flow.
            Singleton<AnalyticManager>.Instance.SetCoinPurchasedEvent(type, PlayerData.Current.Level, source, source == "UNLOCK_GARDEN" ? environment : "NONE");
        }
    }

    void OnPurchaseFail()
    {
        // The dialog is destroyed before the prompt appears, so choosing Yes opens the diamond
        // shop in its place.
        hideWithAction(() =>
        {
            destroy();
            AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
                Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
                () =>
                {
                    AppManager.ShowDialog("prefabs/simulation/DialogDiamondShop");
                    // Tags the diamond shop purchase as coming from this coin shop.
                    IAPController.source = "MORE_COINS";
                },
                () => {
                    // The decline callback and the dismiss callback both restore the same UI as
                    // closeDialog. The only difference is that they do not check source.
                    var scene = SceneManager.GetActiveScene();
                    if (scene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
                    {
                        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.ShowShop)
                        {
                            Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                        }
                        else
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                        }
                    }
                },
                () => {
                    var scene = SceneManager.GetActiveScene();
                    if (scene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
                    {
                        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.ShowShop)
                        {
                            Singleton<DressingRoomBehaviour>.Instance.EnableUI();
                        }
                        else
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                        }
                    }
                },
                Singleton<GameText>.Instance.TEXT_DIALOG_YES,
                Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW,
                4);
        });
    }
}
