/*
 * Drives one row of the mission list. Init fills the row's text, reward slots and progress
 * widgets, and wires the waiting button to a shortcut (play, dress or buy a toy) chosen by mission
 * type. ClaimActive then swaps in the ready button, and DoClaim resets the mission's PlayerPrefs
 * counters, sends analytics, posts reward and claim events, plays fly effects and schedules
 * EffectCheck to show the finished mark. A row holds either a MissionItems or a
 * SpecialMissionItems, and IsSpecialLayout, set by Init, tells the other methods which one to
 * read. GameConsts.WaitingForClaim is a shared gate: DoClaim does nothing while it is true, and
 * both DoClaim and DoSkipMission set it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;

public class LayoutControl : MonoBehaviour
{
    #region Inspector Variables

    [Header("UI Text")]
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text claimReadyTitle;
    [SerializeField]
    private Text claimWaitingTitle;

    [Header("Rewards Text")]
    [SerializeField]
    private Text valueDiamondsReward;
    [SerializeField]
    private Text valueFishReward;
    [SerializeField]
    private Text valueExpReward;
    [SerializeField]
    private Text valueCoinReward;
    [SerializeField]
    private Image CheckFinishMission;

    [Header("Mission Type Text")]
    [SerializeField]
    private Text valueProcessFinishNumbers;

    [Header("UI Button")]
    [SerializeField]
    private Button btnClaimReady;
    [SerializeField]
    private Button btnClaimWaiting;

    [Header("UI Another")]
    [SerializeField]
    protected Image IconCollect;
    [Space]
    [SerializeField]
    private Image iconMission;

    [Header("Rewards Another")]
    [SerializeField]
    private RectTransform rectDiamondsReward;
    [SerializeField]
    private RectTransform rectFishesReward;
    [SerializeField]
    private RectTransform rectCoinsReward;
    [SerializeField]
    private RectTransform rectExpReward;

    [Header("Dress Items")]
    [SerializeField]
    private RectTransform[] transFinishItems;
    [SerializeField]
    private Image[] iconFinishItems;
    /// <summary>
    /// Check marks, one for each clothing slot. AddSpriteFinishItems indexes this array up to the
    /// length of the icons array it is given, and UpdateDressItem indexes it up to
    /// transFinishItems.Length, so it needs at least that many entries.
    /// </summary>
    [SerializeField]
    private Image[] iconCheckItems;

    [Header("Transform Process")]
    [SerializeField]
    private Transform processNumbersTrans;
    [SerializeField]
    private Transform processCheckesTrans;
    [SerializeField]
    private Transform processLikeSocial;

    [SerializeField]
    private Transform[] targetsPosition;

    /// <summary>
    /// Init shows at most two rewards, picked in the order diamonds, fish, exp, coins, skipping
    /// zero values.
    /// </summary>
    protected const int maxReward = 2;
    /// <summary>
    /// Count of reward panels shown so far; Init sets it to 0 before placing rewards and uses it
    /// both as the slot index and as the cap check.
    /// </summary>
    protected int currentReward;

    /// <summary>
    /// Init assigns only the field that matches the layout kind and leaves the other one as it was;
    /// IsSpecialLayout tells which one is current.
    /// </summary>
    protected MissionItems items = null;
    protected SpecialMissionItems itemsSpecial = null;

    /// <summary>
    /// Values copied from Init's arguments and sent out unchanged by DoClaim as reward events, even
    /// when zero.
    /// </summary>
    protected int diamondsReward;
    protected int fishReward;
    protected int coinReward;
    /// <summary>
    /// Holds the exp value that Init receives as valueExpReward; DoClaim posts it as OnStarReward
    /// and uses it for the XP fly effect.
    /// </summary>
    protected int starReward;

    /// <summary>
    /// Found in Start; DoClaim calls ShowHUDEffect on it after every claim attempt that gets past
    /// the gate.
    /// </summary>
    protected MissionHud hudMission;

    [SerializeField]
    protected Image ProcessBar;
    public int LayoutID { get; set; }
    public TypeLayout typeLayout { get; set; }
    /// <summary>
    /// Per-row flag, separate from the shared GameConsts.WaitingForClaim: ClaimActive sets it and
    /// DoClaim clears it.
    /// </summary>
    public bool WaitingForClaim { get; set; }
    /// <summary>
    /// Set by DoClaim and DoSkipMission; this class never clears it.
    /// </summary>
    public bool IsFinish { get; set; }

    public MissionItems Items
    {
        get { return items; }
    }
    public SpecialMissionItems ItemsSpecial
    {
        get { return itemsSpecial; }
    }
    [SerializeField]
    private Button Like;
    [SerializeField]
    private Button SkipMission;
    
    [Header("Sprite")]
    [SerializeField]
    private Sprite FacebookButton;
    [SerializeField]
    private Sprite TwitterButton;
    /// <summary>
    /// The waiting button starts with ClaimDeActiveSprite in Init and switches to ClaimActiveSprite
    /// when a Register* method gives it a shortcut action.
    /// </summary>
    [SerializeField]
    private Sprite ClaimActiveSprite;
    [SerializeField]
    private Sprite ClaimDeActiveSprite;
#endregion
#region IBehaviours

    private LoadSpriteFromSpriteHelper loadImage;
    /// <summary>
    /// Lets the first OnEnable pass without the pop-in animation; OnEnable and OnDisable both set
    /// it to false afterwards.
    /// </summary>
    protected bool isFirstTimeToCall = true;
    /// <summary>
    /// Used as the link argument of the Twitter share in DoLike.
    /// </summary>
    private const string URL = "http://www.game-site.example/";
    protected bool IsSpecialLayout = false;
    /// <summary>
    /// One-shot callback run when the app returns from pause; DoLike sets it before sending the
    /// player to an outside app.
    /// </summary>
    System.Action ResumeAction;
    /// <summary>
    /// Finds the shared HUD and sprite helper before UpdateLanguage, so the labels are set once the
    /// row starts. The ready-button handler is attached here rather than in Init, so calling Init
    /// again does not add a second handler.
    /// </summary>
    private void Start()
    {
        if (btnClaimReady)
            btnClaimReady.onClick.AddListener(() => DoClaim());
        hudMission = FindObjectOfType<MissionHud>();
        loadImage        = FindObjectOfType<LoadSpriteFromSpriteHelper>();
        
        UpdateLanguage();
    }
    /// <summary>
    /// Unity calls this with pause false when the app regains focus. The action runs and is then
    /// cleared, so each DoLike posts its event at most once.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (ResumeAction != null)
            {
                ResumeAction();
                ResumeAction = null;
            }
        }
    }
    /// <summary>
    /// Closes the mission HUD through its back-key handler, then moves the simulation to garden 0.
    /// </summary>
    public void Play()
    {
        MissionHud.Instance.OnTouchBackKey();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.MoveToGarden(0);
    }
    /// <summary>
    /// StartLastDress is non-null while DoDressMission runs, so repeated taps do nothing until it
    /// finishes. If there is no current garden, or it is still locked, the view moves to garden 1
    /// first. The coroutine is started on the SimulationInstanceBehaviour singleton, so it runs on
    /// that object and does not stop when this row is disabled.
    /// </summary>
    public void Dress()
    {
        if (StartLastDress == null)
        {
            if (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden == null || !MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mInfo.isUnblock)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.MoveToGarden(1);
            }
            MissionHud.Instance.OnTouchBackKey();

            StartLastDress = MonoSingleton<SimulationInstanceBehaviour>.Instance.StartCoroutine(DoDressMission()); 
        } 
    }
    /// <summary>
    /// Closes the HUD, opens the toy shop, and restores the simulation UI when the shop closes. A
    /// special mission is checked before a normal one, and a purchase coroutine starts only when
    /// the current mission is of type Toy.
    /// </summary>
    public void BuyToy()
    {
        MissionHud.Instance.OnTouchBackKey();
        UI_SimulationDelegate.Instance.OnTouchShowShopShortcutPanel();
        ShopManager.Instance.OpenShop(OpenShopTo.Toy, null, () => { MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true); });
        if (ItemsSpecial != null && ItemsSpecial.missionType == MissionsType.Toy)
        {
            StartCoroutine(DoBuyToy(MissionData.ParseToyTypeToToyID(ItemsSpecial.toyType)));
        }
        else if (Items != null && Items.misionType == MissionsType.Toy)
        {
            StartCoroutine(DoBuyToy(MissionData.ParseToyTypeToToyID(Items.toyType)));
        }
    }
    /// <summary>
    /// Waits half a second, then polls once per frame until ToyShop.Instance exists. It calls
    /// BuyingTheItem on every slot whose item ID equals toyID, not only the first one. It runs on
    /// this row, so it stops if the row is disabled first.
    /// </summary>
    IEnumerator DoBuyToy(string toyID)
    {
        yield return new WaitForSeconds(0.5f);
        while (ToyShop.Instance == null)
        {
            yield return null;
        }
        for (int i = 0; i < ToyShop.Instance.itemsSlot.Count; i++)
        {
            if (ToyShop.Instance.itemsSlot[i].item.ID == toyID)
            {
                ToyShop.Instance.itemsSlot[i].BuyingTheItem();
            }
        }
    }
    /// <summary>
    /// Copied from iconListItems in Init when the row shows a clothing list; DoDressMission reads
    /// it, so Init must have supplied a list before Dress is used.
    /// </summary>
    protected List<ClothesID> itemsClothes;
    /// <summary>
    /// Cats found wearing a mission piece. A cat is added once for each matching piece, so it can
    /// appear more than once.
    /// </summary>
    protected List<MeowBehaviour> meowsWearing;
    /// <summary>
    /// Parallel arrays built from "Slot.Id" strings: clothSlots[i] is the part before the first dot
    /// and clothIds[i] the part after it, for example "Head.hat01" gives "Head" and "hat01".
    /// </summary>
    protected string[] clothSlots;
    protected string[] clothIds;
    Coroutine StartLastDress = null;
    /// <summary>
    /// Waits one second after the garden move and HUD close, then works only if the dressing room
    /// singleton exists. It finds cats that already wear a mission piece, chooses the one wearing
    /// the most expensive such piece, opens the dressing room on that cat, previews every mission
    /// piece and finally clicks slot 0. StartLastDress is cleared at the end on every path, which
    /// lets Dress start it again.
    /// </summary>
    IEnumerator DoDressMission()
    {
        yield return new WaitForSeconds(1f);
        if (Singleton<DressingRoomBehaviour>.Instance != null)
        {
            MeowBehaviour mb = null;
            clothSlots = new string[itemsClothes.Count];
            clothIds = new string[itemsClothes.Count];
            for (int i = 0; i < itemsClothes.Count; i++)
            {
                // Each clothing ID must contain a dot; without one, key[1] throws and ends the
                // coroutine at this point.
                string[] key = itemsClothes[i].ID.Trim().Split('.');
                clothSlots[i] = key[0];
                clothIds[i] = key[1];
            }
            if (meowsWearing == null)
                meowsWearing = new List<MeowBehaviour>();
            else
                meowsWearing.Clear();
            // Visits every cat in every garden and, for each mission piece, compares only the cat
            // property that matches the piece's slot. Since a slot name equals at most one of the
            // four strings, at most one test can succeed for each piece.
            for (int i = 0; i < MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList.Count; i++)
            {
                for(int j = 0; j< MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList[i].meowList.Count;j++)
                {
                    mb = MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList[i].meowList[j];
                    for (int p = 0; p < clothSlots.Length; p++)
                    {
                        bool isWearing = false;
                        if (!string.IsNullOrEmpty(mb.meowProperties.clothFace) && "Face" == clothSlots[p] && mb.meowProperties.clothFace == clothIds[p])
                        {
                            isWearing = true;
                        }
                        if (!string.IsNullOrEmpty(mb.meowProperties.clothHead) && !isWearing && "Head" == clothSlots[p] && mb.meowProperties.clothHead == clothIds[p])
                        {
                            isWearing = true;
                        }
                        if (!string.IsNullOrEmpty(mb.meowProperties.clothNeck) && !isWearing && "Neck" == clothSlots[p] && mb.meowProperties.clothNeck == clothIds[p])
                        {
                            isWearing = true;
                        }
                        if (!string.IsNullOrEmpty(mb.meowProperties.clothWings) && !isWearing && "Wings" == clothSlots[p] && mb.meowProperties.clothWings == clothIds[p])
                        {
                            isWearing = true;
                        }
                        if (isWearing)
                        {
                            meowsWearing.Add(mb);
                        }
                    }
                }   
            }
            // For each wearing cat and each piece, the shop entry is looked up by id and slot when
            // that cat has the piece on, and collected into itemProperties.
            List<ShopItemProperty> itemProperties = new List<ShopItemProperty>();
            ShopItemProperty shopItem = null;
            for (int j = 0; j < meowsWearing.Count; j++)
            {
                for (int i = 0; i < clothSlots.Length; i++)
                {
                    string key = clothSlots[i];
                    switch (key)
                    {
                        case "Head":
                            if (meowsWearing[j].meowProperties.clothHead == clothIds[i])
                            {
                                shopItem = GameModel.Instance.getShopItemWithId(clothIds[i], "Head");
                            }
                            break;
                        case "Neck":
                            if (meowsWearing[j].meowProperties.clothNeck == clothIds[i])
                            {
                                shopItem = GameModel.Instance.getShopItemWithId(clothIds[i], "Neck");
                            }
                            break;
                        case "Face":
                            if (meowsWearing[j].meowProperties.clothFace == clothIds[i])
                            {
                                shopItem = GameModel.Instance.getShopItemWithId(clothIds[i], "Face");
                            }
                            break;
                        case "Wings":
                            if (meowsWearing[j].meowProperties.clothWings == clothIds[i])
                            {
                                shopItem = GameModel.Instance.getShopItemWithId(clothIds[i], "Wings");
                            }
                            break;
             
                    }
                    try
                    {
                        if (shopItem != null)
                            itemProperties.Add(shopItem);
                    }
                    catch
                    {

                    }
                }
              
            }
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            // Picks the piece with the highest Cost. The test is strict, so the first piece of
            // equal cost wins, and the -9999 start lets any real cost replace it. For example,
            // costs 30, 50, 50 choose the first 50.
            if (itemProperties.Count > 0)
            {
                string idShopItem = string.Empty;
                string typeShopItem = string.Empty;
                int currentMaxcost = -9999;
                for (int i = 0; i < itemProperties.Count; i++)
                {
                    if (itemProperties[i].Cost > currentMaxcost)
                    {
                        idShopItem = itemProperties[i].Id;
                        typeShopItem = itemProperties[i].Type.ToString();
                        currentMaxcost = itemProperties[i].Cost;
                    }
                }
                // mb becomes the last cat in meowsWearing whose slot holds the chosen piece. If no
                // piece was found, mb keeps the last cat visited in the garden scan, or null when
                // there are no cats.
                for (int i = 0; i < meowsWearing.Count; i++)
                {
                    switch (typeShopItem)
                    {
                        case "Head":
                            if(meowsWearing[i].meowProperties.clothHead == idShopItem)
                            {
                                mb = meowsWearing[i];
                            }
                            break;
                        case "Neck":
                            if (meowsWearing[i].meowProperties.clothNeck == idShopItem)
                            {
                                mb = meowsWearing[i];
                            }
                            break;
                        case "Wings":
                            if (meowsWearing[i].meowProperties.clothWings == idShopItem)
                            {
                                mb = meowsWearing[i];
                            }
                            break;
                        case "Face":
                            if (meowsWearing[i].meowProperties.clothFace == idShopItem)
                            {
                                mb = meowsWearing[i];
                            }
                            break;          
                    }
                }
                keyValuePairs.Add(typeShopItem, idShopItem);
            }
            if (mb != null)
            {
                // ShowPanel is called for the same cat once per piece, and then that slot is
                // selected and its item shown. Panel loader indices follow Head 0, Face 1, Neck 2,
                // Wings 3.
                for (int i = 0; i < clothSlots.Length; i++)
                {
                    Singleton<DressingRoomBehaviour>.Instance.ShowPanel(mb);
                    string key = clothSlots[i];
                    switch (key)
                    {
                        case "Face":
                            Singleton<DressingRoomBehaviour>.Instance.SelectSlot(ShopType.Face);
                            Singleton<DressingRoomBehaviour>.Instance.listPanelLoader[1].ShowItemWithoutPanel(clothIds[i], clothSlots[i]);
                            break;
                        case "Head":
                            Singleton<DressingRoomBehaviour>.Instance.SelectSlot(ShopType.Head);
                            Singleton<DressingRoomBehaviour>.Instance.listPanelLoader[0].ShowItemWithoutPanel(clothIds[i], clothSlots[i]);
                            break;
                        case "Neck":
                            Singleton<DressingRoomBehaviour>.Instance.SelectSlot(ShopType.Neck);
                            Singleton<DressingRoomBehaviour>.Instance.listPanelLoader[2].ShowItemWithoutPanel(clothIds[i], clothSlots[i]);
                            break;
                        case "Wings":
                            Singleton<DressingRoomBehaviour>.Instance.SelectSlot(ShopType.Wings);
                            Singleton<DressingRoomBehaviour>.Instance.listPanelLoader[3].ShowItemWithoutPanel(clothIds[i], clothSlots[i]);
                            break;
                    }
                }
                Singleton<DressingRoomBehaviour>.Instance.slots[0].OnClickSlot();
            }
        }
        yield return null;
        StartLastDress = null;
    }
    /// <summary>
    /// Handles only normal missions and reads items.social. If the app is missing, the branch shows
    /// an install alert whose two callbacks both restore the simulation UI. Otherwise it logs
    /// analytics, records the mission as waiting for claim, leaves for the outside app and sets
    /// ResumeAction so OnLikeSocial is posted on return.
    /// </summary>
    public void DoLike()
    {
        switch (items.social)
        {
            case MissionValue.LikeSocialType.Facebook:
                Singleton<SoundController>.Instance.playButtonSound();
                if (!ShareApp.IsFacebookAppInstalled())
                {
                    // The Facebook branch closes the HUD through OnCancel and shows the alert
                    // inside its callback. The Twitter branch below instead closes the HUD with
                    // the back key and hides the UI before showing the alert.
                    MissionHud.Instance.OnCancel(() =>
                    {
                        AppManager.ShowAlert(
                          Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE,
                          Singleton<GameText>.Instance.TEXT_ALERT_FACEBOOK_APP_INSTALL,
                        () =>
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                        },
                        () =>
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                        }, string.Empty);
                    });
                    return;
                }
                Singleton<AnalyticManager>.Instance.SetFreeStuffEvent("FACEBOOK");
                // Moves the mission id into waitingForClaimMission only if it is in neither the
                // waiting nor the completed list, so repeated likes add no duplicates. The change
                // is saved before the external page opens.
                if (!PlayerData.Current.waitingForClaimMission.Contains(items.id) && !PlayerData.Current.missionComplete.Contains(items.id))
                {
                    PlayerData.Current.waitingForClaimMission.Add(items.id);
                    PlayerData.Current.CurrentMissionActive.Remove(items.id);
                    PlayerData.Save();
                }
                ShareApp.OpenFanpageFacebook();
                ResumeAction = () =>
                {
                    EventDispatcher.Instance.PostEvent(EventID.OnLikeSocial, MissionValue.LikeSocialType.Facebook);
                };
                break;
            case MissionValue.LikeSocialType.Twitter:
                Singleton<SoundController>.Instance.playButtonSound();
                if (!ShareApp.IsTwitterAppInstalled())
                {
                    MissionHud.Instance.OnTouchBackKey();
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false,true);
                    AppManager.ShowAlert(
                         Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE,
                         Singleton<GameText>.Instance.TEXT_ALERT_TWITTER_APP_INSTALL,
                        () =>
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                        },
                        () =>
                        {
                            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                        }, string.Empty);
                    return;
                }
                Singleton<AnalyticManager>.Instance.SetFreeStuffEvent("TWITTER");
                if (!PlayerData.Current.waitingForClaimMission.Contains(items.id) && !PlayerData.Current.missionComplete.Contains(items.id))
                {
                    PlayerData.Current.waitingForClaimMission.Add(items.id);
                    PlayerData.Current.CurrentMissionActive.Remove(items.id);
                    PlayerData.Save();
                }
                // Shares the localized title and message with an empty third argument and the URL
                // constant as the link.
                ShareApp.Share(
                     ShareApp.ShareAppProvider.TWITTER, 
                     Singleton<GameText>.Instance.TEXT_SHARE_SOCIAL_TITLE, 
                     Singleton<GameText>.Instance.TEXT_SHARE_SOCIAL_MESSAGE, 
                     string.Empty,
                    URL);
                ResumeAction = () =>
                {
                    EventDispatcher.Instance.PostEvent(EventID.OnLikeSocial, MissionValue.LikeSocialType.Twitter);
                };
                break;
        }
    }
    /// <summary>
    /// Returns at once when the claim-ready button is showing. Otherwise it disables and fades the
    /// Like and Skip buttons, marks the row finished, and passes the mission id to
    /// MisionControl.control with true for a special row and false for a normal one.
    /// </summary>
    public void DoSkipMission()
    {
        if(btnClaimReady.gameObject.activeSelf)
        {
            return;
        }
        SkipMission.enabled = false;
        Like.enabled = false;
        Like.image.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.3f);
        SkipMission.image.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.3f);
        // DoClaim returns while this shared flag is true, so setting it here blocks claiming on
        // every row; no code in this class sets it back to false.
        GameConsts.WaitingForClaim = true;
        IsFinish = true;
        if (IsSpecialLayout)
        {
            MisionControl.control.DoSkipMission(ItemsSpecial.id, true);
        }
        else
        {
            MisionControl.control.DoSkipMission(Items.id,false);
        }
    }
    /// <summary>
    /// Relabels both claim buttons. It removes the waiting button's listeners before
    /// AddDescription, so the Register* call made for the mission's type leaves exactly one
    /// shortcut. The description is rebuilt with an empty default, so types that AddDescription
    /// does not handle end up with blank text.
    /// </summary>
    public void UpdateLanguage()
    {
        if (btnClaimReady)
            btnClaimReady.GetComponentInChildren<Text>(true).text = Singleton<GameText>.Instance.MISSION_BUTTON_CLAIM;
        if (btnClaimWaiting)
            btnClaimWaiting.GetComponentInChildren<Text>(true).text = Singleton<GameText>.Instance.MISSION_BUTTON_CLAIM;
        if (btnClaimWaiting)
            btnClaimWaiting.onClick.RemoveAllListeners();
        if (Items != null)
            AddDescription(Items, string.Empty);
        if (ItemsSpecial != null)
            AddDescription(itemsSpecial, string.Empty);
    }

    #endregion

    #region Public Methods


    /// <summary>
    /// Entry point for a normal mission: forwards with no special item and IsSpecialLayout false.
    /// </summary>
    public void Init(MissionItems missionitem, string description,
        Sprite IconMission,
        int processNumbers = 0,
        int valueDiamondReward = 0, int valueFishReward = 0, int valueExpReward = 0,
        int valueCoinReward = 0,
        List<ClothesID> iconListItems = null,
        string TitleClaimBtn = "Claim")
    {
        Init(null, missionitem, description, IconMission, processNumbers, valueDiamondReward, valueFishReward, valueExpReward, valueCoinReward, iconListItems, TitleClaimBtn);
    }
    /// <summary>
    /// Entry point for a special mission: forwards with no normal item and IsSpecialLayout true.
    /// </summary>
    public void Init(SpecialMissionItems missionitem, string description,
      Sprite IconMission,
      int processNumbers = 0,
      int valueDiamondReward = 0, int valueFishReward = 0, int valueExpReward = 0,
      int valueCoinReward = 0,
      List<ClothesID> iconListItems = null,
      string TitleClaimBtn = "Claim")
    {
        Init(missionitem, null, description, IconMission, processNumbers, valueDiamondReward, valueFishReward, valueExpReward, valueCoinReward, iconListItems, TitleClaimBtn, true);
    }
    /// <summary>
    /// Resets the row, then fills it from the chosen mission. The order matters: the waiting
    /// button's listeners, sprite and title are reset before AddDescription, whose Register* calls
    /// may set them again. For a normal row, missionitemNormal must not be null, because its
    /// misionType is read at once.
    /// </summary>
    void Init(SpecialMissionItems missionItemSpecial, MissionItems missionitemNormal, string description,
        Sprite IconMission,
        int processNumbers = 0,
        int valueDiamondReward = 0, int valueFishReward = 0, int valueExpReward = 0,
        int valueCoinReward = 0,
        List<ClothesID> iconListItems = null,
        string TitleClaimBtn = "Claim", bool IsSpecialLayout = false)
    {
        if (CheckFinishMission)
        {
            CheckFinishMission.gameObject.SetActive(false);
            CheckFinishMission.fillAmount = 0;
        }
        btnClaimWaiting.onClick.RemoveAllListeners();
        btnClaimWaiting.image.sprite = ClaimDeActiveSprite;
        claimReadyTitle.text = TitleClaimBtn;
        claimWaitingTitle.text = TitleClaimBtn;
        ProcessBar.fillAmount = 0;
        currentReward = 0;
        this.IsSpecialLayout = IsSpecialLayout;
        if (IsSpecialLayout)
            itemsSpecial = missionItemSpecial;
        else
        {
            items = missionitemNormal;
            if (items.misionType == MissionsType.Like)
            {
                switch (items.social)
                {
                    case MissionValue.LikeSocialType.Facebook:
                        Like.image.sprite = FacebookButton;
                        Like.GetComponentInChildren<Text>(true).text = "Like";
                        break;
                    case MissionValue.LikeSocialType.Twitter:
                        Like.image.sprite = TwitterButton;
                        Like.GetComponentInChildren<Text>(true).text = "Tweet";
                        break;
                }
                processLikeSocial.gameObject.SetActive(true);

                Like.image.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
                Like.enabled = true;
                SkipMission.image.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
                SkipMission.enabled = true;
                SkipMission.GetComponentInChildren<Text>(true).text = Singleton<GameText>.Instance.TEXT_MISSION_SKIP_BUTTON;
            }
            else
            {
                processLikeSocial.gameObject.SetActive(false);
            }
        }

        if (IconCollect)
        {
            IconCollect.gameObject.SetActive(false);
        }
        iconMission.sprite = IconMission;
        diamondsReward = valueDiamondReward;
        fishReward = valueFishReward;
        coinReward = valueCoinReward;
        starReward = valueExpReward;

        ActiveGameObject(rectDiamondsReward.gameObject, false);
        ActiveGameObject(rectFishesReward.gameObject, false);
        ActiveGameObject(rectExpReward.gameObject, false);
        ActiveGameObject(rectCoinsReward.gameObject, false);

        processCheckesTrans.gameObject.SetActive(false);
        processNumbersTrans.gameObject.SetActive(false);
        // A count above 1 shows the counter at "0/N" and skips the clothing list, so itemsClothes
        // is then not refreshed. With 0 or 1 and a non-null list, the clothing slots are filled
        // instead.
        if (processNumbers > 1)
        {

            processNumbersTrans.gameObject.SetActive(true);
            AddValueProcessNumbers(0, processNumbers);
        }
        else if (iconListItems != null)
        {
            itemsClothes = new List<ClothesID>(iconListItems);
            AddSpriteFinishItems(iconListItems, iconFinishItems);
        }
        // Rewards take slots in the fixed order diamonds, fish, exp, coins, up to maxReward. For
        // example, diamonds 10, fish 0, exp 5 and coins 20 place diamonds in slot 0 and exp in
        // slot 1; coins are not shown because currentReward is already 2, though DoClaim still
        // posts them.
        if (valueDiamondReward > 0 && currentReward < maxReward)
        {
            valueDiamondsReward.text = valueDiamondReward.ToString();
            ActiveGameObject(rectDiamondsReward.gameObject, true);
            AddPositionsRewardUI(currentReward, rectDiamondsReward, targetsPosition);
            currentReward += 1;
        }
        if (valueFishReward > 0 && currentReward < maxReward)
        {
            this.valueFishReward.text = valueFishReward.ToString();
            ActiveGameObject(rectFishesReward.gameObject, true);
            AddPositionsRewardUI(currentReward, rectFishesReward, targetsPosition);
            currentReward += 1;
        }
        if (valueExpReward > 0 && currentReward < maxReward)
        {
            this.valueExpReward.text = valueExpReward.ToString();
            ActiveGameObject(rectExpReward.gameObject, true);
            AddPositionsRewardUI(currentReward, rectExpReward, targetsPosition);
            currentReward += 1;
        }
        if (valueCoinReward > 0 && currentReward < maxReward)
        {
            this.valueCoinReward.text = valueCoinReward.ToString();
            ActiveGameObject(rectCoinsReward.gameObject, true);
            AddPositionsRewardUI(currentReward, rectCoinsReward, targetsPosition);
            currentReward += 1;
        }
        if (IsSpecialLayout)
        {
            AddDescription(itemsSpecial, description);
            if(itemsSpecial.missionType == MissionsType.Collect || itemsSpecial.missionType == MissionsType.Toy)
            {
                // Any exception from setting the collect icon, for example when IconCollect is
                // unassigned, is swallowed, so the rest of Init still runs.
                try
                {
                    IconCollect.sprite = itemsSpecial.iconCollect;
                    if (IconCollect.sprite != null)
                    {
                        IconCollect.gameObject.SetActive(true);
                    }
                    else
                    {
                        IconCollect.gameObject.SetActive(false);
                    }
                }catch { }
            }
        }
        else
            AddDescription(items, description);

        // Tweens the row's scale to 1 over half a second. The row then starts in the waiting state
        // until ClaimActive is called.
        transform.DOScale(1, 0.5f);

        ActiveGameObject(btnClaimWaiting.gameObject, true);
        ActiveGameObject(btnClaimReady.gameObject, false);
    }
    /// <summary>
    /// Chooses localized text by mission type and subtype, falling back to defaultDescription for
    /// any case that is not listed. Dress, Toy, and every Collect subtype except Leaf, Ecards,
    /// EasterEgg and None also give the waiting button a shortcut through a Register* call. Stars
    /// formats its text with items.TotalProcess; the other Collect texts are passed to
    /// string.Format with no arguments.
    /// </summary>
    void AddDescription(SpecialMissionItems items, string defaultDescription = "")
    {
        string desc = defaultDescription;
        switch (items.missionType)
        {
            case MissionsType.Dress:
                RegisterDress();
                desc = Singleton<GameText>.Instance.EASTER_MISSION_3;
                break;
            case MissionsType.Collect:
                switch (items.collectType)
                {
                    case MissionValue.CollectType.Leaf:
                        desc = string.Format(Singleton<GameText>.Instance.SAINT_PATRICK_MISSION_1);
                        break;
                    case MissionValue.CollectType.Ecards:
                        desc = string.Format(Singleton<GameText>.Instance.SAINT_PATRICK_MISSION_3);
                        break;
                    case MissionValue.CollectType.ColorBombs:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.CommonBoxes:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_BOX);                     
                        break;
                    case MissionValue.CollectType.DotsBalls:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);                   
                        break;
                    case MissionValue.CollectType.DotsBells:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.DotsBows:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.DotsBulbs:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.DotsPines:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);                    
                        break;
                    case MissionValue.CollectType.BorderedHeart:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.LegendaryBoxes:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_BOX);
                        break;
                    case MissionValue.CollectType.None:
                        break;
                    case MissionValue.CollectType.RareBoxes:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_BOX);
                        break;
                    case MissionValue.CollectType.SolidBalls:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);                   
                        break;
                    case MissionValue.CollectType.SolidBells:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.SolidBow:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.SolidBulbs:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.SolidPines:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.NormalHeart:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.Stars:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_EARN_STAR,items.TotalProcess);
                        break;
                    case MissionValue.CollectType.StripedBalls:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.StripedBells:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.StripedBows:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.StripedBulbs:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.StripedPines:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.StripedHeart:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.Weaths:
                        RegisterPlay();
                        desc = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_COLLECT_ITEM);
                        break;
                    case MissionValue.CollectType.EasterEgg:
                        desc = Singleton<GameText>.Instance.EASTER_MISSION_1;
                        break;
                }
                break;
            case MissionsType.UnlockGarden:

                switch (items.gardenType)
                {
                    case MissionValue.GardenType.RedLeveasGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_RED_GARDEN;
                        break;
                    case MissionValue.GardenType.FrozenBamBooGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_BAMBOO_GARDEN;
                        break;
                    case MissionValue.GardenType.CandyGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_CANDY_GARDEN;
                        break;
                    case MissionValue.GardenType.GalaxyGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_GALAXY_GARDEN;
                        break;
                }
                break;
            // Every toy type gets the buy shortcut, but only Carrot replaces the description; any
            // other toy keeps the default text.
            case MissionsType.Toy:
                RegisterBuyToy();
                switch (items.toyType)
                {
                    case MissionValue.ToyType.Carrot:
                        desc = Singleton<GameText>.Instance.EASTER_MISSION_2;
                        break;
                }
                break;
        }
        description.text = desc;
    }
    /// <summary>
    /// Adds a listener rather than replacing one, so callers clear btnClaimWaiting first. The
    /// button is then relabelled as a play action and gets the active sprite.
    /// </summary>
    void RegisterPlay()
    {
        btnClaimWaiting.onClick.AddListener(()=> Play());
        claimWaitingTitle.text = Singleton<GameText>.Instance.TEXT_PREFAB_BUS_INFO_PLAY;
        btnClaimWaiting.image.sprite = ClaimActiveSprite;
    }
    /// <summary>
    /// Same pattern as RegisterPlay, but the listener opens the dressing-room flow through Dress.
    /// </summary>
    void RegisterDress()
    {
        btnClaimWaiting.onClick.AddListener(() => Dress());
        claimWaitingTitle.text = Singleton<GameText>.Instance.DRESS_BUTTON;
        btnClaimWaiting.image.sprite = ClaimActiveSprite;
    }
    /// <summary>
    /// Same pattern, but the listener runs BuyToy and the label is the fixed text "BUY".
    /// </summary>
    void RegisterBuyToy()
    {
        btnClaimWaiting.onClick.AddListener(() => BuyToy());
        claimWaitingTitle.text = "BUY";
        btnClaimWaiting.image.sprite = ClaimActiveSprite;
    }
    /// <summary>
    /// Builds the description for a normal mission, usually inserting items.totalProcess into the
    /// text. Dress, Fishing, LevelUp and Toy also register a waiting-button shortcut; the other
    /// types leave the button in the inactive state Init gave it.
    /// </summary>
    void AddDescription(MissionItems items, string defaultDescription = "")
    {
        string desc = defaultDescription;


        switch (items.misionType)
        {
            case MissionsType.EarnCoins:
                desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_EARN_COIN, items.totalProcess);
                break;
            case MissionsType.Dress:
                RegisterDress();
                desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_DRESS;
                break;
            case MissionsType.FeedCats:
                desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_FEED_CATS, items.totalProcess);
                break;
            case MissionsType.Fishing:
                desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_FISHING, items.totalProcess);
                RegisterPlay();
                break;
            case MissionsType.LevelUp:
                RegisterPlay();
                // Shows the next level, so a mission with level 4 reads as reaching level 5.
                desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_LEVELUP, items.level + 1);
                break;
            case MissionsType.TapCat:
                desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_TAP_CATS, items.totalProcess);
                break;
            case MissionsType.TookPhotos:
                switch (items.tookPhotoType)
                {
                    case MissionValue.TookPhotoType.ChasingCat:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_CHASING_CATS;
                        break;
                    case MissionValue.TookPhotoType.GiantCats:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_GIANT_CATS;
                        break;
                    case MissionValue.TookPhotoType.SleepingCat:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_SLEEPING_CATS;
                        break;
                    case MissionValue.TookPhotoType.TalkingCat:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_TALKING_CATS;
                        break;
                    case MissionValue.TookPhotoType.EattingCat:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_EATING_CATS;
                        break;
                    case MissionValue.TookPhotoType.hungryCat:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_HUNGRY_CATS;
                        break;
                }
                // A photo mission that needs a share gets a fixed suffix naming the two networks
                // after the localized text.
                if (items.requireSharephoto)
                {
                    desc += " (Facebook/Twitter).";
                }
                break;
            case MissionsType.Toy:
                RegisterBuyToy();
                switch (items.toyType)
                {
                    case MissionValue.ToyType.Bone:
                        // A count of 1 or less picks the singular text (_1) and anything higher
                        // picks the plural text (_2); for example, 3 bones uses the _2 text with 3
                        // inserted. The same rule applies to every toy and unbox case below.
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_BONE_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_BONE_2, items.totalProcess);
                        break;
                    case MissionValue.ToyType.Chili:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_CHILI_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_CHILI_2, items.totalProcess);
                        break;
                    case MissionValue.ToyType.GiantDonut:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_GIAN_CAT_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_GIAN_CAT_2, items.totalProcess);
                        break;
                    case MissionValue.ToyType.Mouse:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_MOUSE_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_USE_TOY_MOUSE_2, items.totalProcess);
                        break;
                }
                break;
            case MissionsType.Unbox:
                switch (items.unboxType)
                {
                    case MissionValue.UnboxType.CommonBox:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_COMMONBOX_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_COMMONBOX_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.Face:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_FACE_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_FACE_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.Hat:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_HAT_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_HAT_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.LegenDary:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_LENGENDBOX_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_LENGENDBOX_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.Neck:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_NECK_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_NECK_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.Wing:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_WINGS_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_WINGS_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.RareBox:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_RAREBOX_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_RAREBOX_2, items.totalProcess);
                        break;
                    case MissionValue.UnboxType.Time:
                        if (items.totalProcess <= 1)
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_TIME_1, items.totalProcess);
                        else
                            desc = string.Format(Singleton<GameText>.Instance.MISSION_DESCRIPTION_UNBOX_TIME_2, items.totalProcess);
                        break;
                }
                break;
            case MissionsType.UnlockGarden:

                switch (items.gardenType)
                {
                    case MissionValue.GardenType.RedLeveasGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_RED_GARDEN;
                        break;
                    case MissionValue.GardenType.FrozenBamBooGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_BAMBOO_GARDEN;
                        break;
                    case MissionValue.GardenType.CandyGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_CANDY_GARDEN;
                        break;
                    case MissionValue.GardenType.GalaxyGarden:
                        desc = Singleton<GameText>.Instance.MISSION_DESCRIPTION_GALAXY_GARDEN;
                        break;
                }
                break;
            // Only the text is set here; the Like button's sprite, label and state are set in
            // Init.
            case MissionsType.Like:
                switch (items.social)
                {
                    case MissionValue.LikeSocialType.Facebook:
                        desc = Singleton<GameText>.Instance.TEXT_MISSION_FACEBOOK;
                        break;
                    case MissionValue.LikeSocialType.Twitter:
                        desc = Singleton<GameText>.Instance.TEXT_MISSION_TWEETER;
                        break;
                }
                break;
        }
        description.text = desc;
    }
    /// <summary>
    /// Tweens the bar to current / total over 0.2 seconds and writes the count as text; for
    /// example, 3 of 4 gives a fill of 0.75 and "3/4". Init calls it only with totals above 1. With
    /// floats, a total of 0 gives NaN or infinity instead of an exception.
    /// </summary>
    public void AddValueProcessNumbers(int currentValue, int totalValue)
    {
        ProcessBar.DOFillAmount(((float)currentValue / (float)totalValue), 0.2f);
        valueProcessFinishNumbers.text = currentValue + "/" + totalValue;
    }
    /// <summary>
    /// IdList holds worn piece ids separated by colons, for example "Head.hat01:Neck.bow02". All
    /// check marks are hidden first. Each worn id that matches a mission piece, trimmed and
    /// ignoring case, turns on the check of the slot with the same name, as set by
    /// AddSpriteFinishItems.
    /// </summary>
    public void UpdateDressItem(string IdList)
    {
        int matchedCount = 0;

        string[] wornIds = IdList.Trim().Split(':');
        for (int i = 0; i < transFinishItems.Length; i++)
        {
            iconCheckItems[i].gameObject.SetActive(false);
        }
        List<ClothesID> ids = new List<ClothesID>();
        if (IsSpecialLayout)
            ids.AddRange(itemsSpecial.clothesID);
        else
            ids.AddRange(items.clothesID);
        for (int i = 0; i < wornIds.Length; i++)
        {
            if (ids.Exists((ClothesID vids) => { return vids.ID.Trim().ToLower() == wornIds[i].Trim().ToLower(); }))
            {
                for (int j = 0; j < transFinishItems.Length; j++)
                {
                    if (transFinishItems[j].name.Trim().ToLower() == wornIds[i].Trim().ToLower())
                    {
                        iconCheckItems[j].gameObject.SetActive(true);
                    }
                }
                // Counts matched worn ids and stops once the count reaches the number of mission
                // pieces. For example, with two pieces and three worn ids whose first two match,
                // the third id is never checked. A worn id listed twice counts twice.
                matchedCount += 1;
            }
            if (matchedCount >= ids.Count)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Places a reward panel on one given target.
    /// </summary>
    public void AddPositionsRewardUI(RectTransform rewardUI, Transform targetPosition)
    {
        AddPositionsRewardUI(0, rewardUI, targetPosition, null);
    }
    /// <summary>
    /// Places a reward panel on the indexed entry of a target array.
    /// </summary>
    public void AddPositionsRewardUI(int indexArray, RectTransform rewardUI, Transform[] targetsPosition)
    {
        AddPositionsRewardUI(indexArray, rewardUI, null, targetsPosition);
    }
    /// <summary>
    /// A single target takes priority over the array. An index outside the array, or a null array,
    /// leaves the panel where it is; for example, index 2 with two targets changes nothing.
    /// </summary>
    public void AddPositionsRewardUI(int indexArray, RectTransform rewardUI, Transform targetPosition, Transform[] targetsPosition)
    {
        if (targetPosition != null)
        {
            rewardUI.localPosition = targetPosition.localPosition;
        }
        else
        {
            if (targetsPosition == null)
            {
                return;
            }
            if (indexArray < targetsPosition.Length)
                rewardUI.localPosition = targetsPosition[indexArray].localPosition;
        }
    }
    /// <summary>
    /// Fills min(id.Count, icons.Length) slots and hides the rest. For example, 3 ids and 4 icons
    /// fill slots 0 to 2 and hide slot 3. The icons array only sets how many slots are visited:
    /// each sprite goes onto the first child Image of the matching transFinishItems entry, looked
    /// up with the id part and then the slot part.
    /// </summary>
    public void AddSpriteFinishItems(List<ClothesID> id, Image[] icons)
    {
        try
        {
            int size = id.Count <= icons.Length ? id.Count : icons.Length;

            for (int i = 0; i < icons.Length; i++)
            {
                if (i < size)
                {
                    string[] key = id[i].ID.Trim().Split('.');
                    transFinishItems[i].transform.GetChild(0).GetComponent<Image>().sprite = Singleton<LoadSprite>.Instance.GetSprite(key[1],key[0]);
                    // The slot is renamed to "Slot.Id" so UpdateDressItem can find it by name.
                    transFinishItems[i].name = key[0] + "." + key[1];
                    transFinishItems[i].gameObject.SetActive(true);
                }
                else
                {
                    transFinishItems[i].gameObject.SetActive(false);
                }
                iconCheckItems[i].gameObject.SetActive(false);
            }
            if (size > 0)
            {
                processCheckesTrans.gameObject.SetActive(true);
            }
        }
        catch (UnityException)
        {
        }
    }
    #endregion

    #region Monobehavours

    private List<Transform> childIcon = new List<Transform>();


    /// <summary>
    /// Shows or hides the GameObject passed in; the parameter hides the component's own gameObject
    /// property, so the row itself is not affected.
    /// </summary>
    public void ActiveGameObject(GameObject gameObject, bool value)
    {
        gameObject.SetActive(value);
    }

    /// <summary>
    /// Swaps the waiting button for the ready button. For a normal Like mission it also disables
    /// and fades the Like and Skip buttons; a special row gets no extra changes.
    /// </summary>
    public void ClaimActive()
    {
        ActiveGameObject(btnClaimWaiting.gameObject, false);
        ActiveGameObject(btnClaimReady.gameObject, true);
        if(IsSpecialLayout)
        {

        }
        else  if (Items.misionType == MissionsType.Like)
        {
            Like.image.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.3f);
            Like.enabled = false;

            SkipMission.image.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.3f);
            SkipMission.enabled = false;
        }
        WaitingForClaim = true;
    }

    /// <summary>
    /// Does nothing while the shared claim gate is set. Otherwise it marks the row finished, plays
    /// the button sound and gets the mission type from whichever item is current. The main work
    /// runs inside a catch-all, so a failure skips the remaining steps, but ShowHUDEffect at the
    /// end still runs.
    /// </summary>
    public void DoClaim()
    {
        if (GameConsts.WaitingForClaim)
            return;
        IsFinish = true;
        Singleton<SoundController>.Instance.playButtonSound();
        MissionsType missionType = MissionsType.None;
        if (IsSpecialLayout)
            missionType = itemsSpecial.missionType;
        else
            missionType = items.misionType;
        try
        {
            int time = 0;
            // Reads the stored time counter for the mission type to send to analytics. Collect has
            // no read here, so its time stays 0 even though its counter is reset below.
            switch (missionType)
            {
                case MissionsType.EarnCoins:
                    time = PlayerPrefs.GetInt("CurrentTimeEarnCoins");
                    break;
                case MissionsType.Dress:
                    time = PlayerPrefs.GetInt("CurrentTimeDress");
                    break;
                case MissionsType.FeedCats:
                    time = PlayerPrefs.GetInt("CurrentFeedCats");
                    break;
                case MissionsType.Fishing:
                    time = PlayerPrefs.GetInt("CurrentTimeFishing");
                    break;
                case MissionsType.LevelUp:
                    time = PlayerPrefs.GetInt("CurrentTimeLevelUp");
                    break;
                case MissionsType.TapCat:
                    time = PlayerPrefs.GetInt("CurrentTimeTapCat");
                    break;
                case MissionsType.TookPhotos:
                    time = PlayerPrefs.GetInt("CurrentTimeTookPhoto");
                    break;
                case MissionsType.Toy:
                    time = PlayerPrefs.GetInt("CurrentTimeToy");
                    break;
                case MissionsType.Unbox:
                    time = PlayerPrefs.GetInt("CurrentTimeUnbox");
                    break;
                case MissionsType.UnlockGarden:
                    time = PlayerPrefs.GetInt("CurrentTimeUnlockGarden");
                    break;
            }
            switch (missionType)
            {
                case MissionsType.EarnCoins:
                    PlayerPrefs.SetInt("CurrentTimeEarnCoins", 0);
                    break;
                case MissionsType.Dress:
                    PlayerPrefs.SetInt("CurrentTimeDress", 0);
                    break;
                case MissionsType.FeedCats:
                    PlayerPrefs.SetInt("CurrentFeedCats", 0);
                    break;
                case MissionsType.Fishing:
                    PlayerPrefs.SetInt("CurrentTimeFishing", 0);
                    break;
                case MissionsType.LevelUp:
                    PlayerPrefs.SetInt("CurrentTimeLevelUp", 0);
                    break;
                case MissionsType.TapCat:
                    PlayerPrefs.SetInt("CurrentTimeTapCat", 0);
                    break;
                case MissionsType.TookPhotos:
                    PlayerPrefs.SetInt("CurrentTimeTookPhoto", 0);
                    break;
                case MissionsType.Toy:
                    PlayerPrefs.SetInt("CurrentTimeToy", 0);
                    break;
                case MissionsType.Unbox:
                    PlayerPrefs.SetInt("CurrentTimeUnbox", 0);
                    break;
                case MissionsType.UnlockGarden:
                    PlayerPrefs.SetInt("CurrentTimeUnlockGarden", 0);
                    break;
                case MissionsType.Collect:
                    PlayerPrefs.SetInt("CurrentTimeCollect", 0);
                    break;
            }
            // Resets the mission type's progress counter, whose key is held in MissionValue, so
            // the next mission of that type starts from zero.
            switch (missionType)
            {
                case MissionsType.EarnCoins:
                    PlayerPrefs.SetInt(MissionValue.prefEarnCoins, 0);
                    break;
                case MissionsType.Dress:
                    PlayerPrefs.SetInt(MissionValue.prefDress, 0);
                    break;
                case MissionsType.FeedCats:
                    PlayerPrefs.SetInt(MissionValue.prefFeedCats, 0);
                    break;
                case MissionsType.Fishing:
                    PlayerPrefs.SetInt(MissionValue.prefFising, 0);
                    break;
                case MissionsType.LevelUp:
                    PlayerPrefs.SetInt(MissionValue.prefLevelUp, 0);
                    break;
                case MissionsType.TapCat:
                    PlayerPrefs.SetInt(MissionValue.prefTapCat, 0);
                    break;
                case MissionsType.TookPhotos:
                    PlayerPrefs.SetInt(MissionValue.prefTookPhoto, 0);
                    break;
                case MissionsType.Toy:
                    PlayerPrefs.SetInt(MissionValue.prefToy, 0);
                    break;
                case MissionsType.Unbox:
                    PlayerPrefs.SetInt(MissionValue.prefUnbox, 0);
                    break;
                case MissionsType.UnlockGarden:
                    PlayerPrefs.SetInt(MissionValue.prefUnlockGarden, 0);
                    break;
                case MissionsType.Collect:
                    PlayerPrefs.SetInt(MissionValue.prefCollect, 0);
                break;
            }
            if(IsSpecialLayout)
            {
                // The last argument is experience progress as a percentage of the current level's
                // requirement, levelConfig[Level - 1]. For example, 150 exp against 600 gives 25.
                // Level must be at least 1 for the index to be valid.
                Singleton<AnalyticManager>.Instance.SetMissionEventSpecial(itemsSpecial.id,PlayerData.Current.Level,time, (((float)PlayerData.Current.exp/(float)GameModel.Instance.levelConfig[PlayerData.Current.Level-1])*100f));
            }
            else
            Singleton<AnalyticManager>.Instance.SetMissionEvents(Items.id, PlayerData.Current.Level, time, (((float)PlayerData.Current.exp / (float)GameModel.Instance.levelConfig[PlayerData.Current.Level - 1]) * 100f));
            // Sets the shared gate so no row can claim again until other code clears it, and
            // clears this row's own waiting flag.
            GameConsts.WaitingForClaim = true;
            WaitingForClaim = false;
            // All four rewards are posted even when zero, followed by the claim event that carries
            // the current mission object.
            EventDispatcher.Instance.PostEvent(EventID.OnDiamondReward, diamondsReward);
            EventDispatcher.Instance.PostEvent(EventID.OnFishReward, fishReward);
            EventDispatcher.Instance.PostEvent(EventID.OnCoinReward, coinReward);
            EventDispatcher.Instance.PostEvent(EventID.OnStarReward, starReward);
            if (IsSpecialLayout)
                EventDispatcher.Instance.PostEvent(EventID.OnClaimFinishSpecial, itemsSpecial);
            else
                EventDispatcher.Instance.PostEvent(EventID.OnClaimFinish, items);
            ActiveGameObject(btnClaimWaiting.gameObject, false);
            ActiveGameObject(btnClaimReady.gameObject, false);
            // Each fly effect uses at most five particles: 12 diamonds show 5 and 3 show 3.
            // Effects run only for rewards above zero, including ones whose panel Init did not
            // show.
            if (diamondsReward > 0)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowDiamondFlyEffect(rectDiamondsReward.transform.position, diamondsReward <= 5 ? diamondsReward : 5,
               1f, "top", 10);
            }
            if (coinReward > 0)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowCoinFlyEffect(rectCoinsReward.transform.position, coinReward <= 5 ? coinReward : 5,
               1f, "top", 10);
            }
            if (fishReward > 0)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowFishFlyEffect(rectFishesReward.transform.position, fishReward <= 5 ? fishReward : 5,
               1f, "top", 10);
            }
            if (starReward > 0)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowXpFlyEffect(rectExpReward.transform.position, starReward <= 5 ? starReward : 5,
                1f, "top", 10);
            }
            // Calls EffectCheck by name after 1.5 seconds, giving the fly effects time to leave
            // before the panels are hidden.
            Invoke("EffectCheck", 1.5f);
        }
        catch
        {

        }
        hudMission.ShowHUDEffect();
    }

    /// <summary>
    /// Hides all four reward panels, then shows the finished mark and fills it over 0.6 seconds
    /// when it is assigned.
    /// </summary>
    public void EffectCheck()
    {
        rectDiamondsReward.gameObject.SetActive(false);
        rectFishesReward.gameObject.SetActive(false);
        rectExpReward.gameObject.SetActive(false);
        rectCoinsReward.gameObject.SetActive(false);
        if (CheckFinishMission)
        {
            CheckFinishMission.gameObject.SetActive(true);
            CheckFinishMission.DOFillAmount(1, 0.6f);
        }
    }
    /// <summary>
    /// The first enable only clears the flag. Each later enable kills running transform tweens
    /// without completing them, resets the scale to zero, grows it back to 1 over half a second and
    /// adds a short shake.
    /// </summary>
    public void OnEnable()
    {
        if (!isFirstTimeToCall)
        {
            transform.DOKill(false);
            transform.localScale = Vector3.zero;
            transform.DOScale(1, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => transform.DOShakeScale(0.3f, 0.1f, 1, 10));

        }
        else
        {
            isFirstTimeToCall = false;
        }
    }

    /// <summary>
    /// Plays the same pop-in as OnEnable, but does not kill running tweens and ignores the
    /// first-time flag.
    /// </summary>
    public void DoAnimation()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => transform.DOShakeScale(0.3f, 0.1f, 1, 10));
    }

    /// <summary>
    /// Clears the flag so that the next OnEnable plays the pop-in, even if the row is disabled
    /// before it was ever enabled.
    /// </summary>
    public void OnDisable()
    {
        isFirstTimeToCall = false;
    }

    #endregion
}
