/*
 * Diamond shop panel with three packs bought through IAPController and a fourth granted by a
 * rewarded ad. Each ButtonArr entry is an overlay Image: showing it blocks its pack's Button and
 * hiding it frees the button. Every purchase attempt first blocks all packs, and they stay blocked
 * until CompleteAction or enableAllButton runs; the free pack is freed only if its ad is ready.
 * Each press records the pack label's position, where the diamond fly effect later starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MoreDiamonds : MonoBehaviour
{
    public Text[] UIPackName;

    [Header("Config")]
    public Text[] txtDiamondGains;
    /// <summary>
    /// Localized store prices, filled only once IAPController has any; there must be no more labels
    /// than prices.
    /// </summary>
    [SerializeField] Text[] txtPrice;

    public Button buttonReward;

    [Header("Button Buy")]
    public Image[] ButtonArr;
    public Text UILabelName;
    public Button BtnNoAds;
    public DialogMoreCoin DialogNoAds;

    public static MoreDiamonds Instance;
    Vector3 StartPositionEffect;

    void Awake()
    {
        Instance = this;
    }

    public void disableAllButton()
    {
        for (int i = 0; i < ButtonArr.Length; i++)
        {
            disableButton(ButtonArr[i]);
        }
    }

    public void enableAllButton()
    {
        for (int i = 0; i < ButtonArr.Length; i++)
        {
            // Index 3 is the free pack: with no moreDiamonds ad loaded, it stays blocked while the
            // others are freed.
            if(i != 3 || (i == 3 && Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreDiamonds)))
                enableButton(ButtonArr[i]);
        }
    }

    protected virtual void disableButton(Image button)
    {
        // Shows the overlay and turns off the Button above it; the catch ignores an overlay with
        // no Button found.
        button.gameObject.SetActive(true);
        try
        {
            button.GetComponentInParent<Button>().interactable = false;
        }
        catch { }
    }

    protected virtual void enableButton(Image button)
    {
        button.gameObject.SetActive(false);
        try
        {
            button.GetComponentInParent<Button>().interactable = true;
        }
        catch { }
    }

    public void ShowThankYou()
    {
    }
    // Use this for initialization
    protected void Start()
    {
        for (int i = 0; i < txtDiamondGains.Length; i++)
        {
            // Pack amounts come straight from diamondIAPList, one entry per label in order.
            txtDiamondGains[i].text = GameModel.Instance.diamondIAPList[i].ToString();
        }

        if(MonoSingleton<IAPController>.Instance.localizedPrice.Count > 0)
        {
            for (int i = 0; i < txtPrice.Length; i++)
            {
                txtPrice[i].text = MonoSingleton<IAPController>.Instance.localizedPrice[i];
            }
        }
            
    }

    protected void OnEnable()
    {
        for (int i = 0; i < UIPackName.Length; i++)
        {
            UIPackName[i].text = Singleton<GameText>.Instance.DiamondShopPackNames[i];
        }

        buttonReward.interactable = Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreDiamonds);

        if (buttonReward.interactable)
        {
            enableButton(ButtonArr[3]);
            BtnNoAds.gameObject.SetActive(false);
        }
        else
        {
            disableButton(ButtonArr[3]);
            BtnNoAds.gameObject.SetActive(true);
        }

        // Prices are refreshed on every enable as well as in Start, so prices that arrive later
        // appear once the panel reopens.
        if (MonoSingleton<IAPController>.Instance.localizedPrice.Count > 0)
        {
            for (int i = 0; i < txtPrice.Length; i++)
            {
                txtPrice[i].text = MonoSingleton<IAPController>.Instance.localizedPrice[i];
            }
        }

        UILabelName.text = Singleton<GameText>.Instance.TEXT_TITLE_MORE_DIAMONDS;
    }

    public void OnTouchSmallPackButton()
    {
        StartPositionEffect = txtDiamondGains[0].transform.position;
        Singleton<SoundController>.Instance.playButtonSound();

        // Blocks every pack so that a second purchase cannot start while this one runs; nothing
        // here unblocks them.
        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseSmallDiamondPack();
    }

    public void OnTouchMediumPackButton()
    {
        StartPositionEffect = txtDiamondGains[1].transform.position;
        Singleton<SoundController>.Instance.playButtonSound();

        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseMediumDiamondPack();

    }

    public void OnTouchBigPackButton()
    {
        StartPositionEffect = txtDiamondGains[2].transform.position;
        Singleton<SoundController>.Instance.playButtonSound();

        disableAllButton();
        MonoSingleton<IAPController>.Instance.purchaseBigDiamondPack();
    }

    public void OnTouchFreePackButton()
    {
        StartPositionEffect = txtDiamondGains[3].transform.position;

        Singleton<AdsManager>.Instance.ShowRewardedVideoAds(AdsId.moreDiamonds, () => { // Success
            Singleton<AnalyticManager>.Instance.SetRewardAdsPlayEvent("FREE_DIAMONDS");

            // Grants row 3 of diamondIAPList and saves; the counters are refreshed only in the
            // simulation or game scenes.
            PlayerData.Current.diamond += GameModel.Instance.diamondIAPList[3];
            PlayerData.Save();
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation"
            || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky")
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game")
            {
                MonoSingleton<GameInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
            }

            // Unblocks the packs before the fly effect starts. A failed ad also unblocks them,
            // through either alert button.
            CompleteAction();
            ShowDiamondFlyEffect();
        }, () => { // Fail
            AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC, CompleteAction, CompleteAction);
        });
    }

    public void OnTouchNoAds()
    {
        DialogNoAds.InitNoAds(null, null);
    }
    void InstantiateDiamondEffect(Vector3 positionStart)
    {
        GameObject obj = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.diamondFly);
        // A pooled diamond is placed within 2 units of the start; outside the simulation and game
        // scenes it flies to the world origin.
        obj.transform.position = positionStart + UnityEngine.Random.insideUnitSphere * 2f;
        FlyToTargetBehaviour mscript = obj.GetComponent<FlyToTargetBehaviour>();

        Vector3 targetPos = Vector3.zero;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation"
            || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            targetPos = MonoSingleton<SimulationInstanceBehaviour>.Instance.DiamondChild.position;
        }

        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game")
        {
            targetPos = MonoSingleton<GameInstanceBehaviour>.Instance.diamondTransform.position;
        }

        mscript.SetFlyTo(targetPos);
        mscript.SortLayer();
    }

    public void CompleteAction()
    {
        enableAllButton();
    }

    public void OnDestroy()
    {
        Instance = null;
    }

    IEnumerator GetDiamondSuccessEffect(Vector3 positionStart)
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.1f);
            InstantiateDiamondEffect(positionStart);
        }
    }

    public void ShowDiamondFlyEffect()
    {
        // StartPositionEffect is a Vector3 passed by value, so a later press does not move
        // diamonds already in flight; five diamonds spawn 0.1 s apart.
        MonoSingleton<AppManager>.Instance.StartCoroutine(GetDiamondSuccessEffect(StartPositionEffect));
    }
}
