/*
 * Coin shop panel with three packs that cost diamonds and a fourth that is earned by watching a
 * rewarded ad. Each pack is a row of coinIAPList: element 0 is its diamond price and the element
 * at the player's level is its coin amount. Paid packs confirm through moreCoinDialog into
 * purchaseCoin, which either applies the trade in OnPurchaseSuccess or opens the
 * not-enough-diamond alert in OnPurchaseFail. Each button sets type before buying, and
 * OnPurchaseSuccess reads it for analytics after saving the player data and starting the coin fly
 * effect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class MoreCoins : MonoBehaviour
{
    public Text[] UIPackName;

    /// <summary>
    /// Coin amount labels, one per pack in coinIAPList order; at least four are needed because the
    /// free pack reads index 3 for its effect position.
    /// </summary>
    [Header("Config")]
    public Text[] txtCoinGains;

    public Button butonReward;
    public Image DisableButtonReward;
    /// <summary>
    /// When this equals "UNLOCK_GARDEN", the coin purchase event also reports the current garden.
    /// </summary>
    [HideInInspector] public string source;
    [HideInInspector] public string type;

    public Text UILabelName;

    /// <summary>
    /// The spawn point for the coin fly effect. Each coin reads it as the coin spawns, not when the
    /// effect starts.
    /// </summary>
    private Vector3 coinEffectStartPosition;

    public static MoreCoins Instance;

    public DialogMoreCoin moreCoinDialog;
    public Button BtnNoAds;
    public DialogMoreCoin DialogNoAds;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    protected void Start()
    {
        // Shows each pack's coin amount for the current level; coinIAPList needs at least as many
        // rows as there are labels.
        for (int i = 0; i < txtCoinGains.Length; i++)
        {
            txtCoinGains[i].text = GameModel.Instance.coinIAPList[i][PlayerData.Current.Level].ToString();
        }
    }

    protected void OnEnable()
    {
        for (int i = 0; i < UIPackName.Length; i++)
        {
            UIPackName[i].text = Singleton<GameText>.Instance.CoinShopPackNames[i];
        }

        // Ad readiness is read only here, on each enable. When no ad is ready, the free pack is
        // blocked and the grey overlay and the no-ads button are shown.
        butonReward.interactable = Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreCoins);

        DisableButtonReward.gameObject.SetActive(!butonReward.interactable);

        UILabelName.text = Singleton<GameText>.Instance.TEXT_TITLE_MORE_COINS;


        if (butonReward.interactable)
        {
            BtnNoAds.gameObject.SetActive(false);
        }
        else
        {
            BtnNoAds.gameObject.SetActive(true);
        }

    }
    public void OnTouchSmallPackButton()
    {
        // Shows the pack's price (element 0) and name; nothing is bought until the dialog runs the
        // confirm callback.
        moreCoinDialog.Init(GameModel.Instance.coinIAPList[0][0],
            Singleton<GameText>.Instance.CoinShopPackNames[0],
            () =>
            {
                type = "PILE_OF_COINS";
                Singleton<SoundController>.Instance.playButtonSound();

                purchaseCoin(GameModel.Instance.coinIAPList[0]);
                // This is set after purchaseCoin has started the fly effect. It still takes effect
                // because the effect waits 0.1 s before the first coin reads this field.
                coinEffectStartPosition = txtCoinGains[0].transform.position;
            }
            );
    }

    public void OnTouchMediumPackButton()
    {
        moreCoinDialog.Init(GameModel.Instance.coinIAPList[1][0],
            Singleton<GameText>.Instance.CoinShopPackNames[1],
            () =>
            {
                type = "BAG_OF_COINS";
                Singleton<SoundController>.Instance.playButtonSound();

                purchaseCoin(GameModel.Instance.coinIAPList[1]);
                coinEffectStartPosition = txtCoinGains[1].transform.position;
            }
            );

    }

    public void OnTouchBigPackButton()
    {
        moreCoinDialog.Init(GameModel.Instance.coinIAPList[2][0],
            Singleton<GameText>.Instance.CoinShopPackNames[2],
            () =>
            {
                type = "CHEST_OF_COINS";
                Singleton<SoundController>.Instance.playButtonSound();

                purchaseCoin(GameModel.Instance.coinIAPList[2]);
                coinEffectStartPosition = txtCoinGains[2].transform.position;
            }
            );

    }

    public void OnTouchFreePackButton()
    {
        // Unlike the paid packs there is no diamond check: a watched ad grants the coins for the
        // player's level from row 3.
        type = "FREE_COINS";
        Singleton<SoundController>.Instance.playButtonSound();

        coinEffectStartPosition = txtCoinGains[3].transform.position;

        Singleton<AdsManager>.Instance.ShowRewardedVideoAds(AdsId.moreCoins,() => { // Success
            Singleton<AnalyticManager>.Instance.SetRewardAdsPlayEvent("FREE_COINS");

            // With isReward true and a diamond cost of 0, OnPurchaseSuccess logs neither a diamond
            // use nor a coin purchase.
            int coinAmount = GameModel.Instance.coinIAPList[3][PlayerData.Current.Level];
            OnPurchaseSuccess(0, coinAmount, true);
        }, () => { // Fail
            AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC,
                CompleteAction, CompleteAction);
        });
    }

    private void CompleteAction()
    {
    }

    /// <summary>
    /// For example, with 50 diamonds and a price of 30 the trade succeeds and leaves 20; with a
    /// price of 60 it fails and the balances stay unchanged.
    /// </summary>
    private void purchaseCoin(int[] coinPack)
    {
        int haveDiamondAmount = PlayerData.Current.diamond;
        int diamondCost = coinPack[0];
        int coinGain = coinPack[PlayerData.Current.Level];

       if (haveDiamondAmount >= diamondCost)
        {
            OnPurchaseSuccess(diamondCost, coinGain); // thanh toán thành công
        }
        else
        {
            OnPurchaseFail(); // thông báo không đủ diamond
        }
    }

    void InstantiateCoinEffect()
    {
        GameObject obj = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.coinFly);
        // The coin is taken from the global pool and placed at a random point within 2 units of
        // the start position.
        obj.transform.position = coinEffectStartPosition + UnityEngine.Random.insideUnitSphere * 2f;
        FlyToTargetBehaviour mscript = obj.GetComponent<FlyToTargetBehaviour>();

        // Targets the coin counter of the simulation or game scene; in any other scene the coin
        // flies to the world origin.
        Vector3 targetPos = Vector3.zero;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation"
            || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            targetPos = MonoSingleton<SimulationInstanceBehaviour>.Instance.CoinChild.position;
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game")
        {
            targetPos = ShopManager.Instance.UITextCoins.transform.position;
        }

        mscript.SortLayer();
        mscript.SetFlyTo(targetPos);
    }

    IEnumerator GetCoinSuccessEffect()
    {
        // Spawns five coins 0.1 s apart, about half a second in all.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.1f);
            InstantiateCoinEffect();
        }
    }

    void ShowCoinFlyEffect()
    {
        // Runs on AppManager, so the effect does not stop if this panel is deactivated.
        MonoSingleton<AppManager>.Instance.StartCoroutine(GetCoinSuccessEffect());
    }

    /// <summary>
    /// Greys every child Image; the finally block turns the button off even if tinting throws.
    /// </summary>
    protected virtual void disableButton(Button button)
    {
        Image[] cache = button.GetComponentsInChildren<Image>();
        try
        {
            for (int i = 0; i < cache.Length; i++)
            {
                cache[i].color = Color.grey;
            }
        }
        finally
        {
            button.interactable = false;
        }
    }

    protected virtual void enableButton(Button button)
    {
        Image[] cache = button.GetComponentsInChildren<Image>();
        try
        {
            for (int i = 0; i < cache.Length; i++)
            {
                cache[i].color = Color.white;
            }
        }
        finally
        {
            button.interactable = true;
        }
    }

    private void OnPurchaseSuccess(int diamondcost = 0, int coingain = 0, bool isReward = false) // use diamond để purchase
    {
        if (!isReward)
        {
            Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(diamondcost, "MORE_COINS", "NONE", "NONE");
        }

        // Coins are added and diamonds removed before the counters refresh and the data is saved.
        PlayerData.Current.coin += coingain;
        PlayerData.Current.diamond -= diamondcost;
        EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins, coingain);

        // Any scene other than the two simulation scenes refreshes the counters through
        // GameInstanceBehaviour.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation"
            || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

        }
        else
        {
            MonoSingleton<GameInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        }


        ShowCoinFlyEffect();

        PlayerData.Save();

        if (!isReward)
        {
            string garden = "NONE";
            // The garden is looked up only in the simulation scenes. Elsewhere, for an unknown
            // garden ID, or if the lookup throws, it stays "NONE".
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation"
                || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky")
            {
                try
                {
                    switch (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mInfo.mID)
                    {
                        case "GardenFall":
                            garden = "RED_LEAVES";
                            break;
                        case "GardenWinter":
                            garden = "FROZEN BAMBOO";
                            break;
                        case "GardenGalaxy":
                            garden = "GALAXY";
                            break;
                        case "GardenCandy":
                            garden = "CANDY";
                            break;
                    }
                }
                catch { }

            }

            Singleton<AnalyticManager>.Instance.SetCoinPurchasedEvent(type, PlayerData.Current.Level, source, source == "UNLOCK_GARDEN" ? garden : "NONE");
        }
    }


    private void OnPurchaseFail()
    {
        // While the shop is open, it is faded behind the alert. Each callback checks the shop
        // again because it runs later, when the alert is answered; confirm also moves the shop to
        // its diamond tab.
        if (ShopManager.Instance != null && ShopManager.Instance.IsShopOpening)
        {
            ShopManager.Instance.OpenFade();
        }

        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
            () => // Confirm
            {
                if (ShopManager.Instance != null && ShopManager.Instance.IsShopOpening)
                {
                    ShopManager.Instance.MovingToShop(OpenShopTo.Diamond);
                    ShopManager.Instance.CloseFade();
                }
            },
            () => // Cancel
            {
                if (ShopManager.Instance != null && ShopManager.Instance.IsShopOpening)
                {
                    ShopManager.Instance.CloseFade();
                }
            }, string.Empty, 4, "top");
    }

    public void OnTouchNoAds()
    {
        DialogNoAds.InitNoAds(null, null);
    }
    public void OnDestroy()
    {
        Instance = null;
    }
}
