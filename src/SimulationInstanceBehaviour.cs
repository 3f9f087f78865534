/*
 * Runs the simulation scene, in which a camera holder slides between a bus stop screen and a row
 * of garden screens, and drives the HUD, the first-run tutorial, the daily and unbox reward
 * dialogs and the coin and diamond counters. Start puts the bus stop at screenlist index 0 and
 * loadGarden appends one screen per garden object. Init, which is guarded so it runs once, then
 * loads buses and fish bowls. Drags go through move and release, which choose a screen through
 * updateCurrentScreen and backToCurrentScreen, and OnCameraMoveDone applies the result when the
 * camera tween ends. The tutorial coroutines poll shared boolean flags that OnCameraMoveDone,
 * FinishFirstTimeTutorialPart and outside code set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SmartLocalization;
using Utils;
using ArabicSupport;

/// <summary>
/// Scene-wide singleton built on MonoSingleton. Other code reaches it through
/// SimulationInstanceBehaviour.Instance or
/// MonoSingleton&lt;SimulationInstanceBehaviour&gt;.Instance, and OnDestroy clears the stored
/// reference.
/// </summary>
public class SimulationInstanceBehaviour : MonoSingleton<SimulationInstanceBehaviour>
{
    /// <summary>
    /// Start opens URLAndroid when the ticker button is clicked. The other two URL fields are not
    /// read in this class.
    /// </summary>
    public string URLIOS = "play.google.com";
    public string URLAndroid = "play.google.com";
    public string URLAMAZON = "play.google.com";
    
    /// <summary>
    /// Start compares TimeStart with DateTime.Now. The ticker button is shown and wired only once
    /// the current time is past it, and is hidden otherwise.
    /// </summary>
    public DateTime TimeStart = new DateTime(2017, 1, 12);
    [Header("Time Destroy Object")]
    public DateTime TimeEnd = new DateTime(2018, 2, 16);
    /// <summary>
    /// While DateTime.Now has not passed TimeEnd, Awake activates every object in this array. After
    /// that date Awake leaves them in whatever state the scene set.
    /// </summary>
    public GameObject[] GameObjectDestroy;
    [Header("Ticker Message")]
    public Transform AuraTicker;

    public WhatNewController whatNew;

    public Camera MainCamera;
    public Camera ShopCamera;

    /// <summary>
    /// Fly-effect targets. InstantiateCoinEffect sends each pooled coin, diamond, fish or xp sprite
    /// toward the world position of the matching transform.
    /// </summary>
    [Header("PosChild")]
    public Transform CoinChild;
    public Transform DiamondChild;
    public Transform FishChild;
    public Transform XpChild;

    [Header("Shop")]
    public ShopManager ShopController;
    [Header("Ticker Message")]
    public Button TickerButton;
    [Header("Fade Night")]
    public Image FadeNight;
    [Header("Mission")]
    public Transform MissionButton;

    [Header("Camera")]
    public Transform cameraHolder;
    public CameraBehaviour cameraBehaviour;

    /*
     * Các screen chứa trong đây, xem thêm ở updateCurrentScreen để rõ hơn
     */
    private Transform currentScreen;
    /// <summary>
    /// Index 0 is the bus stop, which Start adds before loadGarden runs. loadGarden then appends
    /// one entry per garden object, locked or unlocked, in gardenObjects order. currentScreenIndex
    /// is a position in this list.
    /// </summary>
    private List<GameObject> screenlist = new List<GameObject>();
    /// <summary>
    /// Static, so other code can read and set it without an instance. Awake resets it to 0, and
    /// updateCurrentScreen clamps it to the range 0 to screenlist.Count - 1 before using it.
    /// </summary>
    public static int currentScreenIndex = 0;
    /// <summary>
    /// Read in Start when the scene opens on a garden screen. It is one of the conditions for
    /// showing the rating prompt tied to a legendary cat purchase.
    /// </summary>
    public static bool justHaveBuyLegendaryCat;
    private const float CameraSwapSpeed = 25f;
    private const float CameraBackSpeed = 3f;
    /// <summary>
    /// Camera target, copied from the current screen's position with z forced to -10.
    /// </summary>
    private Vector3 cameraDes;
    /// <summary>
    /// Half of GameModel.CameraWidth, set in Start. move uses it so that, on screen 0, the camera's
    /// left edge cannot pass offsetLeft.
    /// </summary>
    private float halfCameraW;

    /*
     * Simluation: Trạm bus
     */
    [Header("Objects reference")]
    public GameObject busstopObjects;
    /// <summary>
    /// One BusBehaviour per live bus, kept in list order. disableAllBus, enableAllBus and the
    /// tutorial's busList[2] use list positions, while each bus's busProperties.index holds its
    /// slot in PlayerData.Current.buspro.
    /// </summary>
    public List<BusBehaviour> busList = new List<BusBehaviour>();

    /*
     * Simulation: Khu vườn
     */
    [Header("UI")]
    public GameObject warehouseObjects;
    public GameObject BusUI;
    public GameObject warehouseUI;
    public FoodBowlBehaviour foodBowl;
    public Animator animBtnUFO;
    public Text inventoryNewItemText;
    public Text txtMail;
    public Text txtFbRequest;
    public Text txtSocial;
    public GameObject panelMenu;
    public RectTransform panelMenuBottom;
    public RectTransform panelShopShortcut;
    public RectTransform panelMenuMessage;
    public GameObject panelMenuCamera;
    public GameObject HUD;
    public GameObject coinHUD;
    public GameObject offerButton;

    /// <summary>
    /// Cached currency values. They are written straight into the labels when an update runs
    /// without animation.
    /// </summary>
    private int userCoin;
    private int userDiamond;
    private int userLevel;

    [Header("Other")]
    public GameObject dialogPreventRayCast;

    [Header("Bar Level")]
    public Text lvlnumberText;
    public Image lvlBarScale;
    public Text lvlValue;

    /// <summary>
    /// offsetLeft is the world x that, on the bus stop screen, the camera's left edge may not cross
    /// during a drag.
    /// </summary>
    [Header("Offset")]
    public float offsetLeft;
    public float offsetTop;
    public float offsetBot;

    /// <summary>
    /// Created once in Awake and kept disabled. It is shown when the camera settles on a locked
    /// garden, and hidden on an unlocked garden or when a drag starts from a locked one.
    /// </summary>
    private DialogUnblockGardenBehaviour dialogUnblockGarden;

    //CAMERA
    [HideInInspector]
    public bool isStartMoving;
    /// <summary>
    /// The GardenBehaviour on the current screen. updateCurrentScreen uses GetComponent, so this is
    /// null on the bus stop screen.
    /// </summary>
    [HideInInspector]
    public GardenBehaviour currentGarden;

    /// <summary>
    /// OnDestroy passes each texture in this list to Resources.UnloadAsset.
    /// </summary>
    [HeaderAttribute("Texture load")]
    [SerializeField]
    private List<Texture> listTexture;

    /// <summary>
    /// The mIndex of the garden whose cats dance for the firework. EnableFadeNight captures it from
    /// currentGarden.
    /// </summary>
    protected int GardenFirework;

    public GroundMove groundMove;
    public BlackEffect black;
    [HideInInspector]
    public BusInfo busInfo;

    /// <summary>
    /// GardenName shows the saved garden name. Awake disables the field, and when an edit ends it
    /// writes the text back to PlayerData and disables the field again.
    /// </summary>
    [HeaderAttribute("ANDROID_TESTING")]
    public InputField LevelInput;
    public InputField GardenName;

    /// <summary>
    /// Unread counts cached from the social SDK. The listeners set up in Awake update them, and the
    /// public ShowMailNotice overload combines them with a request count.
    /// </summary>
    private int numOfUnreadNoti;
    private int numOfUnreadChat;

    public GameObject buttonDailyReward;
    public Text txtDailyRewardMin;
    public Text txtDailyRewardSec;
    public GameObject nextTimeDailyReward;
    public Text txtTimeDialyReward;
    public GameObject panelTimeDailyReward;
    public Text catbookStatus;

    //FIRST TIMES TUTORIAL//
    public bool IsInFirstTimesTutorial;
    /// <summary>
    /// Set by CheckUnboxReward just before it schedules the unbox dialog. Nothing in this class
    /// clears it.
    /// </summary>
    public bool IsShowingUnbox;
    [Header("Coin & Diamond")]
    public Text txtCoin;
    public Text txtDiamond;

    /// <summary>
    /// Each helper is true only while the tutorial is running and GameModel reports the named phase
    /// number.
    /// </summary>
    public bool IsInFirstTimesTutorialPhaseThree()
    {
        return IsInFirstTimesTutorial == true && GameModel.Instance.FirstTimesTutorialPhaseNumber == 3;
    }
    public bool IsInFirstTimesTutorialPhaseOne()
    {
        return IsInFirstTimesTutorial == true && GameModel.Instance.FirstTimesTutorialPhaseNumber == 1;
    }


    /// <summary>
    /// One completion flag shared by every tutorial step. Each step clears it before it starts
    /// waiting, because the step before it ended by setting it; otherwise the next wait would end
    /// at once.
    /// </summary>
    private bool IsFinishFirstTimesTutorialPart;
    /// <summary>
    /// OnCameraMoveDone sets this when a tutorial swipe lands on the wrong screen. The swipe
    /// coroutine then shows the hint hand and ground ray again and clears the flag.
    /// </summary>
    private bool IsResetFirstTimesTutorialSwipeLeft;
    /// <summary>
    /// Set outside this class. In the phase one bus step, the finish flag hides the tutorial
    /// overlay and the reset flag shows it again. Each flag is cleared once handled.
    /// </summary>
    [HideInInspector]
    public bool IsFinishFirstTimesTutorialHandTouch;
    [HideInInspector]
    public bool IsResetFirstTimesTutorialHandTouch;
    /// <summary>
    /// When set, the drag step stops waiting and starts the tap-inventory step again with the same
    /// dragtype.
    /// </summary>
    [HideInInspector]
    public bool IsResetFirstTimesTutorialTapInventory;
    /// <summary>
    /// Reset shows the drag hint again and start-drag hides it. The drag step clears each flag
    /// after acting on it.
    /// </summary>
    [HideInInspector]
    public bool IsResetFirstTimesTutorialDragCat;
    [HideInInspector]
    public bool IsFirstTimesTutorialStartDragCat;
    Coroutine DragCatCoroutine;
    //FIRST TIMES TUTORIAL//

    //SIMULATION SCENE HANDLE//
    public Transform[] busPos;
    /// <summary>
    /// Counts the non-null saved slots that loadBusData restored. CheckBusIsEmptyAll engages an
    /// offer when the count is exactly one.
    /// </summary>
    private int numOfBus = 0;
    /// <summary>
    /// Holds only unlocked gardens, in load order. Fish bowl placement and the firework search look
    /// gardens up by their position in this list.
    /// </summary>
    public List<GardenBehaviour> gardenList;
    /// <summary>
    /// Scene garden objects, indexed by position within the active garden type's slice. loadGarden
    /// reads 5 of them for type 0 and 3 for type 1.
    /// </summary>
    public GardenBehaviour[] gardenObjects;

    /// <summary>
    /// Hides the bus UI, warehouse UI and HUD, then jumps the camera instantly from screen 0 to
    /// screen 1. A supported device language is applied directly and the tutorial starts. Any other
    /// language dims the scene and opens the selection dialog, parented to the main camera at local
    /// z 10 so it sits in front of the view.
    /// </summary>
    public void ShowLanguageSelect()
    {
        BusUI.SetActive(false);
        warehouseUI.SetActive(false);
        HUD.SetActive(false);
        moveToNextScreen();

        SystemLanguage systemLang = Application.systemLanguage;

        switch (systemLang)
        {
            //Supported
            case SystemLanguage.ChineseTraditional:
                {
                    SwitchLanguage("zh-CHT");
                }break;
            case SystemLanguage.ChineseSimplified:
                {
                    SwitchLanguage("zh-CHS");
                }break;
            case SystemLanguage.Italian:
                {
                    SwitchLanguage("it");
                }break;
            case SystemLanguage.Japanese:
                {
                    SwitchLanguage("ja");
                }break;
            case SystemLanguage.Korean:
                {
                    SwitchLanguage("ko");
                }break;
            case SystemLanguage.Portuguese:
                {
                    SwitchLanguage("pt");
                }break;
            case SystemLanguage.Russian:
                {
                    SwitchLanguage("ru");
                }break;
            case SystemLanguage.Spanish:
                {
                    SwitchLanguage("es");
                }break;
            case SystemLanguage.Turkish:
                {
                    SwitchLanguage("tr");
                }break;
            case SystemLanguage.Vietnamese:
                {
                    SwitchLanguage("vi");
                }break;
            case SystemLanguage.French:
                {
                    SwitchLanguage("fr");
                }break;
            case SystemLanguage.German:
                {
                    SwitchLanguage("de");
                }break;
            case SystemLanguage.Arabic:
                {
                    SwitchLanguage("ar");
                }break;
            case SystemLanguage.English:
                {
                    SwitchLanguage("en");
                }break;
            default:
                {
                    black.turnOn();
                    GameObject LanguageDialog = Instantiate(Resources.Load("prefabs/simulation/DialogLanguageSelection")) as GameObject;
                    LanguageDialog.transform.SetParent(Camera.main.transform);
                    Vector3 localposition = Vector3.zero;
                    localposition.z = 10f;
                    LanguageDialog.transform.localPosition = localposition;
                }break;
        }
    }

    /// <summary>
    /// The order matters. The language flag is set and the language changed first, then GameText
    /// reloads its strings so the tutorial reads them in the new language. The code is saved under
    /// LANG_CODE before the tutorial starts.
    /// </summary>
    private void SwitchLanguage(string languageCode)
    {
        PlayerData.Current.HaveSelectLanguage = true;
        LanguageManager.Instance.ChangeLanguage(languageCode);
        Singleton<GameText>.Instance.ReloadText();
        PlayerPrefs.SetString("LANG_CODE", languageCode);
        PlayerPrefs.Save();
        ShowFirstTimesTutorial();
    }

    /// <summary>
    /// Phase 1 loads the first tutorial prefab, and any other phase number loads the phase three
    /// prefab. The code finds its parts by child index: child 0 is the ground ray, with the second
    /// ray at its child 1 and the detail text at child 1's child 7, and child 1 is the tap message.
    /// Later steps use child 2 as the swipe hand, 3 as the touch hand, 4 as the drag hand and 5 as
    /// the camera hand, so the prefab hierarchy must keep these positions.
    /// </summary>
    public void ShowFirstTimesTutorial()
    {
        GameObject Tutorial;
        if (GameModel.Instance.FirstTimesTutorialPhaseNumber == 1)
        {
            Tutorial = Instantiate(Resources.Load("prefabs/tutorial/DialogFirstTimesTutorial")) as GameObject;
        }
        else
        {
            Tutorial = Instantiate(Resources.Load("prefabs/tutorial/DialogFirstTimesTutorialPhaseThree")) as GameObject;
        }
        Tutorial.transform.SetParent(Camera.main.transform);
        // Local position relative to the main camera, so the overlay stays in front of the view as
        // the camera moves.
        Tutorial.transform.localPosition = new Vector3(0f, 3f, 4f);

        Transform GroundFirstRay = Tutorial.transform.GetChild(0);
        GameObject GroundSecondRay = GroundFirstRay.GetChild(1).gameObject;
        GameObject Message = Tutorial.transform.GetChild(1).gameObject;
        Message.GetComponent<Text>().text = Singleton<GameText>.Instance.TEXT_PREFAB_TUTORIAL_TAP_TO_CONTINUE;
        Text MessageDetail = GroundFirstRay.GetChild(1).GetChild(7).GetComponent<Text>();
        MessageDetail.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        // For right-to-left cultures the detail text is aligned right and allowed to overflow
        // horizontally instead of wrapping.
        if (LanguageManager.Instance.CurrentlyLoadedCulture.isRightToLeft)
        {
            MessageDetail.alignment = TextAnchor.MiddleRight;
            MessageDetail.horizontalOverflow = HorizontalWrapMode.Overflow;
        }
        if (GameModel.Instance.FirstTimesTutorialPhaseNumber == 1)
        {
            // Phase one turns off the ground drag object so that only the tutorial's own swipe
            // loop moves the camera. It hides every bus except list position 2, which the
            // bus-selection step later points at.
            groundMove.gameObject.SetActive(false);
            disableAllBus(exceptindex: 2);
            StartCoroutine(FirstTimesTutorialPhaseOneProcess(Tutorial.transform, GroundFirstRay, GroundSecondRay, Message, MessageDetail));
        }
        else
        {
            // Phase three blocks raycasts, hides every bus and dims the scene before the unbox
            // reward appears.
            dialogPreventRayCast.SetActive(true);
            disableAllBus();
            black.turnOn();
            StartCoroutine(FirstTimesTutorialPhaseThreeProcess(Tutorial.transform, GroundFirstRay, GroundSecondRay, Message, MessageDetail));
        }

    }

    /// <summary>
    /// Outside signal that ends whichever tutorial step is waiting on the shared finish flag.
    /// </summary>
    public void FinishFirstTimeTutorialPart()
    {
        IsFinishFirstTimesTutorialPart = true;
    }

    /// <summary>
    /// Phase one runs in order: the first-gift messages, the daily reward claim, the find-friend
    /// messages, then a swipe that only accepts rightward finger movement and so moves the camera
    /// back toward the bus stop. OnCameraMoveDone ends that swipe when currentGarden is null, which
    /// happens only on the bus stop. The last step points the touch hand at bus 2 and waits for the
    /// finish flag.
    /// </summary>
    private IEnumerator FirstTimesTutorialPhaseOneProcess(Transform Tutorial, Transform GroundFirstRay, GameObject GroundSecondRay, GameObject Message, Text MessageDetail)
    {
        string[] arrtext = Singleton<GameText>.Instance.SIMULATION_TUTORIAL_FIRST_GIFT;
        yield return FirstTimesTutorialMessage(GroundSecondRay, Message, MessageDetail, arrtext);
        yield return new WaitForSeconds(1f);
        Tutorial.gameObject.SetActive(false);
        yield return FirstTimesTutorialDailyRewardProcess();

        // The daily reward step can bring the warehouse UI and HUD back, so they are hidden again
        // before the next messages.
        warehouseUI.SetActive(false);
        HUD.SetActive(false);
        yield return new WaitForSeconds(1f);
        arrtext = Singleton<GameText>.Instance.SIMULATION_TUTORIAL_FIND_FRIEND;
        Tutorial.gameObject.SetActive(true);
        yield return FirstTimesTutorialMessage(GroundSecondRay, Message, MessageDetail, arrtext);
        yield return new WaitForSeconds(1f);
        yield return FirstTimeTutorialSwipeProcess(Tutorial, GroundFirstRay, Message, MessageDetail, dragtype: -1);
        yield return new WaitForSeconds(1f);
        // Cleared here because the swipe step just ended by setting it; without this the
        // bus-selection wait would end at once.
        IsFinishFirstTimesTutorialPart = false;
        Transform HandTouch = Tutorial.GetChild(3);
        HandTouch.position = busList[2].transform.position;
        HandTouch.gameObject.SetActive(true);
        GroundFirstRay.gameObject.SetActive(true);
        MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_SELECT_BUS);
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        while (IsFinishFirstTimesTutorialPart == false)
        {
            if (IsFinishFirstTimesTutorialHandTouch)
            {
                Tutorial.gameObject.SetActive(false);
                IsFinishFirstTimesTutorialHandTouch = false;
            }
            if (IsResetFirstTimesTutorialHandTouch)
            {
                Tutorial.gameObject.SetActive(true);
                IsResetFirstTimesTutorialHandTouch = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Opens the daily reward dialog for the saved week and day. ShowDailyReward passes
    /// IsInFirstTimesTutorial to the dialog. The step then waits for the finish flag.
    /// </summary>
    private IEnumerator FirstTimesTutorialDailyRewardProcess()
    {
        IsFinishFirstTimesTutorialPart = false;
        ShowDailyReward(PlayerData.Current.DailyRewardWeek, PlayerData.Current.DailyRewardDay);
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        while (IsFinishFirstTimesTutorialPart == false)
        {
            yield return null;
        }
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);

    }

    /// <summary>
    /// Phase three hides the overlay, shows the unbox dialog, hides the UI and clears
    /// rewardAcquired so the pending reward is not shown again. After the finish flag it runs a
    /// swipe that only accepts leftward finger movement; outside phase one, OnCameraMoveDone ends
    /// it only when the camera lands on a garden. The tap-inventory step follows.
    /// </summary>
    private IEnumerator FirstTimesTutorialPhaseThreeProcess(Transform Tutorial, Transform GroundFirstRay, GameObject GroundSecondRay, GameObject Message, Text MessageDetail)
    {
        Tutorial.gameObject.SetActive(false);
        ShowUnboxReward();
        hideUI();
        PlayerData.Current.rewardAcquired = null;
        while (IsFinishFirstTimesTutorialPart == false)
        {
            yield return null;
        }
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 17);
        black.turnOff();
        Tutorial.gameObject.SetActive(true);
        MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_SWIPE_LEFT_TO_GARDEN);
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        yield return FirstTimeTutorialSwipeProcess(Tutorial, GroundFirstRay, Message, MessageDetail, dragtype: 1);
        yield return FirstTimeTutorialTapInventoryProcess(Tutorial, GroundFirstRay, GroundSecondRay, Message, MessageDetail, dragtype: 1);
    }

    /// <summary>
    /// Reduces the bottom menu to its child 1, the button the hand points at, and disables the
    /// HorizontalLayoutGroup so that the single button keeps its position instead of being laid out
    /// again. It also hides the food bowl and panelMenu's child 3. With dragtype 1, the item list
    /// is rebuilt with only the first cat item.
    /// </summary>
    private IEnumerator FirstTimeTutorialTapInventoryProcess(Transform Tutorial, Transform GroundFirstRay, GameObject GroundSecondRay, GameObject Message, Text MessageDetail, int dragtype)
    {
        warehouseUI.SetActive(true);
        panelMenuCamera.SetActive(false);
        panelMenuBottom.gameObject.SetActive(true);
        panelMenuBottom.GetComponent<HorizontalLayoutGroup>().enabled = false;
        for (int i = 0; i < panelMenuBottom.childCount; i++)
        {
            panelMenuBottom.GetChild(i).gameObject.SetActive(false);
        }
        panelMenuBottom.GetChild(1).gameObject.SetActive(true);
        foodBowl.gameObject.SetActive(false);
        panelMenu.transform.GetChild(3).gameObject.SetActive(false);
        IsFinishFirstTimesTutorialPart = false;
        Transform HandTouch = Tutorial.GetChild(3);
        HandTouch.position = panelMenuBottom.transform.GetChild(1).position + Vector3.up;
        HandTouch.gameObject.SetActive(true);
        GroundFirstRay.gameObject.SetActive(true);
        MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_TAP_INVENTORY);
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        if (dragtype == 1)
        {
            PanelItemBehaviour.Instance.scrollRect.clearAllItemInList();
            PanelItemBehaviour.Instance.scrollRect.setUpItemListWithFirstCatItem();
        }
        // release turns the warehouse UI off during the tutorial. This loop turns it back on after
        // a short pause so the inventory button stays reachable.
        while (IsFinishFirstTimesTutorialPart == false)
        {
            if(!warehouseUI.gameObject.activeInHierarchy)
            {
                Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
                this.warehouseUI.SetActive(true);
                yield return new WaitForSeconds(0.2f);
            }
            yield return null;
        }
        HandTouch.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        yield return FirstTimeTutorialDragProcess(Tutorial, GroundFirstRay, GroundSecondRay, Message, MessageDetail, dragtype);
    }

    /// <summary>
    /// Three stages chained by dragtype: 1 drags the cat onto the garden, 2 drags a cloth item onto
    /// the newest cat, and 3 taps the camera button. Each stage places a hand, using child 4 for
    /// the drags and child 5 for the camera, and then waits. On finish it starts the next stage as
    /// a new coroutine; stage 3 instead tears the tutorial down and saves the completion flag.
    /// </summary>
    private IEnumerator FirstTimeTutorialDragProcess(Transform Tutorial, Transform GroundFirstRay, GameObject GroundSecondRay, GameObject Message, Text MessageDetail, int dragtype)
    {
        IsFinishFirstTimesTutorialPart = false;
        panelMenuBottom.GetChild(1).gameObject.SetActive(false);
        Transform HandDrag = null;
        if (dragtype == 1)
        {
            MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_DRAG_CAT_ON_GARDEN);
            Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
            HandDrag = Tutorial.GetChild(4);
            // The hand sits half a unit below and half a unit to the right of the first list
            // item's position.
            HandDrag.position = PanelItemBehaviour.Instance.scrollRect.getItem(0).transform.position - Vector3.up / 2 + Vector3.right / 2;
        }
        else if (dragtype == 2)
        {
            dialogPreventRayCast.SetActive(false);
            groundMove.gameObject.SetActive(false);
            GroundFirstRay.gameObject.SetActive(true);
            PanelItemBehaviour.Instance.scrollRect.clearAllItemInList();
            PanelItemBehaviour.Instance.scrollRect.setUpItemListWithFirstClothItem();
            PanelItemBehaviour.Instance.OnClickTabSuit();
            MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_WEAR_CLOTH);
            Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
            // The garden's cats are paused first so that the cat moved below stays where the hand
            // points. The dragtype 2 completion branch resumes them.
            currentGarden.PauseAllMeow();
            Vector3 theonlycatposition = PanelItemBehaviour.Instance.scrollRect.getItem(0).transform.position;
            HandDrag = Tutorial.GetChild(4);
            HandDrag.position = theonlycatposition - Vector3.up / 2 + Vector3.right / 2;
            List<MeowBehaviour> currentCatList = currentGarden.meowList;
            // The last entry in meowList is moved to the item position plus (3, 7, 0) so it is in
            // view above the cloth item. The list must not be empty.
            currentCatList[currentCatList.Count - 1].transform.position = theonlycatposition + new Vector3(3, 7, 0);
        }
        else if (dragtype == 3)
        {
            PanelItemBehaviour.Instance.disappear();
            warehouseUI.SetActive(true);
            panelMenuBottom.gameObject.SetActive(false);
            panelMenuCamera.SetActive(true);
            GroundFirstRay.gameObject.SetActive(true);
            MessageDetail.text = Singleton<GameText>.Instance.ConvertText(Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_TAKE_PICTURE);
            Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
            // Turning the second ray off and on again makes any behaviour it runs on enable start
            // over.
            GroundSecondRay.SetActive(false);
            GroundSecondRay.SetActive(true);
            HandDrag = Tutorial.GetChild(5);
            HandDrag.position = panelMenuCamera.transform.position - Vector3.up + Vector3.right;
        }
        HandDrag.gameObject.SetActive(true);
        TrailRenderer HandTrail = HandDrag.GetChild(0).GetChild(0).GetComponent<TrailRenderer>();
        // The drag hand's trail draws on the overlay layer at order 4. The swipe hand's trail uses
        // order 0.
        HandTrail.sortingLayerName = "overlay";
        HandTrail.sortingOrder = 4;
        // The loop ends on finish or on a tap-inventory reset. While it runs, the drag-cat flags
        // hide the hint as a drag starts and show it again if the drag is reset.
        while (IsFinishFirstTimesTutorialPart == false && IsResetFirstTimesTutorialTapInventory == false)
        {
            if (IsResetFirstTimesTutorialDragCat == true)
            {
                GroundFirstRay.gameObject.SetActive(true);
                HandDrag.gameObject.SetActive(true);
                IsResetFirstTimesTutorialDragCat = false;
            }
            if (IsFirstTimesTutorialStartDragCat == true)
            {
                GroundFirstRay.gameObject.SetActive(false);
                HandDrag.gameObject.SetActive(false);
                IsFirstTimesTutorialStartDragCat = false;
            }
            yield return null;
        }
        if (IsResetFirstTimesTutorialTapInventory)
        {
            IsResetFirstTimesTutorialTapInventory = false;
            HandDrag.gameObject.SetActive(false);
            // Each follow-up starts as a separate coroutine rather than being yielded, so this one
            // ends straight away. StopAllCoroutines in OnDisable stops whichever link of the chain
            // is running.
            StartCoroutine(FirstTimeTutorialTapInventoryProcess(Tutorial, GroundFirstRay, GroundSecondRay, Message, MessageDetail, dragtype));
        }
        else if (IsFinishFirstTimesTutorialPart)
        {
            if (dragtype == 1)
            {
                Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
                StartCoroutine(FirstTimeTutorialDragProcess(Tutorial, GroundFirstRay, GroundSecondRay, Message, MessageDetail, 2));
            }
            else if (dragtype == 2)
            {
                Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
                HandDrag.gameObject.SetActive(false);
                currentGarden.ResumeAllMeow();
                StartCoroutine(FirstTimeTutorialDragProcess(Tutorial, GroundFirstRay, GroundSecondRay, Message, MessageDetail, 3));
            }
            else if (dragtype == 3)
            {
                Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
                // Final stage: destroys the overlay, restores the ground drag, the bottom menu and
                // all its children and panelMenu's child 3, and refreshes the full inventory list.
                // It then shows the buses, leaves tutorial mode, turns the layout group back on
                // and saves HaveShowFirstTimesSimulationTutorial.
                Destroy(Tutorial.gameObject);
                groundMove.gameObject.SetActive(true);
                panelMenuBottom.gameObject.SetActive(true);
                for (int i = 0; i < panelMenuBottom.childCount; i++)
                {
                    panelMenuBottom.GetChild(i).gameObject.SetActive(true);
                }
                panelMenu.transform.GetChild(3).gameObject.SetActive(true);
                PanelItemBehaviour.Instance.scrollRect.clearAllItemInList();
                PanelItemBehaviour.Instance.scrollRect.RefreshAll();
                enableAllBus();
                IsInFirstTimesTutorial = false;
                PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
                panelMenuBottom.GetComponent<HorizontalLayoutGroup>().enabled = true;
                PlayerData.Save();
            }
        }

    }

    /// <summary>
    /// Converts every entry in place, overwriting the array it was given. arrtext must hold at
    /// least one entry, because index 0 is shown unconditionally. The 0.8 second wait keeps the tap
    /// that opened the message from also advancing it. With three strings, taps one and two show
    /// entries two and three, and tap three ends the coroutine.
    /// </summary>
    private IEnumerator FirstTimesTutorialMessage(GameObject GroundSecondRay, GameObject Message, Text MessageDetail, string[] arrtext)
    {
        for (int i = 0; i < arrtext.Length; i++)
        {
            arrtext[i] = Singleton<GameText>.Instance.ConvertText(arrtext[i]);
        }
        int index = 0;
        MessageDetail.text = arrtext[index];
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        bool isFinish = false;
        yield return new WaitForSeconds(0.8f);
        while (isFinish == false)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (index < arrtext.Length - 1)
                {
                    Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
                    index++;
                    MessageDetail.text = arrtext[index];
                    // Toggling the second ray off and on again restarts its enable-time behaviour
                    // for each new message.
                    GroundSecondRay.SetActive(false);
                    GroundSecondRay.SetActive(true);
                }
                else
                {
                    isFinish = true;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Reads mouse input directly, because phase one turned the ground drag object off. dragtype -1
    /// moves the camera only while the finger is right of where it pressed, and any other value
    /// only while it is left. Releasing calls release, which snaps or switches screens, and
    /// OnCameraMoveDone then sets the finish or reset flag.
    /// </summary>
    private IEnumerator FirstTimeTutorialSwipeProcess(Transform Tutorial, Transform GroundFirstRay, GameObject Message, Text MessageDetail, int dragtype)
    {
        IsFinishFirstTimesTutorialPart = false;
        Message.SetActive(false);
        Transform Hand = Tutorial.GetChild(2);
        Hand.gameObject.SetActive(true);
        TrailRenderer HandTrail = Hand.GetChild(0).GetChild(0).GetComponent<TrailRenderer>();
        HandTrail.sortingLayerName = "overlay";
        HandTrail.sortingOrder = 0;
        Vector3 StartPosition = Vector3.zero;
        bool isStartDrag = false;
        while (IsFinishFirstTimesTutorialPart == false)
        {
            if (IsResetFirstTimesTutorialSwipeLeft)
            {
                GroundFirstRay.gameObject.SetActive(true);
                Hand.gameObject.SetActive(true);
                IsResetFirstTimesTutorialSwipeLeft = false;
            }
            if (Input.GetMouseButtonDown(0))
            {
                StartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                isStartDrag = true;
                GroundFirstRay.gameObject.SetActive(false);
                Hand.gameObject.SetActive(false);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isStartDrag = false;
                release();
                Hand.gameObject.SetActive(false);
            }
            if (isStartDrag == true)
            {
                Vector3 tempposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (dragtype == -1)
                {
                    if (tempposition.x > StartPosition.x)
                    {
                        tempposition = tempposition - StartPosition;
                        // move shifts the camera holder by half of the drag offset, in the
                        // opposite direction. A finger 4 units right of its press point moves the
                        // camera 2 units left.
                        move(tempposition);
                    }
                }
                else
                {
                    if (tempposition.x < StartPosition.x)
                    {
                        tempposition = tempposition - StartPosition;
                        move(tempposition);
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Builds the same overlay as the phase one tutorial, with the same child layout and
    /// right-to-left handling, but with a single finish message.
    /// </summary>
    public void ShowFinishTutorialMessage()
    {
        Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 30);
        GameObject Tutorial;
        Tutorial = Instantiate(Resources.Load("prefabs/tutorial/DialogFirstTimesTutorial")) as GameObject;
        Tutorial.transform.SetParent(Camera.main.transform);
        Tutorial.transform.localPosition = new Vector3(0f, 3f, 4f);

        Transform GroundFirstRay = Tutorial.transform.GetChild(0);
        GameObject GroundSecondRay = GroundFirstRay.GetChild(1).gameObject;
        GameObject Message = Tutorial.transform.GetChild(1).gameObject;
        Message.GetComponent<Text>().text = Singleton<GameText>.Instance.TEXT_PREFAB_TUTORIAL_TAP_TO_CONTINUE;
        Text MessageDetail = GroundFirstRay.GetChild(1).GetChild(7).GetComponent<Text>();
        MessageDetail.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        if (LanguageManager.Instance.CurrentlyLoadedCulture.isRightToLeft)
        {
            MessageDetail.alignment = TextAnchor.MiddleRight;
            MessageDetail.horizontalOverflow = HorizontalWrapMode.Overflow;
        }
        StartCoroutine(_ShowFinishTutorialMessage(Tutorial.transform, GroundFirstRay, GroundSecondRay, Message, MessageDetail));
    }
    /// <summary>
    /// After the tap, the overlay is destroyed and FINISH_TUT_MESSAGE is stored in PlayerPrefs. The
    /// daily reward countdown then starts and the achievements are initialised.
    /// </summary>
    private IEnumerator _ShowFinishTutorialMessage(Transform Tutorial, Transform GroundFirstRay, GameObject GroundSecondRay, GameObject Message, Text MessageDetail)
    {
        string[] arrtext = new string[] { Singleton<GameText>.Instance.TEXT_TUTORIAL_SIMULATION_FINISH };
        yield return FirstTimesTutorialMessage(GroundSecondRay, Message, MessageDetail, arrtext);
        Destroy(Tutorial.gameObject);
        PlayerPrefs.SetInt("FINISH_TUT_MESSAGE", 1);
        updateTimeDailyReward();
        Singleton<AchievementController>.Instance.Init();
    }

    /// <summary>
    /// Acts only when GameModel has a mode due for refresh and no bus is processing. It resets the
    /// next refresh time and refreshes one mode, using the returned value as the slot index. By
    /// default only that slot's saved data is rewritten. With createNewBus a bus object is built
    /// and its countdown started, but loadSingleBusNew does nothing if busList already holds
    /// busPos.Length buses.
    /// </summary>
    public void checkTimeRefreshBus(bool createNewBus = false)
    {
        if (GameModel.Instance.HaveModeToRefresh() && !GameModel.Instance.HaveAnyBusProcessing())
        {
            GameModel.Instance.setNextTimeRefreshMode(0);
            int modeIndex = GameModel.Instance.refreshOneNewMode();
            if (!createNewBus)
            {
                loadSingleBusNewData(modeIndex);
            }
            else
            {
                loadSingleBusNew(modeIndex, isNew: true);
            }
        }
    }
    //------------------//
    public void loadbus()
    {
        // A null buspro means there is no saved bus layout, so a fresh one is built. Otherwise the
        // saved slots are restored.
        if (PlayerData.Current.buspro == null)
        {
            loadBusNew();
        }
        else
        {
            loadBusData(PlayerData.Current.buspro);
        }
    }

    /// <summary>
    /// Allocates five slots, which means busPos must hold no more than five positions. Existing
    /// buses are destroyed from the back of the list so that each RemoveAt index is still valid,
    /// and then one bus is created per position.
    /// </summary>
    public void loadBusNew()
    {
        PlayerData.Current.buspro = new BusProperties[5];
        for (int i = busList.Count - 1; i >= 0; i--)
        {
            Destroy(busList[i].gameObject);
            busList.RemoveAt(i);
        }
        for (int i = 0; i < busPos.Length; i++)
        {
            loadSingleBusNew(i);
        }
    }

    /// <summary>
    /// Does nothing once every position holds a bus. Otherwise it picks a random mode, instantiates
    /// the prefab named in busnamelist for that mode at the slot position and stores new properties
    /// in the slot. With isNew it also stamps the refresh time, saves and starts the bus countdown.
    /// </summary>
    private void loadSingleBusNew(int index, bool isNew = false)
    {
        if (busList.Count >= busPos.Length)
        {
            return;
        }
        int modeIndex = GameModel.Instance.randomMode();
        GameObject at = Instantiate(Resources.Load("prefabs/simulation/busstop/" + GameModel.Instance.busnamelist[modeIndex])) as GameObject;
        at.transform.position = busPos[index].position;
        PlayerData.Current.buspro[index] = GameModel.Instance.createNewMode(index, modeIndex);
        if (isNew)
        {
            PlayerData.Current.buspro[index].timeToRefresh = PlayerData.Current.timerefreshbus;
            PlayerData.Save();
        }
        BusBehaviour bus = at.GetComponent<BusBehaviour>();
        bus.Init(PlayerData.Current.buspro[index]);
        bus.ReloadAnim();
        if (isNew)
        {
            bus.StartCountDown();
        }
        busList.Add(bus);
    }

    /// <summary>
    /// Rewrites only the saved properties of one slot with a random mode and a refresh time, then
    /// saves. No bus object is created or changed.
    /// </summary>
    private void loadSingleBusNewData(int index)
    {
        int modeIndex = GameModel.Instance.randomMode();
        PlayerData.Current.buspro[index] = GameModel.Instance.createNewMode(index, modeIndex);
        PlayerData.Current.buspro[index].timeToRefresh = PlayerData.Current.timerefreshbus;
        PlayerData.Save();
    }

    /// <summary>
    /// Skips null slots, so each restored bus still sits at the position matching its slot index.
    /// </summary>
    private void loadBusData(BusProperties[] datas)
    {
        for (int i = 0; i < datas.Length; i++)
        {
            BusProperties data = datas[i];
            if (data != null)
            {
                loadSingleBus(data, i);
                numOfBus++;
            }
        }
    }

    /// <summary>
    /// Same capacity check as loadSingleBusNew. It restores the saved mode's prefab without calling
    /// ReloadAnim or starting a countdown.
    /// </summary>
    private void loadSingleBus(BusProperties data, int index)
    {
        if (busList.Count >= busPos.Length)
        {
            return;
        }
        GameObject at = Instantiate(Resources.Load("prefabs/simulation/busstop/" + GameModel.Instance.busnamelist[data.mode])) as GameObject;
        at.transform.position = busPos[index].position;
        BusBehaviour bus = at.GetComponent<BusBehaviour>();
        bus.Init(data);
        busList.Add(bus);
    }

    public void disableTouchAllBus()
    {
        for (int i = 0; i < busList.Count; i++)
        {
            busList[i].disable();
        }
    }

    public void enableTouchAllBus()
    {
        for (int i = 0; i < busList.Count; i++)
        {
            busList[i].enable();
        }
    }

    /// <summary>
    /// exceptindex -1 hides every bus. Any other non-negative value hides all but that list
    /// position; with five buses and 2, positions 0, 1, 3 and 4 are hidden. A negative value other
    /// than -1 hides none. enableAllBus follows the same rule.
    /// </summary>
    public void disableAllBus(int exceptindex = -1)
    {
        for (int i = 0; i < busList.Count; i++)
        {
            if (exceptindex == -1 || ( exceptindex >=0 && i != exceptindex))
                busList[i].gameObject.SetActive(false);
        }
    }
    public void enableAllBus(int exceptindex = -1)
    {
        for (int i = 0; i < busList.Count; i++)
        {
            if (exceptindex == -1 || (exceptindex >= 0 && i != exceptindex))
                busList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Gathers the slot index of each live bus, then recreates any non-null saved slot that has no
    /// live bus, while the list holds fewer buses than there are positions. Each new bus is
    /// inserted at min(slot, Count). With live slots 0 and 2, a missing slot 1 goes to position 1
    /// and slot 3 to position 3.
    /// </summary>
    public void refreshBus()
    {
        GameObject at;
        BusBehaviour bus;
        BusProperties mode = null;
        BusProperties[] localdata = PlayerData.Current.buspro;
        List<int> index = new List<int>();
        for (int i = 0; i < busList.Count; i++)
        {
            index.Add(busList[i].busProperties.index);
        }
        for (int i = 0; i < localdata.Length; i++)
        {
            if (index.IndexOf(i) == -1)
            {
                //tức là nếu chưa có những bus này thì tiến hành tạo thêm
                mode = localdata[i];
                if (mode != null && busList.Count < busPos.Length)
                {
                    //khi destroy các index.IndexOf(i) sẽ = -1 vì busList.Count lúc này là số lượng bus còn lại trong bus stop
                    at = Instantiate(Resources.Load("prefabs/simulation/busstop/" + GameModel.Instance.busnamelist[mode.mode])) as GameObject;
                    at.transform.position = busPos[i].position;
                    bus = at.GetComponent<BusBehaviour>();
                    bus.Init(mode);
                    bus.ReloadAnim();
                    busList.Insert(Mathf.Min(i, busList.Count), bus);
                }
            }
        }
    }

    /// <summary>
    /// Acts only after the tutorial and on the bus stop screen. It engages the out-of-cat offer
    /// decision point when exactly one saved bus was loaded.
    /// </summary>
    public void CheckBusIsEmptyAll()
    {
        if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
            return;
        if (currentScreenIndex != 0)
            return;
        if (this.numOfBus == 1)
        {
            Singleton<AnalyticManager>.Instance.EngageOffer("OfferOutOfCatAngelDecisionPoint");
        }

        bool isJustRecovery = PlayerPrefs.GetInt("HAS_JUST_RECOVERY", 0) == 1;
        if (isJustRecovery)
            return;
    }

    /// <summary>
    /// Garden type 0 takes saved gardens 0 to 4 and configs 0 to 4, and type 1 takes 5 to 7. Any
    /// other type id builds nothing. Missing entries get a locked GardenInfo whose first argument
    /// is the local position i, for type 1 as well, and they are written back to the same slots in
    /// PlayerData.
    /// </summary>
    private void loadGarden()
    {
        gardenList = new List<GardenBehaviour>();
        List<GardenInfo> infolist = new List<GardenInfo>();
        List<string> listName = new List<string>();
        int tid = PlayerData.Current.GardenTypeId;
        switch (tid)
        {
            case 0:
                {
                    for (int i = 0; i < 5; i++)
                    {
                        infolist.Add(PlayerData.Current.gardens[i]);
                        listName.Add(GameModel.Instance.gardenConfigs[i]);
                    }
                }break;
            case 1:
                {
                    for (int i = 5; i < 8; i++)
                    {
                        infolist.Add(PlayerData.Current.gardens[i]);
                        listName.Add(GameModel.Instance.gardenConfigs[i]);
                    }
                }break;
        }
        if (infolist.Contains(null))
        {
            for (int i = 0; i < listName.Count; i++)
            {
                if (infolist[i] == null)
                    infolist[i] = new GardenInfo(i, gardenconfig: listName[i], pos: null, unblock: false);
            }
            switch (PlayerData.Current.GardenTypeId)
            {
                case 0:
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            PlayerData.Current.gardens[i] = infolist[i];
                        }
                    }break;
                case 1:
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            PlayerData.Current.gardens[i + 5] = infolist[i];
                        }
                    }break;
            }
        }
        // Each unlocked garden posts OnUnlockGadern with its mID. loadGardenObject gets the local
        // position plus an absolute index; for type 1, local 0 becomes
        // GameConsts.NUM_OF_EARTH_GARDEN.
        for (int i = 0; i < infolist.Count; i++)
        {
            if (infolist[i].isUnblock)
            {
                EventDispatcher.Instance.PostEvent(EventID.OnUnlockGadern, infolist[i].mID);
            }
            int currentGardenIndex = i;
            switch(PlayerData.Current.GardenTypeId)
            {
                case 0:
                    {
                        currentGardenIndex = i;
                    }break;
                case 1:
                    {
                        currentGardenIndex = i + GameConsts.NUM_OF_EARTH_GARDEN;
                    }break;
            }
            loadGardenObject(i, infolist[i], currentGardenIndex);
        }
    }

    /// <summary>
    /// Every garden becomes a swipeable screen, but only unlocked ones join gardenList. A locked
    /// garden with no cats gets one preview cat whose skin and rate depend on the absolute index.
    /// Index 0 and unlisted indices keep Munchkin and COMMON, and only index 5 passes false for
    /// first. The cat goes into the same GardenInfo held in PlayerData, and Init runs again so it
    /// appears.
    /// </summary>
    private void loadGardenObject(int index, GardenInfo info, int indexGarden)
    {
        GardenBehaviour objectgarden = gardenObjects[index];
        objectgarden.Init(indexGarden, info);
        if (info.isUnblock)
        {
            gardenList.Add(objectgarden);
        }
        screenlist.Add(gardenObjects[index].gameObject);
        if (info.isUnblock)
            return;
        //For garden preview, add cat to the garden
        if (info.catList == null || info.catList.Count == 0)
        {
            info.catList = new Dictionary<int, MeowProperties>();
            MeowSkin skin = MeowSkin.Munchkin;
            MeowRate rate = MeowRate.COMMON;
            bool isLeft = true;
            switch (indexGarden)
            {
                case 1:
                    {
                        skin = MeowSkin.SerkirkRex;
                        rate = MeowRate.RARE;
                    }break;
                case 2:
                    {
                        skin = MeowSkin.TurkishAngora;
                        rate = MeowRate.COMMON;
                    }break;
                case 3:
                    {
                        skin = MeowSkin.Galaxy;
                        rate = MeowRate.COMMON;
                    }break;
                case 4:
                    {
                        skin = MeowSkin.Candy;
                        rate = MeowRate.COMMON;
                    }break;
                case 5:
                    {
                        skin = MeowSkin.Exotic;
                        rate = MeowRate.COMMON;
                        isLeft = false;
                    }break;
                case 6:
                    {
                        skin = MeowSkin.Tonkinese;
                        rate = MeowRate.RARE;
                    }break;
                case 7:
                    {
                        skin = MeowSkin.Singapura;
                        rate = MeowRate.COMMON;
                    }break;
            }
            MeowProperties m = new MeowProperties(skin, rate: rate, first: isLeft, indexGarden: indexGarden);

            info.catList.Add(m.id, m);
            objectgarden.Init(indexGarden, info);
        }
    }

    /// <summary>
    /// Acts by active scene name. In State_Simulation, each saved bowl's garden index is clamped to
    /// 0 through gardenList.Count - 1 and the bowl is parented to that unlocked garden. The saved
    /// list is then cleared, and saveFishBowl writes the bowls back later.
    /// </summary>
    private void loadFishBowl()
    {
        FishBowlBehavior fishBowlPrefab = Resources.Load<FishBowlBehavior>("prefabs/ai/food/Fishbowl");
        Scene ActiveScene = SceneManager.GetActiveScene();
        if (ActiveScene.name == "State_Simulation")
        {
            foreach (var fishBowlData in PlayerData.Current.fishBowls)
            {
                GameObject temp = Instantiate(fishBowlPrefab.gameObject);
                if (fishBowlData.GardenIndex >= this.gardenList.Count)
                {
                    fishBowlData.GardenIndex = this.gardenList.Count - 1;
                }
                else
                {
                    if (fishBowlData.GardenIndex < 0)
                    {
                        fishBowlData.GardenIndex = 0;
                    }
                }
                temp.transform.SetParent(this.gardenList[fishBowlData.GardenIndex].transform);
                temp.GetComponent<FishBowlBehavior>().Load(fishBowlData);
            }
            PlayerData.Current.fishBowls.Clear();
        }
        else
        {
            // In State_Simulation_Sky, indices are absolute. With N = NUM_OF_EARTH_GARDEN and
            // three unlocked gardens, index N + 7 is clamped to N + 2, which becomes local 2, and
            // index 1 is raised to N + 1, which becomes local 1. A bowl still out of range is
            // destroyed and skipped.
            if (SceneManager.GetActiveScene().name == "State_Simulation_Sky")
            {
                foreach (var fishBowlData in PlayerData.Current.fishBowlsSkyGarden)
                {
                    GameObject temp = Instantiate(fishBowlPrefab.gameObject);
                    if (fishBowlData.GardenIndex >= this.gardenList.Count + GameConsts.NUM_OF_EARTH_GARDEN)
                    {
                        fishBowlData.GardenIndex = this.gardenList.Count + GameConsts.NUM_OF_EARTH_GARDEN - 1;
                    }
                    else
                    {
                        if (fishBowlData.GardenIndex < GameConsts.NUM_OF_EARTH_GARDEN)
                        {
                            fishBowlData.GardenIndex += GameConsts.NUM_OF_EARTH_GARDEN;
                        }
                    }
                    int gardenIndex = fishBowlData.GardenIndex - GameConsts.NUM_OF_EARTH_GARDEN;
                    if (gardenIndex >= this.gardenList.Count || gardenIndex < 0)
                    {
                        Destroy(temp);
                        continue;
                    }
                    temp.transform.SetParent(this.gardenList[gardenIndex].transform);
                    temp.GetComponent<FishBowlBehavior>().Load(fishBowlData);
                }
                PlayerData.Current.fishBowlsSkyGarden.Clear();
            }
        }
    }

    /// <summary>
    /// Finds bowls by the fishbowl_rada tag and asks each to save itself. OnDisable and OnDestroy
    /// both call this, because loading cleared the saved lists.
    /// </summary>
    public void saveFishBowl()
    {
        GameObject[] fishBowls = GameObject.FindGameObjectsWithTag("fishbowl_rada");
        foreach (var fishBowl in fishBowls)
        {
            fishBowl.GetComponent<FishBowlBehavior>().Save();
        }
    }
    //
    public int GetTotalCat()
    {
        // Counts cats in unlocked gardens only, since locked gardens are not in gardenList.
        int numbercat = 0;
        for (int i = 0; i < this.gardenList.Count; i++)
		{
			numbercat += this.gardenList[i].meowList.Count;
		}
        return numbercat;
    }
    #region Notify New Item
    public void turnOffNotifyNewItem()
    {
        // Hides the badge's parent object and resets the inventory notice count in GameModel to 0.
        inventoryNewItemText.transform.parent.gameObject.SetActive(false);
        GameModel.ResetInventoryNotify(0);
    }

    public void turnOnNotifyNewItem()
    {
        inventoryNewItemText.transform.parent.gameObject.SetActive(true);
        inventoryNewItemText.text = GameModel.GetNumOfNewItem().ToString();
    }
    #endregion

    #region Social Requests notice
    /// <summary>
    /// The mail badge shows everything together, the request badge shows requests only and the
    /// social badge shows notifications plus chats. A badge whose count is zero has its parent
    /// hidden. With 2 requests, 1 notification and 3 chats, the badges read 6, 2 and 4.
    /// </summary>
    private void ShowMailNotice(int fbRequestsCount, int unreadNotificationsCount, int unreadConversationsCount)
    {
        int sum = unreadNotificationsCount + unreadConversationsCount;
        int allItems = sum + fbRequestsCount;

        if (allItems > 0)
        {
            txtMail.transform.parent.gameObject.SetActive(true);
            txtMail.text = allItems + "";
        }
        else
        {
            txtMail.transform.parent.gameObject.SetActive(false);
        }

        if (fbRequestsCount > 0)
        {
            txtFbRequest.transform.parent.gameObject.SetActive(true);
            txtFbRequest.text = fbRequestsCount.ToString();
        }
        else
        {
            txtFbRequest.transform.parent.gameObject.SetActive(false);
        }
        
        if (sum > 0)
        {
            txtSocial.transform.parent.gameObject.SetActive(true);
            txtSocial.text = sum.ToString();
        }
        else
        {
            txtSocial.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the cached notification and chat counts, so callers only need to supply the request
    /// count.
    /// </summary>
    public void ShowMailNotice(int fbRequestsCount)
    {
        ShowMailNotice(fbRequestsCount, numOfUnreadNoti, numOfUnreadChat);
    }
    #endregion

    /// <summary>
    /// Resets the screen index and checks mode refresh times before Init loads buses. It creates
    /// the bus info and unblock dialogs up front and disables them, so later code only toggles
    /// them. It reads the unread counts and registers listeners that refresh the badges when they
    /// change, sets up the garden name field and cancels and clears local notifications.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        currentScreenIndex = 0;
        GameModel.Instance.checkTimeRefreshMode();
        busInfo = AppManager.ShowDialog<BusInfo>("prefabs/simulation/DialogBusInfo");
        busInfo.disable();
        if (dialogUnblockGarden == null)
        {
            dialogUnblockGarden = AppManager.ShowDialog<DialogUnblockGardenBehaviour>("prefabs/simulation/DialogUnblockGarden");
            dialogUnblockGarden.disable();
        }
        numOfUnreadNoti = GetSocialSdk.Core.GetSocial.Instance.UnreadNotificationsCount;
        numOfUnreadChat = GetSocialSdk.Chat.GetSocialChat.Instance.UnreadConversationsCount;
        ClassSingleton<FBSocialProvider>.Instance.CheckRequestMessage();
        GetSocialSdk.Core.GetSocial.Instance.SetOnUnreadNotificationsCountChangeListener(numUnread =>
        {
            numOfUnreadNoti = numUnread;
            ClassSingleton<FBSocialProvider>.Instance.CheckRequestMessage();
            ShowMailNotice(ClassSingleton<FBSocialProvider>.Instance.MessageCount, numOfUnreadNoti, numOfUnreadChat);
        });
        GetSocialSdk.Chat.GetSocialChat.Instance.SetOnUnreadConversationsCountChangeListener(numUnread =>
        {
            numOfUnreadChat = numUnread;
            ClassSingleton<FBSocialProvider>.Instance.CheckRequestMessage();
            ShowMailNotice(ClassSingleton<FBSocialProvider>.Instance.MessageCount, numOfUnreadNoti, numOfUnreadChat);
        });
        GardenName.text = PlayerData.Current.gardenname;
        GardenName.enabled = false;
        GardenName.onEndEdit.AddListener((string name) =>
        {
            PlayerData.Current.gardenname = GardenName.text;
            GardenName.enabled = false;
        });
        LocalNotification.CancelPush();
        LocalNotification.ClearNotification();
        ClassSingleton<FBSocialProvider>.Instance.CheckAndUpdateInfo();
        if (TimeEnd >= DateTime.Now)
        {
            for (int i = 0; i < GameObjectDestroy.Length; i++)
            {
                GameObjectDestroy[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Currency labels are written without animation first, so the animated updaters later have
    /// numeric text to parse. The bus stop enters screenlist before loadGarden appends the gardens.
    /// During the tutorial, Init runs at once. Otherwise the what's-new callbacks, on success or
    /// failure, go through CheckUnboxReward, which either shows a pending unbox or calls Init.
    /// </summary>
    void Start()
    {
        if (TimeStart < DateTime.Now)
        {
            if (TickerButton)
            {
                TickerButton.gameObject.SetActive(true);
                TickerButton.onClick.AddListener(() =>
                {
                    Application.OpenURL(URLAndroid);
                });
            }
        }
        else
        {
            if (TickerButton)
            {
                TickerButton.gameObject.SetActive(false);
            }
        }
        UpdateCoinAndDiamond(false);
        UpdateLevelUI();
        screenlist.Add(busstopObjects);
        halfCameraW = GameModel.Instance.CameraWidth / 2f;
        isStartMoving = false;
        if (CameraBehaviour.HaveBatteryToRefresh() && CameraBehaviour.checkTimeRefreshBattery())
        {
            UpdateBatteryUI();
        }
        PanelItemBehaviour.Instance.Init();
        warehouseUI.SetActive(false);
        loadGarden();
        IsInFirstTimesTutorial = (PlayerData.Current.HaveShowFirstTimesSimulationTutorial == false);
        if (IsInFirstTimesTutorial)
        {
            Init();
            if (PlayerData.Current.HaveSelectLanguage == false)
            {
                ShowLanguageSelect();
            }
            else
            {
                ShowFirstTimesTutorial();
            }
        }
        else
        {
            whatNew.OnCompletedLoad = () => { CheckUnboxReward(false, true); };
            whatNew.OnFailedLoad = () => { CheckUnboxReward(false, true); };
            whatNew.InitWhatNews();
        }
        GetCake();
        if (currentScreenIndex != 0 && !this.IsInFirstTimesTutorial)
        {
            // Opening on a garden screen outside the tutorial jumps the camera there instantly and
            // shows the warehouse UI. The rating prompt runs through SafeRunAction only if the
            // user has not finished rating, the record_rate_next_legendary_cat key is not set and
            // a legendary cat was just bought.
            updateCurrentScreen(true);
            warehouseUI.SetActive(true);

            if (!DialogRating.HaveUserFinishRatingGame() && PlayerPrefs.GetInt("record_rate_next_legendary_cat") != 1 && justHaveBuyLegendaryCat)
            {
                AppManager.Instance.SafeRunAction(() =>
                {
                    SimulationInstanceBehaviour.Instance.hideUI();
                    AppManager.ShowRating("record_rate_next_legendary_cat");
                }, 0f);
            }
        }
        else if (currentScreenIndex == 0)
        {
            currentScreenIndex = 0;
            currentScreen = busstopObjects.transform;
        }
        int numOfNewItem = GameModel.GetNumOfNewItem();
        if (numOfNewItem > 0)
        {
            inventoryNewItemText.text = numOfNewItem.ToString();
        }
        else
        {
            turnOffNotifyNewItem();
        }
        LoadLanguage();
        SetCatbookStatus(GetNumberOfCatTypeOwned());
        Singleton<AchievementController>.Instance.SetCollectMeowEvent();
        Singleton<SoundController>.Instance.playBackgroundMusic(GameConsts.DEFAULT_SOUND_SIMULATION_BACKGROUND_MUSIC, true);
        Singleton<SoundController>.Instance.playEnviromentSound();
        Singleton<AnalyticManager>.Instance.CheckUpdateOnLauch();
        EngageABTesting();
        Singleton<AnalyticManager>.Instance.CheckCurrentOffer();
        
        // totalcats counts every cat entry from the inventory and the unlocked saved gardens,
        // duplicates included.
        PlayerData.Current.totalcats = AllCatsInData().Count;
        BathRoomService.Instance.Load();
    }

    private void EngageABTesting()
    {
        Singleton<AnalyticManager>.Instance.EngageUnboxGiftABTesting();
        Singleton<AnalyticManager>.Instance.EngageFeatureShopABTesting();
        Singleton<AnalyticManager>.Instance.EngageCatGiftRateABTesting();
        Singleton<AnalyticManager>.Instance.EngageLevel2UserABTesting();
    }

    /// <summary>
    /// Saves the bowls, unloads the listed textures and clears the singleton reference.
    /// </summary>
    protected override void OnDestroy()
    {
        saveFishBowl();
        for (int i = 0; i < listTexture.Count; i++)
        {
            Resources.UnloadAsset(listTexture[i]);
        }
        _instance = null;
    }

    /// <summary>
    /// Stops every coroutine started on this behaviour, including the tutorial chain and the daily
    /// reward countdown. The coin and diamond counters run on AppManager and are not stopped here.
    /// </summary>
    void OnDisable()
    {
        saveFishBowl();
        StopAllCoroutines();
    }

    /// <summary>
    /// After the tutorial, timer adds smoothDeltaTime each frame, and once it passes 60 seconds one
    /// cat talks and the timer resets. The back key ignores presses while timer is under 2, so it
    /// stays inactive until the tutorial is done and for the first two seconds after each reset.
    /// </summary>
    void Update()
    {
        if (PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            timer += Time.smoothDeltaTime;
            if (timer > 60f)
            {
                PickOneMeowToSetTalk();
                timer = 0;
            }
        }
    }

    public void OpenShop(OpenShopTo shopMovingTo = OpenShopTo.None, System.Action OnCompletedCloseShop = null, System.Action OnCompletedOpenShop = null)
    {
        // Hides the UI, then passes the open callback to ShopController before the close callback.
        hideUI();
        ShopController.OpenShop(shopMovingTo, OnCompletedOpenShop, OnCompletedCloseShop);
    }

    private void OnCameraMoveDone()
    {
        // In phase one a swipe succeeds when it lands on the bus stop; in other phases it succeeds
        // when it lands on a garden. Landing anywhere else sets the swipe reset flag so the hint
        // shows again. Outside the tutorial the ground drag is turned back on, and the bus UI is
        // shown on screen 0.
        if (IsInFirstTimesTutorial)
        {
            if (GameModel.Instance.FirstTimesTutorialPhaseNumber == 1)
            {
                if (currentGarden == null)
                {
                    IsFinishFirstTimesTutorialPart = true;
                }
                else
                {
                    IsResetFirstTimesTutorialSwipeLeft = true;
                }
            }
            else
            {
                if (currentGarden != null)
                {
                    IsFinishFirstTimesTutorialPart = true;
                }
                else
                {
                    IsResetFirstTimesTutorialSwipeLeft = true;
                }
            }
        }
        else
        {
            groundMove.gameObject.SetActive(true);
            if (currentScreenIndex == 0)
            {
                BusUI.SetActive(true);
            }
        }
        isStartMoving = false;
        if (currentGarden == null)
        {
            return;
        }
        // An unlocked garden shows the warehouse UI, except during the tutorial, and hides the
        // unlock board. A locked garden shows the board.
        if (currentGarden.mInfo.isUnblock)
        {
            if (!IsInFirstTimesTutorial)
            {
                warehouseUI.SetActive(true);
            }
            hideUnblockGardenBoard();
        }
        else
        {
            showUnblockGardenBoard();
        }
    }
    //-----------------------System Button-----------------
    public void OnApplicationPause(bool pause)
    {
        // Runs on resume only, after the tutorial and when no unbox dialog is open. It refreshes
        // mode timers and rebuilds missing buses, hides the daily button once every week is
        // claimed and opens the reward when it is due outside the tutorial.
        if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
            return;
        if (pause)
        {
        }
        else
        {
            if (UnboxReward.Instance != null)
                return;
            GameModel.Instance.checkTimeRefreshMode();
            refreshBus();
            
            if (!HaveNotReceivedAllDailyReward())
            {
                buttonDailyReward.SetActive(false);
            }
            if (!IsInFirstTimesTutorial && HaveNotReceivedAllDailyReward() && IsTimeToReceiveDailyReward())
            {
                ShowDailyReward(PlayerData.Current.DailyRewardWeek, PlayerData.Current.DailyRewardDay);
            }
            Singleton<AnalyticManager>.Instance.CheckUpdateOnResume();
        }
    }

    public void TurnOffDialyRewardButton()
    {
        if (!HaveNotReceivedAllDailyReward())
        {
            buttonDailyReward.SetActive(false);
        }
    }

    public void DoUnboxReward(float timeToWait = 0f)
    {
        List<int> listReward = PlayerData.Current.rewardAcquired;
        // Acts only when rewards are pending. It dims to half, blocks raycasts and opens the unbox
        // dialog after timeToWait seconds.
        if (listReward != null && listReward.Count > 0)
        {
            black.mAlpha = 0.5f;
            black.turnOn();
            dialogPreventRayCast.SetActive(true);
            StartCoroutine(ShowUnboxRewardWithTime(timeToWait, listReward));
        }
    }

    public void EnableFadeNight(float timeToTurnoff = 10f)
    {
        // Kills the running fade so two tweens never compete, then fades to 70% black over 0.5
        // seconds. It cancels the pending DisableFadeNight, so repeated calls extend the night:
        // calls at 0 and 4 seconds with 10 each end it at 14 seconds. currentGarden must be
        // non-null, since its mIndex is read.
        FadeNight.DOKill();
        FadeNight.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        GardenFirework = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex;
        CancelInvoke("DisableFadeNight");
        FireworkCatDanceEffect(timeToTurnoff);
        Invoke("DisableFadeNight", timeToTurnoff);
    }

    protected void FireworkCatDanceEffect(float time)
    {
        // Finds the first unlocked garden whose mIndex matches. Its cats that are neither dirty
        // nor under the carrot effect switch to the dance state for the given time, and the search
        // then stops.
        for (int i = 0; i < gardenList.Count; i++)
        {
            if (gardenList[i].mIndex == GardenFirework)
            {
                for (int j = 0; j < MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList[i].meowList.Count; j++)
                {
                    if (!gardenList[i].meowList[j].IsDirtyTime && !gardenList[i].meowList[j].underCarrotEffect)
                    {
                        gardenList[i].meowList[j].GetStateMachine().ChangeState<MeowDanceState>()
                            .SetDanceForFireWork(time);
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so renaming it breaks the night effect.
    /// </summary>
    protected void DisableFadeNight()
    {
        FadeNight.DOKill();
        FadeNight.DOColor(new Color(0, 0, 0, 0), 0.5f);
    }

    private void GetCake()
    {
        // PlayerPrefs key CAKE holds a pending item id. One unit is granted, counted as a new
        // inventory item and given an effect notice, the panel is refreshed and data saved, and
        // the key is cleared so the item is granted only once.
        string cake = PlayerPrefs.GetString("CAKE", string.Empty);
        if (!string.IsNullOrEmpty(cake))
        {
            PanelItemBehaviour.Instance.UpdateBoughtItem(cake, 1);
            GameModel.AddNewItemToInventory(1);
            GameModel.addListEffectNotice(cake);
            PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
            PanelItemBehaviour.Instance.UpdareFeatureItems();
            PlayerData.Save();
            PlayerPrefs.SetString("CAKE", string.Empty);
        }
    }
    public void CheckUnboxReward(bool isShowUnbox = false, bool initInNextStep = true)
    {
        List<int> listReward = PlayerData.Current.rewardAcquired;
        // Shows the unbox dialog when forced or when rewards are pending. If the item panel is
        // inactive the screen index is reset to 0. It uses full black and raycast blocking for the
        // one-second delay. With no rewards, initInNextStep runs Init and, once after a match-3
        // game, the level rating check.
        if (isShowUnbox || (listReward != null && listReward.Count > 0))
        {
            IsShowingUnbox = true;
            if (PanelItemBehaviour.Instance.gameObject.activeSelf == false)
            {
                currentScreenIndex = 0;
            }
            black.maxBlack();
            black.turnOn();
            dialogPreventRayCast.SetActive(true);
            StartCoroutine(ShowUnboxRewardWithTime(1f, listReward));
        }
        else
        {
            if (initInNextStep)
            {
                Init();
                if (GameModel.Instance.IsPlayedMatch3)
                {
                    GameModel.Instance.IsPlayedMatch3 = false;
                    int currentLevelRating = DialogRating.CheckRattingAtLevel();
                    DialogRating.ShowRateDialogAtLevel(currentLevelRating);
                }
            }
        }
    }

    /// <summary>
    /// Init can be reached from Start and from CheckUnboxReward. This flag makes only the first
    /// call per instance do anything.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// Loads buses and fish bowls. During the tutorial it hides the bus UI. The daily reward opens
    /// when due outside the tutorial, and otherwise the bus offer check runs. After the tutorial it
    /// starts the reward countdown and turns the layout group back on. Achievements start after 3
    /// seconds through Invoke by name.
    /// </summary>
    public void Init()
    {
        if (isInited)
            return;
        isInited = true;
        loadbus();

        loadFishBowl();
        if(PlayerData.Current.HaveShowFirstTimesSimulationTutorial == false)
        {
            BusUI.SetActive(false);
        }
        if (!HaveNotReceivedAllDailyReward())
        {
            buttonDailyReward.SetActive(false);
        }
        if(!IsInFirstTimesTutorial && HaveNotReceivedAllDailyReward() && IsTimeToReceiveDailyReward())
        {
            ShowDailyReward(PlayerData.Current.DailyRewardWeek, PlayerData.Current.DailyRewardDay);
        }
        else
        {
            CheckBusIsEmptyAll();
        }
        
        if (PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            updateTimeDailyReward();
            panelMenuBottom.GetComponent<HorizontalLayoutGroup>().enabled = true;
        }
        Invoke("InitAchievement", 3f);
    }
    void InitAchievement()
    {
        if (PlayerData.Current.HaveShowFirstTimesSimulationTutorial == true)
            Singleton<AchievementController>.Instance.Init();
    }
    //-----------------GroundEvent-------------
    public void move(Vector3 distance)
    {
        // Clamped on screen 0 so that x - halfCameraW stays at or above offsetLeft; with
        // halfCameraW 5 and offsetLeft 0 the minimum x is 5. On the last screen x may not pass
        // that screen's position. A drag that needs no clamping is dropped while the donate box is
        // open. Dragging from a locked garden hides its board.
        Vector3 newposition = cameraHolder.position;
        newposition.x = newposition.x - distance.x / 2f;
        if (currentGarden != null && !currentGarden.mInfo.isUnblock)
        {
            dialogUnblockGarden.disable();
        }
        if (newposition.x - halfCameraW < offsetLeft && currentScreenIndex == 0)
        {
            newposition.x = offsetLeft + halfCameraW;
            cameraHolder.position = newposition;
            return;
        }
        if (newposition.x > currentScreen.position.x && currentScreenIndex == screenlist.Count - 1)
        {
            newposition.x = currentScreen.position.x;
            cameraHolder.position = newposition;
            return;
        }
        if (DonateBox != null)
        {
            return;
        }
        cameraHolder.position = newposition;
    }

    /// <summary>
    /// Ignored while a tween is running. Moving beyond one twelfth of CameraWidth from the current
    /// screen's x switches screens, and anything less snaps back. With CameraWidth 12, x more than
    /// 1 unit to the right of the screen goes to the next one. During the tutorial the warehouse
    /// and bus UI are hidden.
    /// </summary>
    public void release()
    {
        if (isStartMoving)
        {
            return;
        }
        Vector3 currentpos = cameraHolder.position;
        if (currentpos.x > currentScreen.position.x + GameModel.Instance.CameraWidth / 12)
        {
            switchNextScreen();
        }
        else
        {
            if (currentpos.x < currentScreen.position.x - GameModel.Instance.CameraWidth / 12)
            {
                switchPreviousScreen();
            }
            else
            {
                backToCurrentScreen(CameraBackSpeed);
            }
        }
        if (IsInFirstTimesTutorial)
        {
            warehouseUI.SetActive(false);
            BusUI.SetActive(false);
        }
    }
    //CAMERA MOVING
    private void switchPreviousScreen()
    {
        currentScreenIndex--;
        updateCurrentScreen();
    }

    private void switchNextScreen()
    {
        currentScreenIndex++;
        updateCurrentScreen();
    }
    /// <summary>
    /// Moves forward one screen with no tween, so OnCameraMoveDone does not run and no tutorial
    /// flag changes.
    /// </summary>
    private void moveToNextScreen()
    {
        currentScreenIndex++;
        updateCurrentScreen(true);
    }

    public void MoveToGarden(int idGarden)
    {
        currentScreenIndex = idGarden;
        updateCurrentScreen();
    }

    /// <summary>
    /// After moving, callbackDelay runs through SafeRunAction with a 0.4 second delay, the same
    /// length as the camera tween.
    /// </summary>
    public void MoveToGarden(int gardenId, System.Action callbackDelay)
    {
        MoveToGarden(gardenId);
        AppManager.Instance.SafeRunAction(callbackDelay, 0.4f);
    }

    private void updateCurrentScreen(bool InstantlyMove = false)
    {
        // Clamps the index; 9 with six screens becomes 5. The bus UI is hidden away from screen 0.
        // An instant move sets the holder directly, with z -10, and moves AppManager's transform
        // to the camera position. The other path tweens and ends in OnCameraMoveDone.
        if (currentScreenIndex < 0)
        {
            currentScreenIndex = 0;
        }
        else
        {
            if (currentScreenIndex >= screenlist.Count)
            {
                currentScreenIndex = screenlist.Count - 1;
            }
        }
        if (currentScreenIndex != 0)
        {
            BusUI.SetActive(false);
        }
        currentScreen = screenlist[currentScreenIndex].transform;
        currentGarden = currentScreen.GetComponent<GardenBehaviour>();
        if (InstantlyMove)
        {
            cameraDes = currentScreen.transform.position;
            cameraDes.z = -10;
            cameraHolder.position = cameraDes;
            AppManager.SetToCameraPosition(MonoSingleton<AppManager>.Instance.transform, 0f, 0f, 1f);
            return;
        }
        backToCurrentScreen(CameraSwapSpeed);
    }

    private void backToCurrentScreen(float movespeed = 25f)
    {
        // The ground drag stays off during the tween and OnCameraMoveDone turns it back on outside
        // the tutorial. On the bus stop or a locked garden the warehouse UI and UFO button are
        // hidden. An unlocked garden hands its cats to the dressing room. Only x is tweened, over
        // 0.4 seconds.
        groundMove.gameObject.SetActive(false);
        if (currentGarden == null || !currentGarden.mInfo.isUnblock)
        {
            warehouseUI.SetActive(false);
            animBtnUFO.gameObject.SetActive(false);
        }
        else
        {
            Singleton<DressingRoomBehaviour>.Instance.listMeow = currentGarden.meowList;
        }
        cameraDes = currentScreen.transform.position;
        cameraDes.z = -10;
        isStartMoving = true;
        float time = 0.4f;
        cameraHolder.DOMoveX(cameraDes.x, time).OnComplete(OnCameraMoveDone);
    }
    //-----------------End GroundEvent-------------
    private void _hideHUDUI(bool turnLightOff = true)
    {
        // turnLightOff chooses whether the dim overlay comes on. Raycast blocking and hiding the
        // warehouse UI happen either way.
        HUD.SetActive(false);
        if (turnLightOff) {
            black.turnOn();
        }
        dialogPreventRayCast.SetActive(true);
        warehouseUI.SetActive(false);
    }
    public void HideUIForShop()
    {
        black.turnOn();
        black.mAlpha = 0.5f;
        panelMenuCamera.SetActive(false);
        panelMenu.SetActive(false);
        dialogPreventRayCast.SetActive(true);
    }
    private void _hideOtherUI()
    {
        panelMenuCamera.SetActive(false);
    }
    private void _showOtherUI()
    {
        panelMenuCamera.SetActive(true);
    }

    private void _showHUDUI(bool turnOffTouch = true)
    {
        // With turnOffTouch, the dim and raycast block are removed, and the menus, bowl and camera
        // button come back unless the item panel is active. The warehouse UI is then shown only
        // for an unlocked current garden.
        HUD.SetActive(true);
        if (turnOffTouch)
        {
            black.turnOff();
            dialogPreventRayCast.SetActive(false);
            if (!PanelItemBehaviour.Instance.gameObject.activeSelf)
            {
                if (!panelMenu.activeInHierarchy)
                {
                    panelMenu.SetActive(true);
                }
                if (!panelMenuBottom.gameObject.activeInHierarchy)
                {
                    panelMenuBottom.gameObject.SetActive(true);
                }

                if (!foodBowl.gameObject.activeInHierarchy)
                {
                    foodBowl.gameObject.SetActive(true);
                }

                if (!panelMenuCamera.activeInHierarchy)
                {
                    panelMenuCamera.SetActive(true);
                }
            }
        }
        if (currentGarden != null && currentGarden.mInfo.isUnblock)
        {
            warehouseUI.SetActive(true);
        }
        else
        {
            warehouseUI.SetActive(false);
        }
    }

    public void hideBotUI(bool isHideOtherUI = false, bool isHideFoodBowl = true)
    {
        panelMenuBottom.gameObject.SetActive(false);
        if (isHideFoodBowl)
            foodBowl.gameObject.SetActive(false);

        if (isHideOtherUI)
        {
            _hideOtherUI();
        }
    }
    
    public void ShowHUDDisableUI()
    {
        hideBotUI(false);
        HUD.gameObject.SetActive(true);
        dialogPreventRayCast.gameObject.SetActive(true);
        DisableTouchHUD();
        _hideOtherUI();
    }

    public void DisableUI()
    {
        black.turnOn();
        dialogPreventRayCast.SetActive(true);
        warehouseUI.SetActive(false);
    }

    public void showUI(bool turnOffDisableTouch = true)
    {

        // ReferenceEquals checks the raw reference and not Unity's destroyed-object equality.
        // Nothing is shown while the shop is open.
        if (!ReferenceEquals(ShopManager.Instance, null))
        {
            if (ShopManager.Instance.IsShopOpening)
            {
                return;
            }
        }
        _showHUDUI(turnOffDisableTouch);
        EnableTouchHUD();
    }

    public void HideMissionUI()
    {
        MissionButton.gameObject.SetActive(false);
    }

    public void ShowMissionUI()
    {
        MissionButton.gameObject.SetActive(true);
    }

    public void hideUI(bool isHideOtherUI = false, bool turnLightOff = true)
    {
        _hideHUDUI(turnLightOff);
        if (isHideOtherUI)
        {
            _hideOtherUI();
        }
    }

    public void DisableTouchHUD()
    {
        // The HUD's first child must carry a GraphicRaycaster. Turning it off stops HUD clicks
        // while leaving the HUD visible.
        HUD.transform.GetChild(0).GetComponent<GraphicRaycaster>().enabled = false;
    }
    public void EnableTouchHUD()
    {
        HUD.transform.GetChild(0).GetComponent<GraphicRaycaster>().enabled = true;
    }
    //-----------------End System button--------------
    //HUD UI
    #region shortcut panel
    [HideInInspector]
    public bool isShowShortCutPanel = false;
    /// <summary>
    /// Anchored y positions for the bottom panels. Showing the shortcut slides the bottom menu down
    /// to -200 over 0.2 seconds, then enables the shortcut panel and slides it up to 157, taking
    /// 0.4 seconds in all. Hiding reverses the order, and the message panel works the same way.
    /// </summary>
    private const float BOT_MENU_IDLE_POS_Y = 157f;
    private const float BOT_MENU_HIDE_POS_Y = -200f;
    public void ShowShopShortcutPanel()
    {
        isShowShortCutPanel = true;
        float duration = 0.2f;
        panelMenuBottom.DOAnchorPosY(BOT_MENU_HIDE_POS_Y, duration)
            .OnComplete(() =>
            {
                panelShopShortcut.gameObject.SetActive(true);
                panelShopShortcut.DOAnchorPosY(BOT_MENU_IDLE_POS_Y, duration);
            });
    }
    public void HideShopShortcutPanel()
    {
        isShowShortCutPanel = false;
        float duration = 0.2f;
        
        panelShopShortcut.DOAnchorPosY(BOT_MENU_HIDE_POS_Y, duration)
            .OnComplete(() => {
                panelShopShortcut.gameObject.SetActive(false);
                panelMenuBottom.DOAnchorPosY(BOT_MENU_IDLE_POS_Y, duration);
            });
    }

    public void ShowMessagePanel()
    {
        float duration = 0.2f;

        panelMenuBottom.DOAnchorPosY(BOT_MENU_HIDE_POS_Y, duration)
            .OnComplete(() =>
            {
                panelMenuMessage.gameObject.SetActive(true);
                panelMenuMessage.DOAnchorPosY(BOT_MENU_IDLE_POS_Y, duration);
            });
    }
    public void HideMessagePanel()
    {
        float duration = 0.2f;

        panelMenuMessage.DOAnchorPosY(BOT_MENU_HIDE_POS_Y, duration)
            .OnComplete(() => {
                panelMenuMessage.gameObject.SetActive(false);
                panelMenuBottom.DOAnchorPosY(BOT_MENU_IDLE_POS_Y, duration);
            });
    }
    #endregion
    //==Menu trên cùng (mệnh lệnh đến từ menu dưới cùng)
    public void openPanelItem()
    {
        // Opens the item panel on the cloth tab and hides the bottom menu and food bowl. The UFO
        // button's Appear animation plays only if the button was hidden.
        warehouseUI.SetActive(true);
        PanelItemBehaviour.Instance.scrollRect.reactiveAll();
        PanelItemBehaviour.Instance.appear();
        PanelItemBehaviour.Instance.OpenTabCloth();
        panelMenuBottom.gameObject.SetActive(false);
        foodBowl.gameObject.SetActive(false);
        if (!animBtnUFO.gameObject.activeSelf)
        {
            animBtnUFO.gameObject.SetActive(true);
            animBtnUFO.Play("Appear", -1, 0f);
        }
    }

    public void openPanelCat()
    {
        warehouseUI.SetActive(true);
        PanelItemBehaviour.Instance.scrollRect.reactiveAll();
        PanelItemBehaviour.Instance.appear();
        PanelItemBehaviour.Instance.OpenTabCat();
        panelMenuBottom.gameObject.SetActive(false);
    }

    public void openPanelItemWithFilter(List<string> types)
    {
        warehouseUI.SetActive(true);
        PanelItemBehaviour.Instance.scrollRect.showListItemByType(types);
        PanelItemBehaviour.Instance.appear();
        panelMenuBottom.gameObject.SetActive(false);
    }

    public void closePanelMessage()
    {
        // Only while the item panel is inactive, any open message or shortcut panel slides away.
        if (!PanelItemBehaviour.Instance.gameObject.activeInHierarchy)
        {
            if (panelMenuMessage.gameObject.activeSelf)
            {
                HideMessagePanel();
            }
            if (panelShopShortcut.gameObject.activeSelf)
            {
                HideShopShortcutPanel();
            }
        }
    }

    public void closePanelItem()
    {
        // Does nothing during the tutorial. While the donate box is open, the panel goes back and
        // the donation is cancelled instead of restoring the bottom menu. An active UFO button
        // plays Disappear from the start.
        if (IsInFirstTimesTutorial)
        {
            return;
        }
        if (!PanelItemBehaviour.Instance.gameObject.activeInHierarchy)
        {
            if (panelMenuMessage.gameObject.activeSelf)
            {
                HideMessagePanel();
            }
            if (panelShopShortcut.gameObject.activeSelf)
            {
                HideShopShortcutPanel();
            }
        }
        if (DonateBox != null)
        {
            PanelItemBehaviour.Instance.goback();
            DonateBox.cancelDonate();
        }
        else {
            panelMenuBottom.gameObject.SetActive(true);
            foodBowl.gameObject.SetActive(true);
        }
        PanelItemBehaviour.Instance.disappear();
        if (animBtnUFO.gameObject.activeSelf)
        {
            animBtnUFO.enabled = true;
            animBtnUFO.Play("Disappear", -1, 0f);
        }
    }

    public void openPanelCloth()
    {
        PanelItemBehaviour.Instance.appear();
        panelMenu.SetActive(false);
    }
    public void closePanelCloth()
    {
        PanelItemBehaviour.Instance.disappear();
        panelMenu.SetActive(true);
    }
    //Methof set text coin and diamond

    public void updateTextCoin(bool withAnim = true)
    {
        // The animated path stops the previous counter before starting a new one, so two
        // coroutines never write the same label. They run on AppManager, so this behaviour's
        // StopAllCoroutines does not stop them.
        if (withAnim)
        {
            if (lastCoinCoroutine != null)
            {
                AppManager.Instance.StopCoroutine(lastCoinCoroutine);
            }
            lastCoinCoroutine = _updateTextCoin();
            AppManager.Instance.StartCoroutine(lastCoinCoroutine);
        }
        else
        {
            txtCoin.text = userCoin.ToString();
        }
    }
    private IEnumerator lastCoinCoroutine = null;
    private IEnumerator _updateTextCoin()
    {
        // The label must parse as a number. Each frame moves one hundredth of the starting gap,
        // clamped so it cannot pass the target. From 200 to 1200 it steps by 10 and finishes after
        // about 100 frames.
        float currentCoin = float.Parse(txtCoin.text);
        float ratio = (PlayerData.Current.coin - currentCoin) / 100;
        while (currentCoin != PlayerData.Current.coin)
        {
            if (ratio < 0)
            {
                currentCoin = Mathf.Clamp(currentCoin + ratio, PlayerData.Current.coin, int.MaxValue);
            }
            else
            {
                currentCoin = Mathf.Clamp(currentCoin + ratio, 0, PlayerData.Current.coin);
            }
            txtCoin.text = ((int)currentCoin).ToString();
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }
    private IEnumerator lastDiamondCoroutine = null;
    public void updateTextDiamond(bool withAnim = true)
    {
        if (withAnim)
        {
            if (lastDiamondCoroutine != null)
            {
                AppManager.Instance.StopCoroutine(lastDiamondCoroutine);
            }
            lastDiamondCoroutine = _updateTextDiamond();
            AppManager.Instance.StartCoroutine(lastDiamondCoroutine);
        }
        else
        {
            txtDiamond.text = userDiamond.ToString();
        }
    }
    private IEnumerator _updateTextDiamond()
    {
        // Same stepping as the coin counter: one hundredth of the starting gap per frame, clamped
        // at the target, from the number parsed out of the label.
        float currentDiamond = float.Parse(txtDiamond.text);
        float ratio = (PlayerData.Current.diamond - currentDiamond) / 100;
        while (currentDiamond != PlayerData.Current.diamond)
        {
            if (ratio < 0)
            {
                currentDiamond = Mathf.Clamp(currentDiamond + ratio, PlayerData.Current.diamond, int.MaxValue);
            }
            else
            {
                currentDiamond = Mathf.Clamp(currentDiamond + ratio, 0, PlayerData.Current.diamond);
            }
            txtDiamond.text = ((int)currentDiamond).ToString();
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }
    public void updateCoin(bool withAnim = true)
    {
        userCoin = PlayerData.Current.coin;
        updateTextCoin(withAnim);
    }

    public void bonusCoin(int bonus)
    {
        // Adds the bonus to the cached value used by the non-animated path, then starts the
        // animated update.
        userCoin += bonus;
        updateTextCoin(true);
    }

    public void updateDiamond(bool withAnim = true)
    {
        userDiamond = PlayerData.Current.diamond;
        updateTextDiamond(withAnim);
    }

    public void UpdateCoinAndDiamond(bool withAnim = true)
    {
        // The shop's own currency labels are updated as well when a shop instance exists.
        if (!ReferenceEquals(ShopManager.Instance, null))
        {
            ShopManager.Instance.UpdateCoinsAndDiamonds(withAnim);
        }
        updateCoin(withAnim);
        updateDiamond(withAnim);
    }

    private void InstantiateCoinEffect(Vector3 startPos, TypeEffect type, float multipleSpeed = 1f, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        GameObject s = null;
        // The pooled object depends on the type. It starts at a random point within 2 units of
        // startPos, and every child renderer is moved to the requested sorting layer and order
        // before it flies to the matching HUD target.
        switch (type)
        {
            case TypeEffect.Coin:
                {
                    s = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.coinFly);
                }break;
            case TypeEffect.Diamonds:
                {
                    s = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.diamondFly);
                }break;
            case TypeEffect.Fish:
                {
                    s = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.fish);
                }break;
            case TypeEffect.Xp:
                {
                    s = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.xp);
                }break;
        }

		s.transform.position = startPos + UnityEngine.Random.insideUnitSphere * 2;
		FlyToTargetBehaviour script = s.GetComponent<FlyToTargetBehaviour>();
		script.multipleSpeed = multipleSpeed;
        Vector3 endPosition = Vector3.zero;
        try
		{
            Renderer[] r1 = s.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < r1.Length; i++) {
                r1[i].sortingLayerName = overlayLayer;
                r1[i].sortingOrder = overlayLayerInt;
            }
        }
        catch
        {
        }
        switch (type)
        {
            case TypeEffect.Coin:
                {
                    endPosition = CoinChild.position;
                }break;
            case TypeEffect.Diamonds:
                {
                    endPosition = DiamondChild.position;
                }break;
            case TypeEffect.Fish:
                {
                    endPosition = FishChild.position;
                }break;
			case TypeEffect.Xp:
				{
					endPosition = XpChild.position;
				}break;
        }
        script.SetFlyTo(endPosition);
    }

    private IEnumerator GetCoinSuccessEffect(Vector3 startPos, int num, TypeEffect type, float multipleSpeed, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        // Spawns num objects 0.1 seconds apart, so the default of 5 releases the last one about
        // half a second in.
        int i = 0;
        while (i < num)
        {
            yield return new WaitForSeconds(0.1f);
            InstantiateCoinEffect(startPos, type, multipleSpeed, overlayLayer, overlayLayerInt);
            i++;
        }
    }

    public void ShowParticleStar(Vector3 startPos)
    {
        
        // Takes a star particle from the pool and plays it at startPos. Any UnityException raised
        // while doing so is caught and ignored.
        GameObject particle = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.starFire);
        try
        {
            particle.transform.position = startPos;
            particle.GetComponent<ParticleSystem>().Play();   
        }
        catch (UnityException)
        {
        }
    }

    public void ShowCoinFlyEffect(Vector3 startPos, int num = 5, float multipleSpeed = 1f, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        StartCoroutine(GetCoinSuccessEffect(startPos, num, TypeEffect.Coin, multipleSpeed, overlayLayer, overlayLayerInt));
    }

    public void ShowDiamondFlyEffect(Vector3 startPos, int num = 5, float multipleSpeed = 1f, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        StartCoroutine(GetCoinSuccessEffect(startPos, num, TypeEffect.Diamonds, multipleSpeed, overlayLayer, overlayLayerInt));
    }

    public void DoItemFadeFly(Vector3 startPosition, Sprite itemImage, Vector3 localScale, Vector3 Rotation, float duration = 1f, FlyAndFade.Direction direction = FlyAndFade.Direction.Up, int strength = 10)
    {
        // Takes a fading item object from the pool and hands it the sprite, transform values,
        // duration, direction and strength.
        GameObject FlyFade = Singleton<GlobalObjectPool>.Instance.getFromPoolFade(GlobalObjectPool.objectFade.items);
        FlyFade.GetComponent<FlyAndFade>().Init(startPosition, itemImage, localScale, Rotation, duration, direction, strength);
    }

    public void ShowFishFlyEffect(Vector3 startPos, int num = 5, float multipleSpeed = 1f, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        StartCoroutine(GetCoinSuccessEffect(startPos, num, TypeEffect.Fish, multipleSpeed, overlayLayer, overlayLayerInt));
    }
    public void ShowXpFlyEffect(Vector3 startPos, int num = 5, float multipleSpeed = 1f, string overlayLayer = "top", int overlayLayerInt = 10)
    {
        StartCoroutine(GetCoinSuccessEffect(startPos, num, TypeEffect.Xp, multipleSpeed, overlayLayer, overlayLayerInt));
    }

    /*
     *CUSTOMIZE UI 
     */

    private void showUnblockGardenBoard()
    {
        // Moves the board's parent in front of the camera before enabling it, so it appears over
        // whichever garden is current.
        AppManager.SetToCameraPosition(this.dialogUnblockGarden.transform.parent, 0f, 0f, 1f);
        dialogUnblockGarden.enable();
    }

    private void hideUnblockGardenBoard()
    {
        if (dialogUnblockGarden != null)
        {
            dialogUnblockGarden.disable();
        }
    }

    //---------------Unbox Reward------------------
    public void ShowUnboxReward(List<int> list = null)
    {
        // ShowDialog may return null, in which case nothing happens. A null list is passed through
        // to the dialog unchanged.
        UnboxReward unboxreward = AppManager.ShowDialog<UnboxReward>("prefabs/simulation/DialogUnboxReward");
        if (unboxreward == null)
        {
            return;
        }
        unboxreward.Init(list);
    }

    //Cai nay muc dich lam cho user hinh dung cham, tranh do ket qua nhanh chong!
    private IEnumerator ShowUnboxRewardWithTime(float time, List<int> list)
    {
        // The HUD is hidden only if the dialog was created, so a failed dialog leaves the UI as it
        // was.
        yield return new WaitForSeconds(time);
        UnboxReward unboxreward = AppManager.ShowDialog<UnboxReward>("prefabs/simulation/DialogUnboxReward");
        if (unboxreward != null)
        {
            _hideHUDUI(true);
            unboxreward.Init(list);
        }
    }
    //---------------End Unbox Reward------------------
    public void UpdateBatteryUI()
    {
    }

    //----------------Daily Reward------------------
    public void ShowDailyReward()
    {
        // Creates the dialog once, resets the screen index, places the dialog 1 unit further along
        // z than the camera and shows the current week's config.
        if (dailyReward == null)
        {
            dailyReward = AppManager.ShowDialog<DialogDailyReward>("prefabs/simulation/dailyreward/DialogDailyReward");
        }
        currentScreenIndex = 0;
        Vector3 pos = Camera.main.transform.position;
        pos.z += 1;
        dailyReward.transform.parent.position = pos;
        dailyReward.enable();
        hideUI();
        dailyReward.Show(GameModel.Instance.dailyRewardConfig[PlayerData.Current.DailyRewardWeek]);
    }

    public void ShowDailyReward(int week, int day)
    { 
        // Week above 11 or day above 6 means there is nothing to show, so the button is hidden.
        // Days run 0 to 6, matching the wrap in setNextTimeReceiveDailyReward.
        if (week > 11 || day > 6)
        {
            buttonDailyReward.SetActive(false);
            return;
        }
        if (dailyReward == null)
        {
            dailyReward = AppManager.ShowDialog<DialogDailyReward>("prefabs/simulation/dailyreward/DialogDailyReward");
        }
        currentScreenIndex = 0;
        Vector3 pos = Camera.main.transform.position;
        pos.z += 1;
        dailyReward.transform.parent.position = pos;
        dailyReward.enable();
        hideUI();
        dailyReward.Show(week, day, GameModel.Instance.dailyRewardConfig[week], IsInFirstTimesTutorial);
    }

    public void removeDailyRewardInstance()
    {
        dailyReward = null;
    }

    public void setNextTimeReceiveDailyReward(int timespend)
    {
        // Advances the day, and day 7 wraps to day 0 of the next week. The next claim opens at the
        // time GameUtils gives for tomorrow. The push time is now plus 86400 seconds minus
        // timespend, so a timespend of 3600 gives 82800 seconds from now.
        PlayerData.Current.DailyRewardDay++;
        if (PlayerData.Current.DailyRewardDay >= 7)
        {
            PlayerData.Current.DailyRewardWeek++;
            PlayerData.Current.DailyRewardDay = 0;
        }
        TurnOffDialyRewardButton();
        PlayerData.Current.DailyRewardTime = GameUtils.getTomorrowTimeSecond();
        PlayerData.Current.DailyRewardTimeToPush = GameUtils.getCurrentTimeSecondLocalTime() + TIME_RECEIVE_DAILY_REWARD - timespend;
        PlayerData.Save();
    }

    private bool IsTimeToReceiveDailyReward()
    {
        // Due once the stored time is not after the current local time.
        return PlayerData.Current.DailyRewardTime - GameUtils.getCurrentTimeSecondLocalTime() <= 0;
    }
    public bool HaveNotReceivedAllDailyReward()
    {
        // True while the saved week is below the number of configured weeks.
        return PlayerData.Current.DailyRewardWeek < GameModel.Instance.dailyRewardConfig.Count;
    }

    private const int TIME_RECEIVE_DAILY_REWARD = 86400;

    public void updateTimeDailyReward()
    {
        // Does nothing once every week has been claimed; otherwise it starts the countdown
        // coroutine.
        if (!HaveNotReceivedAllDailyReward())
        {
            return;
        }
        if (UpdateTimeDailyReward != null)
        {
            StopCoroutine(UpdateTimeDailyReward);
        }
        StartCoroutine(_updateTimeDailyReward());
    }
    Coroutine UpdateTimeDailyReward;


    private const float TIME_CHECK_UPDATE_BATTERY = 5f;

    private IEnumerator _updateTimeDailyReward()
    {
        // Recomputes the remaining seconds every half second and shows the next-time label while
        // any remain. At zero it closes an open album, makes sure the reward dialog exists and
        // disables it, then waits until no dialog, unbox or camera move is active before showing
        // the reward.
        int timeSpend = (PlayerData.Current.DailyRewardTime - GameUtils.getCurrentTimeSecondLocalTime());
        updateDailyRewardRefreshText(timeSpend, string.Empty, string.Empty, string.Empty);
        if (timeSpend > 0)
        {
            nextTimeDailyReward.SetActive(true);
        }
        while (timeSpend > 0)
        {
            timeSpend = PlayerData.Current.DailyRewardTime - GameUtils.getCurrentTimeSecondLocalTime();
            updateDailyRewardRefreshText(timeSpend, string.Empty, string.Empty, string.Empty);
            yield return new WaitForSeconds(0.5f);
        }
        nextTimeDailyReward.SetActive(false);

        if (AppManager.mCurrentActiveDialog != null && AppManager.mCurrentActiveDialog.GetType() == typeof(AlbumBehaviour))
        {
            AlbumBehaviour album = (AlbumBehaviour)AppManager.mCurrentActiveDialog;
            album.CloseAlbum();
        }
        if (dailyReward == null)
        {
            dailyReward = AppManager.ShowDialog<DialogDailyReward>("prefabs/simulation/dailyreward/DialogDailyReward");
        }
        dailyReward.disable();
        if (!dailyReward.IsActive())
        {
            //Wait to unbox
            while (AppManager.mCurrentActiveDialog != null || UnboxReward.Instance != null || isStartMoving)
            {
                yield return null;
            }
            ShowDailyReward(PlayerData.Current.DailyRewardWeek, PlayerData.Current.DailyRewardDay);
        }
    }

    //Chuyển thời gian còn lại đến lần nhận tiếp theo về dạng HH:MM:SS
    private void updateDailyRewardRefreshText(int timeSpend, string hour, string min, string sec)
    {
        // More than 3600 seconds shows only the hour part with an h suffix, so 5400 uses the hour
        // label. Exactly 3600 or less shows the minute and second panel, as 125 does.
        GameUtils.formatTimeHHMM(timeSpend, ref hour, ref min, ref sec, false);
        if (timeSpend > 3600)
        {
            txtTimeDialyReward.gameObject.SetActive(true);
            panelTimeDailyReward.SetActive(false);
            txtTimeDialyReward.text = hour + "h";
        }
        else
        {
            txtTimeDialyReward.gameObject.SetActive(false);
            panelTimeDailyReward.SetActive(true);
            txtDailyRewardMin.text = min;
            txtDailyRewardSec.text = sec;
        }
    }
    //---------------End Daily Reward------------------

    //------------Ngưng nuôi BEGIN------------------//
    [HideInInspector]
    public DonateBehaviour DonateBox;

    public void ShowDonateBox(System.Action action = null)
    {
        // Opens the item panel and creates the donate dialog once, placing it 5 units up in front
        // of the camera. The HUD stays visible with touch off. While DonateBox is set, move drops
        // unclamped drags and closePanelItem cancels the donation.
        dialogPreventRayCast.SetActive(false);
        openPanelItem();
        if (DonateBox == null)
        {
            DonateBox = AppManager.ShowDialog<DonateBehaviour>("prefabs/simulation/DialogDonateBox");
        }
        AppManager.SetToCameraPosition(this.DonateBox.transform.parent, 0, 5, 1f);
        DonateBox.enable(action);
        HUD.SetActive(true);
        DisableTouchHUD();
    }
    //-----------Ngưng nuôi END--------------//


    //-----------Talk system-----------//
    private float timer = 0f;

    private void PickOneMeowToSetTalk()
    {
        // Picks a random free cat when there is one, and otherwise a random cat from the whole
        // garden. Nothing happens on the bus stop or in an empty garden.
        if (currentGarden != null)
        {
            if (currentGarden.meowList.Count > 0)
            {
                List<MeowBehaviour> m = new List<MeowBehaviour>();
                for (int i = 0; i < currentGarden.meowList.Count; i++)
                {
                    if (currentGarden.meowList[i].IsFree)
                    {
                        m.Add(currentGarden.meowList[i]);
                    }
                }
                if (m.Count > 0)
                {
                    m[UnityEngine.Random.Range(0, m.Count)].ShowTalkText();
                }
                else
                {
                    currentGarden.meowList[UnityEngine.Random.Range(0, currentGarden.meowList.Count)].ShowTalkText();
                }
            }
        }
    }
    //-----------Talk system End-----------//
    private DialogDailyReward dailyReward;

    #region other
    public void OnTouchBackKey()
    {
        // Checked in priority order: an unbox dialog or the 2-second timer blocks the key, then
        // the key closes the tutorial camera, the item panel, the dressing room shop or its panel.
        // While the camera moves it is ignored. On a garden it goes back one screen, and on the
        // bus stop it asks whether to quit, restoring the UI on every answer.
        if (UnboxReward.Instance != null)
            return;
        if (timer < 2f)
            return;
        if (cameraBehaviour.TutorialCamera != null && cameraBehaviour.TutorialCamera.gameObject.activeInHierarchy)
        {
            cameraBehaviour.TutorialCamera.gameObject.SetActive(false);
            showUI();
            return;
        }
        if (PanelItemBehaviour.Instance.state == Panel.State.APPEAR)
        {
            closePanelItem();
            return;
        }
        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.ShowShop)
        {
            Singleton<DressingRoomBehaviour>.Instance.HideShop();
            return;
        }
        if (Singleton<DressingRoomBehaviour>.Instance.state == DressingRoomBehaviour.DressingRoomState.AppearPanel)
        {
            Singleton<DressingRoomBehaviour>.Instance.HidePanel();
            return;
        }
        if (isStartMoving)
        {
            return;
        }
        if (currentScreenIndex > 0)
        {
            switchPreviousScreen();
        }
        else
        {
            hideUI();
            AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_DIALOG_QUIT_TITLE,
                Singleton<GameText>.Instance.TEXT_DIALOG_QUIT_DESC,
                () =>
                {
                    showUI();
                    AppManager.Instance.CustomApplicationQuit();
                }, () =>
                {
                    showUI();
                }, () =>
                {
                    showUI();
                }, sortingName: "overlay");
        }
    }

    public void UpdateLevelUI()
    {
        // levelConfig[level - 1] is the exp needed at the current level, so Level must be at least
        // 1. The bar is clamped; 30 of 120 fills it to 0.25 with an OutBack ease over 0.3 seconds.
        userLevel = PlayerData.Current.Level;
        lvlnumberText.text = userLevel.ToString();
        this.lvlValue.text = string.Format("{0}/{1}", PlayerData.Current.exp, GameModel.Instance.levelConfig[userLevel - 1]);
        float current = ((float)PlayerData.Current.exp) / GameModel.Instance.levelConfig[userLevel - 1];
        current = Mathf.Clamp(current, 0f, 1f);
        lvlBarScale.DOFillAmount(current, 0.3f).SetEase(Ease.OutBack);
    }

    public void LoadLanguage()
    {
        // The garden name label is the second child of GardenName's parent.
        Text LblGardenName = GardenName.transform.parent.GetChild(1).GetComponent<Text>();
        LblGardenName.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        LblGardenName.text = Singleton<GameText>.Instance.TEXT_BUS_STOP_GARDEN;
        
        if (catbook != null)
        {
            catbook.SetupText();
        }
    }

    public List<MeowSkin> AllCatsInData()
    {
        // Lists inventory cats, then cats in unlocked saved gardens. The first unlocked garden
        // with mIndex above 4, found while GardernUnlock lacks 1, stops the loop, so no later
        // garden is counted either.
        List<MeowSkin> meows = new List<MeowSkin>();
        foreach(MeowProperties m in PlayerData.Current.cats)
        {
            meows.Add(m.skin);
        }
        foreach (GardenInfo g in PlayerData.Current.gardens)
        {
            if (g != null && g.isUnblock)
            {
                if (g.mIndex > 4 && !PlayerData.Current.GardernUnlock.Contains(1))
                {
                    break;
                }
                if (g.catList != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<int, MeowProperties> m in g.catList)
                    {
                        meows.Add(m.Value.skin);
                    }
                }
            }
        }
        return meows;
    }

    public int GetNumberOfCatTypeOwned()
    {
        int cattype = 0;
        List<MeowSkin> meows = AllCatsInData();
        // Counts distinct skin values 1 to MAX_MEOW, the total the catbook status shows.
        for (int i = 1; i <= GameConsts.MAX_MEOW; i++)
        {
            if (meows.Contains((MeowSkin)i))
            {
                cattype++;
            }
        }
        return cattype;
    }

    public void ShowCatbook()
    {
        // Created once. It is placed at the camera's x and y with z 0, then enabled with the UI
        // hidden.
        if (catbook == null)
        {
            catbook = AppManager.ShowDialog<CatbookBehaviour>("prefabs/simulation/DialogCatBook");
        }
        Vector3 pos = Camera.main.transform.position;
        pos.z = 0;
        catbook.transform.parent.position = pos;
        catbook.enable();
        hideUI();
    }
    [HideInInspector]
    public CatbookBehaviour catbook = null;
    public void SetCatbookStatus(int totalCatType)
    {
        catbookStatus.text = totalCatType + "/" + GameConsts.MAX_MEOW;
    }
    public void ReloadCatbook()
    {
        // An open catbook refreshes itself. Otherwise only the status text is recomputed.
        if (catbook != null)
        {
            catbook.UpdateCatBook();
        }
        else
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.SetCatbookStatus(this.GetNumberOfCatTypeOwned());
        }
    }
    #endregion

    public void calculateLevelUp(int currentlevel, int currentExp, int expAdd)
    {
        // Carries leftover exp into each new level: at level 1 needing 100, 80 plus 50 gives level
        // 2 with 30, assuming level 2 needs more than 30. At level 15 the loop stops and exp is
        // pinned to that level's requirement. The offer decision point is engaged once per level
        // gained.
        currentExp += expAdd;
        int exptolvlup = GameModel.Instance.levelConfig[currentlevel - 1];
        bool IsLevelup = false;
        while (currentExp >= exptolvlup)
        {
            if (currentlevel >= 15)
            {
                currentExp = exptolvlup;
                break;
            }
            IsLevelup = true;
            currentlevel++;
            currentExp -= exptolvlup;
            exptolvlup = GameModel.Instance.levelConfig[currentlevel - 1];
            Singleton<AnalyticManager>.Instance.EngageOffer("OfferLevelUpDecisionPoint");
        }
        SaveRecord(currentlevel, currentExp, IsLevelup);
    }

    public void SaveRecord(int level, int exp, bool IsLevelup)
    {
        PlayerData.Current.level = level;
        PlayerData.Current.exp = exp;
        // On level-up it resets the map counters, sets the count of newly unlocked items, reloads
        // the user pack, refreshes modes and posts OnLevelUp. Existing buses are destroyed and
        // buspro nulled so loadbus builds a fresh layout; with no buses, loadbus restores or
        // builds as usual.
        if (IsLevelup)
        {
            Singleton<AnalyticManager>.Instance.SetLevelUpEvent(level);
            PlayerData.Current.currentmaplocket = 0;
            PlayerData.Current.currentmapgift = 0;
            PlayerData.Current.currentmapfeed = 0;
            PlayerData.Current.currentmapbaking = 0;
            PlayerData.Current.numofnewitemunlocked = GameModel.Instance.GetNumOfItemUnlockAtLevel(PlayerData.Current.Level);
            GameModel.Instance.loadUserPack(PlayerData.Current.Level);
            GameModel.Instance.refreshFullMode();
            EventDispatcher.Instance.PostEvent(EventID.OnLevelUp);
            if (PlayerData.Current.buspro != null && busList.Count > 0)
            {
                //del busList and reload again!!
                for (int i = 0; i < busList.Count; i++)
                {
                    Destroy(busList[i].gameObject);
                }
                busList.Clear();
                PlayerData.Current.buspro = null;
                loadbus();
            }
            else
            {
                loadbus();
            }
        }
    }

    public void WarningNotEnoughCoin()
    {
        // Hides any active dialog and the UI before asking. Yes opens the shop on coins and
        // restores the UI when the shop closes, and the other choices restore it at once.
        if (AppManager.mCurrentActiveDialog != null)
        {
            AppManager.mCurrentActiveDialog.Hide();
        }
        SimulationInstanceBehaviour.Instance.hideUI();
        AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE,
            Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_DESC, () =>
            {
                SimulationInstanceBehaviour.Instance.OpenShop(OpenShopTo.Coin, () =>
                {
                    SimulationInstanceBehaviour.Instance.showUI();
                });
            }, () =>
            {
                SimulationInstanceBehaviour.Instance.showUI();
            }, () =>
            {
                SimulationInstanceBehaviour.Instance.showUI();
            }, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW, sortingName: "overlay");
    }
}
