/*
 * Runs a scrollable shop dialog with a featured tab and a toys tab, coin and diamond balances, a
 * daily refresh countdown and per-session purchase counts. OpenShop stores one-shot open and close
 * callbacks and activates the object, so OnEnable refreshes balances, labels and the countdown. It
 * then switches tab and tweens the content so a chosen section's label lines up with a lock
 * marker. Behaviour branches on the active scene name: simulation scenes swap to a shop camera,
 * run the countdown and route the buy buttons to the simulation UI, while the game scene routes
 * them to reopen the shop at match-3 sections. CloseShop reverses the camera swap and fires the
 * close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop dialog; the static Instance points at the most recently awakened copy and is cleared when
/// that copy is destroyed.
/// </summary>
public class ShopManager : Dialog
{
    public UnityEngine.UI.Text UILabelPowerUp;

    #region Define
    [Header("Configs")]
    public RectTransform[] ShopContents;
    public RectTransform OfferContent;
    public float DistanceYContents = 100f;
    /// <summary>
    /// World-space marker that MovingTo aligns a section label with.
    /// </summary>
    public RectTransform UILockPosition;
    /// <summary>
    /// One label anchor per scroll target; OpenShop and MovingToShop pick entries by index, so the
    /// array order must match their switch cases.
    /// </summary>
    public RectTransform[] LabelLockPosition;

    [Header("Cost")]
    public UnityEngine.UI.Text UITextCoins;
    public UnityEngine.UI.Text UITextDiamonds;
    public UnityEngine.UI.Button UIBuyCoins;
    public UnityEngine.UI.Button UIBuyDiamonds;

    [Header("Settings")]
    public UnityEngine.UI.Button UITabFeature;
    public UnityEngine.UI.Button UITabToys;
    public UnityEngine.UI.Button UICloseShop;
	public UnityEngine.UI.ScrollRect UIFeatureScroll;


    [Header("Contents")]
    public UnityEngine.UI.Image UIFeatureContents;
    public UnityEngine.UI.Image UIToysContents;
    public RectTransform UIContents;
    public Image UIContentsBackground;

    protected int Day;
    //time total
    protected int HourTotal = 23;
    protected int MinuteTotal = 59;
    protected int SecondTotal = 60;
    [Header("Time Called")]
    [SerializeField]
    UnityEngine.UI.Text[] timeCoutDown;

    [SerializeField]
    UnityEngine.UI.Text[] refreshIn;

    [Header("Sprites")]
    [Tooltip("The sprite when player tab on tabs and this tabs will be Deactive")]
    public Sprite SpriteOnDeactive;
    [Tooltip("The sprite when player tab on tabs and this tabs will be active")]
    public Sprite SpriteOnActive;

    //key for last coin and diamond of player
    protected Coroutine LastCoinThread;
    protected Coroutine LastDiamondThread;
    /// <summary>
    /// Unused on this path; the coin and diamond animations are tracked in LastCoinThread and
    /// LastDiamondThread.
    /// </summary>
    Coroutine LastUpdate;
	/// <summary>
	/// Cached in Awake; CloseShop deactivates the dialog through it.
	/// </summary>
	protected Transform transf;
    public static ShopManager Instance;

    public bool IsShopOpening;
    #endregion

    #region Components
    public UnityEngine.UI.Image UIFadeSystems;
    //load cat shop
    [Header("Shop Details")]
    public ShopDetails ShopConfig;

    /// <summary>
    /// Purchase count per item id, cleared each time the shop is enabled, so counts only last one
    /// opening.
    /// </summary>
    protected Dictionary<string, int> Purchased = new Dictionary<string, int>();

    /// <summary>
    /// One-shot callbacks: each is run at most once and then set to null.
    /// </summary>
    protected System.Action OnCompleteCloseShop;
    protected System.Action OnCompleteOpenShop;
    #endregion

    #region ForAds
    public bool IsUseWipe;
    /// <summary>
    /// Placeholder value; Start replaces it with 10% of the screen height.
    /// </summary>
    float swipeDistance = 20;
    #endregion

    #region ForProLayoutSetting
    [HideInInspector]
    public Vector3 localItemScale;
    [HideInInspector]
    public ClothShopItem itemsClothes;
    #endregion

    #region Fade
    public void OpenFade()
    {
        UIFadeSystems.gameObject.SetActive(true);
	}
	public void CloseFade()
	{
		UIFadeSystems.gameObject.SetActive(false);
		
	}
	#endregion

    public void OpenShop(OpenShopTo openShopTo = OpenShopTo.None, Action OnCompletedOpenShop = null, Action OnCompletedCloseShop = null)
    {
        // The callbacks are stored before the dialog is activated, so OnEnable runs this
        // opening's open callback.
        SetAction(OnCompletedOpenShop, OnCompletedCloseShop);
        gameObject.SetActive(true);
        // Kills any scroll tween still running from an earlier opening, so it can't pull the
        // content away from the new target.
        UIContents.DOKill();

        // Regular values switch to the matching tab and scroll to a section: Cats 0, SaleOff 1,
        // Offer 2, Gift 3, Diamond 4, Coin 5. Match3 values only scroll, with their own indices,
        // and leave the tab as it is.
        switch (openShopTo)
        {
			case OpenShopTo.None:
				DoOpenFeatureContent();
            break;
			case OpenShopTo.Cats:
				DoOpenFeatureContent();
				MovingTo(0);
				break;
			case OpenShopTo.SaleOff:
				DoOpenFeatureContent();
				MovingTo(1);
				break;
			case OpenShopTo.Coin:
				DoOpenFeatureContent();
				MovingTo(5);
				break;
			case OpenShopTo.Diamond:
				DoOpenFeatureContent();
				MovingTo(4);
				break;
			case OpenShopTo.Gift:
				DoOpenFeatureContent();
				MovingTo(3);
				break;
			case OpenShopTo.Offer:
				DoOpenFeatureContent();
				MovingTo(2);
				break;
			case OpenShopTo.Toy:
				DoOpenToysContents();
				break;


            
            case OpenShopTo.Match3Coin:
				MovingTo(2);
				break;
			case OpenShopTo.Match3Diamonds:
				MovingTo(1);
				break;
			case OpenShopTo.Match3Angle:
				MovingTo(0);
				break;
			case OpenShopTo.Match3CatGallob:
				MovingTo(3);
				break;
			case OpenShopTo.Match3CatPaw:
				MovingTo(4);
				break;
        }


        // The simulation scenes render the shop through a separate camera; CloseShop swaps these
        // back.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.MainCamera.enabled = false;
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShopCamera.enabled = true;
        }
    }

    /// <summary>
    /// Same section mapping as OpenShop for an already open shop, with no callbacks and no camera
    /// change. The coin and diamond cases also hide the fade overlay left by the Warn prompts.
    /// </summary>
    public void MovingToShop(OpenShopTo shopTo) {
        switch (shopTo) {
            case OpenShopTo.None:
                DoOpenFeatureContent();
                break;
            case OpenShopTo.Cats:
                DoOpenFeatureContent();
                MovingTo(0);
                break;
            case OpenShopTo.SaleOff:
                DoOpenFeatureContent();
                MovingTo(1);
                break;
            case OpenShopTo.Coin:
                CloseFade();
                DoOpenFeatureContent();
                MovingTo(5);
                break;
            case OpenShopTo.Diamond:
                CloseFade();
                DoOpenFeatureContent();
                MovingTo(4);
                break;
            case OpenShopTo.Gift:
                DoOpenFeatureContent();
                MovingTo(3);
                break;
            case OpenShopTo.Offer:
                DoOpenFeatureContent();
                MovingTo(2);
                break;
            case OpenShopTo.Toy:
                DoOpenToysContents();
                break;



            case OpenShopTo.Match3Coin:
                CloseFade();
                MovingTo(2);
                break;
            case OpenShopTo.Match3Diamonds:
                CloseFade();
                MovingTo(1);
                break;
            case OpenShopTo.Match3Angle:
                MovingTo(0);
                break;
            case OpenShopTo.Match3CatGallob:
                MovingTo(3);
                break;
            case OpenShopTo.Match3CatPaw:
                MovingTo(4);
                break;
        }
    }

    /// <summary>
    /// Overwrites both callbacks, so passing null clears any callback still pending.
    /// </summary>
    public void SetAction(Action OnCompletedOpeningShop = null, Action OnCompletedClosedShop = null)
    {
        OnCompleteOpenShop = OnCompletedOpeningShop;
        OnCompleteCloseShop = OnCompletedClosedShop;
    }

    /// <summary>
    /// Shifts the content by the vertical gap between the chosen label and the lock marker. For
    /// example, label y 900 and marker y 600 give a distance of 300, and the content tweens down
    /// 300 over 0.5 s. Scroll inertia is stopped first so it doesn't fight the tween. Throws if
    /// indexLabel is outside LabelLockPosition.
    /// </summary>
    public void MovingTo(int indexLabel)
    {
		UIFeatureScroll.StopMovement();
        float distance = LabelLockPosition[indexLabel].position.y - UILockPosition.position.y;
        float positionY = UIContents.position.y - distance;
        UIContents.DOMoveY(positionY, 0.5f).SetEase(Ease.OutExpo);
    }
	void Awake(){
		Instance = this;
		transf = transform;
        // Hides the offer section and re-lays out the sections before any opening.
        TurnOFFOffer();

    }

    public void TurnOFFOffer() {
        if(OfferContent != null)
            OfferContent.gameObject.SetActive(false);

        CaculateSizeContent();
    }
	/// <summary>
	/// Sizes the content to the active sections plus padding and stacks them. The padding is
	/// Screen.height/Screen.width * 800, an integer division, so a 1920x1080 screen gives 1 and a
	/// padding of 800. The content then starts at y = -total. The second loop runs from the last
	/// section to the first, so the first section ends up highest. With a padding of 800 and
	/// heights [300, 200], section 1 is centred at 900 (1000 - 100) and section 0 at 1150 (1300 -
	/// 150).
	/// </summary>
	public void CaculateSizeContent(){
		float totalSize = 0;
		//Caculate height of content
		for (int i = 0; i < ShopContents.Length; i++)
		{
			if(ShopContents[i].gameObject.activeSelf)
				totalSize+= ShopContents[i].rect.height;
		}
		//set for sizedelta of contents
        UIContents.sizeDelta = new Vector2(UIContents.sizeDelta.x, totalSize + Screen.height/Screen.width * 800f);
		// The background gets the same height plus an extra 1000 units.
		UIContentsBackground.rectTransform.sizeDelta = new Vector2(UIContentsBackground.rectTransform.sizeDelta.x, totalSize  + Screen.height/Screen.width *800f + 1000);
		//Set position begin of contents to 0
		UIContents.localPosition = new Vector3(UIContents.localPosition.x, -totalSize,UIContents.localPosition.z);
		totalSize = Screen.height/Screen.width * 800f;
		//Spacing cell to cell !
		for (int i = ShopContents.Length - 1; i >= 0 ; i--)
		{
			if(ShopContents[i].gameObject.activeSelf){
				totalSize+= ShopContents[i].rect.height;
				ShopContents[i].localPosition = new Vector3(0,totalSize - ShopContents[i].rect.height /2,0);
			}
		}
	}
	// Use this for initialization
	void Start () {

		// For example, a 1920-pixel-high screen needs a 192-pixel horizontal swipe.
		swipeDistance = Screen.height * 10 / 100;

        // Runs once per object lifetime, so the listeners aren't added again on later openings.
        InitButtons();
	}

	void OnEnable()
    {
        IsShopOpening = true;
        // PlayerPrefs returns 0 for a missing key, and no day of the month is 0, so the first
        // countdown tick after a fresh install runs ResetTime's refresh.
        Day = PlayerPrefs.GetInt("[Day]ShopReseting");
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
            //invoke time down here
            InvokeRepeating("TimeDown", 0, 1);
        }
        // The object is active by now, so the guard in UpdateCoinsAndDiamonds passes and the
        // balances are written at once.
        UpdateCoinsAndDiamonds();

        //Reset Purchase
        Purchased.Clear();
        if (!ReferenceEquals(MoreDiamonds.Instance,null))
            MoreDiamonds.Instance.CompleteAction();
        
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();
        }

        // The callback saved by SetAction runs once per opening; clearing it stops a later enable
        // from running it again.
        if (!ReferenceEquals(OnCompleteOpenShop, null))
        {
            OnCompleteOpenShop();
            OnCompleteOpenShop = null;
        }
        UpdateLanguage();
        // Marks the shop as the current dialog, which OnTouchBackKey checks before closing.
        AppManager.mCurrentActiveDialog = this;
    }



	void OnDisable(){
        CancelInvoke("TimeDown");
    }

    /// <summary>
	/// Update Coin and Diamond in Shop
    /// </summary>
    public void UpdateCoinsAndDiamonds(bool IsAnimation = false)
    {
        // Does nothing while the shop is hidden, so balances are only refreshed when it is shown.
        if (!transform.gameObject.activeSelf)
            return;
        
        // The animations run on the scene's behaviour object, so deactivating the shop doesn't
        // stop them, since Unity stops coroutines on an object that becomes inactive. The previous
        // run is stopped first so two counters don't write the same label. In a scene other than
        // the three named ones, nothing is started.
        if (IsAnimation)
        {
            if (!ReferenceEquals(LastCoinThread, null)) {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.StopCoroutine(LastCoinThread);
                } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
                    MonoSingleton<GameInstanceBehaviour>.Instance.StopCoroutine(LastCoinThread);
                }
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                LastCoinThread = MonoSingleton<SimulationInstanceBehaviour>.Instance.StartCoroutine(UpdateCoinAnimation());
            } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
                LastCoinThread =  MonoSingleton<GameInstanceBehaviour>.Instance.StartCoroutine(UpdateCoinAnimation());
            }

            if (!ReferenceEquals(LastDiamondThread, null))
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.StopCoroutine(LastDiamondThread);
                } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
                    MonoSingleton<GameInstanceBehaviour>.Instance.StopCoroutine(LastDiamondThread);
                }
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                LastDiamondThread =  MonoSingleton<SimulationInstanceBehaviour>.Instance.StartCoroutine(UpdateDiamondAnimation());
            } else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
                LastDiamondThread =  MonoSingleton<GameInstanceBehaviour>.Instance.StartCoroutine(UpdateDiamondAnimation());
            }
        }
        else
        {
            UITextCoins.text = PlayerData.Current.coin.ToString();
            UITextDiamonds.text = PlayerData.Current.diamond.ToString();
        }
    }

    /// <summary>
    /// Counts the label from its shown value to the balance in 100 equal steps, one per frame. From
    /// 200 to 700 the step is 5. The clamp bounds each step by the target, so it never overshoots
    /// and the loop ends once it lands there.
    /// </summary>
    private IEnumerator UpdateCoinAnimation()
    {
        var currentCoin = float.Parse(UITextCoins.text);
        var ratio = (PlayerData.Current.coin - currentCoin) / 100f;
        while (currentCoin != PlayerData.Current.coin)
        {
            if (ratio < 0.0f)
                currentCoin = Mathf.Clamp(currentCoin + ratio, PlayerData.Current.coin, int.MaxValue);
            else
                currentCoin = Mathf.Clamp(currentCoin + ratio, 0, PlayerData.Current.coin);
            UITextCoins.text = ((int)currentCoin).ToString();
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    /// <summary>
    /// Same stepping as UpdateCoinAnimation, applied to the diamond label.
    /// </summary>
    private IEnumerator UpdateDiamondAnimation()
    {
        var currentDiamond = float.Parse(UITextDiamonds.text);
        var ratio = (PlayerData.Current.diamond - currentDiamond) / 100f;
        while (currentDiamond != PlayerData.Current.diamond)
        {
            if (ratio < 0.0f)
                currentDiamond = Mathf.Clamp(currentDiamond + ratio, PlayerData.Current.diamond, int.MaxValue);
            else
                currentDiamond = Mathf.Clamp(currentDiamond + ratio, 0, PlayerData.Current.diamond);
            UITextDiamonds.text = ((int)currentDiamond).ToString();
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

	/// <summary>
	/// Reapplies localized text on each enable; the null checks let prefabs leave out any of these
	/// buttons.
	/// </summary>
	void UpdateLanguage()
	{
		if(!ReferenceEquals(UILabelPowerUp,null))
			UILabelPowerUp.text = Singleton<GameText>.Instance.TEXT_TITLE_MORE_POWER_UPS;
		if(!ReferenceEquals(UITabFeature,null))
			UITabFeature.GetComponentInChildren<UnityEngine.UI.Text>().text = Singleton<GameText>.Instance.TEXT_TITLE_FEATURED;
		if(!ReferenceEquals(UITabToys,null))
			UITabToys.GetComponentInChildren<UnityEngine.UI.Text>().text = Singleton<GameText>.Instance.TEXT_TITLE_TOYS; 
		if(!ReferenceEquals(UICloseShop,null))
			UICloseShop.GetComponentInChildren<UnityEngine.UI.Text>().text = Singleton<GameText>.Instance.TEXT_DAILY_REWARD_CLOSE; 
		for (int i = 0; i < refreshIn.Length; i++)
		{
			refreshIn[i].text = Singleton<GameText>.Instance.CATSHOP_RESFRESH_TIME ;
		}
	}
    #region Init Setting
    /// <summary>
    /// Passes ShopConfig how often this item was bought in the current opening; an id seen for the
    /// first time is registered with 0.
    /// </summary>
    public void InitDetail(ShopDetails.TypeItems typeItems, string idItem, int sellPrice, ShopDetails.Currency currency, Sprite iconItems, string nameItems, bool IsSale = false, int originPrice = 0, string description = "")
    {
        int totalPurchase = 0;
        
        if(!Purchased.ContainsKey(idItem)) {
            Purchased.Add(idItem, 0);
        } else {
            totalPurchase = Purchased[idItem];
        }
        ShopConfig.Init(totalPurchase, typeItems, idItem, sellPrice, currency, iconItems, nameItems, IsSale, originPrice, description);
    }

    /// <summary>
    /// Overload taking a GameObject icon in place of a sprite; it always sends an empty
    /// description.
    /// </summary>
    public void InitDetail(ShopDetails.TypeItems typeItems, string idItem, int sellPrice, ShopDetails.Currency currency, GameObject iconItems, string nameItems, bool IsSale = false, int originPrice = 0)
    {
        int totalPurchase = 0;

        if (!Purchased.ContainsKey(idItem)) {
            Purchased.Add(idItem, 0);
        } else {
            totalPurchase = Purchased[idItem];
        }
        ShopConfig.Init(totalPurchase, typeItems, idItem, sellPrice, currency, iconItems, nameItems, IsSale, originPrice, string.Empty);
    }

    /// <summary>
    /// The first call for an id only registers it at 0; each later call adds one.
    /// </summary>
    public void AddPurchase(string idItem) {
        if (!Purchased.ContainsKey(idItem)) {
            Purchased.Add(idItem, 0);
        } else {
            Purchased[idItem] += 1;
        }
    }

    /// <summary>
    /// Returns 0 for ids never registered.
    /// </summary>
    public int PurchasedValue(string idItem) {
        if (!Purchased.ContainsKey(idItem)) {
            return 0;
        }
        return Purchased[idItem];
    }
    #endregion

    

    /// <summary>
    /// A one-finger swipe switches tabs when it travels farther than swipeDistance, which is 10% of
    /// the screen height. Swiping right shows the featured tab and swiping left shows the toys tab.
    /// </summary>
    void Update(){
        // Tracks one finger only; a second finger stops updates, and the end position is taken
        // when the touch ends.
        if(IsUseWipe && Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                touchStartX = touch.position.x;
                touchEndX = touch.position.x;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                touchEndX = touch.position.x;

            }
            else if (touch.phase == TouchPhase.Ended)
            {
                touchEndX = touch.position.x;
                if(touchEndX - touchStartX > swipeDistance)
                {
                    DoOpenFeatureContent();
                }
                else if(touchStartX - touchEndX > swipeDistance)
                {
                    DoOpenToysContents();
                }
            }
        }
    }

    float touchStartX, touchEndX;

    /// <summary>
    /// Brings the featured tab to the front, swaps the tab sprites and slides the featured panel to
    /// x 0. The toys panel slides out by its own width and is hidden when that tween completes.
    /// DOKill cancels a pending slide-out, whose completion would otherwise hide the panel being
    /// shown. The toys panel is only moved when the featured panel is assigned.
    /// </summary>
    void DoOpenFeatureContent(){
        UITabFeature.transform.SetAsLastSibling();
		if(!ReferenceEquals(SpriteOnActive,null))
			UITabFeature.image.sprite = SpriteOnActive;
		if(!ReferenceEquals(SpriteOnDeactive,null))
		{
			if(!ReferenceEquals(UITabToys,null))
				UITabToys.image.sprite = SpriteOnDeactive;
		}
         if(!ReferenceEquals(UIFeatureContents,null))
		 {
			UIFeatureContents.gameObject.SetActive(true);
			UIFeatureContents.rectTransform.DOKill();
			UIFeatureContents.rectTransform.DOLocalMoveX(0, 0.4f).SetEase(Ease.OutExpo);
			if(!ReferenceEquals(UIToysContents,null))
			{
				UIToysContents.gameObject.SetActive(true);
				UIToysContents.rectTransform.DOKill();
				UIToysContents.rectTransform.DOLocalMoveX(UIToysContents.rectTransform.rect.width, 0.4f).SetEase(Ease.OutExpo).OnComplete(()=>{
				  	UIToysContents.gameObject.SetActive(false);
				});
			}
		 }
    }

    /// <summary>
    /// Mirror of DoOpenFeatureContent: the toys panel slides to x 0 and the featured panel slides
    /// left by its width, then is hidden.
    /// </summary>
    void DoOpenToysContents(){
		UITabToys.transform.SetAsLastSibling();
		if(!ReferenceEquals(SpriteOnActive,null))
			UITabToys.image.sprite = SpriteOnActive;
		if(!ReferenceEquals(SpriteOnDeactive,null))
		{
			if(!ReferenceEquals(UITabFeature,null))
				UITabFeature.image.sprite = SpriteOnDeactive;
		}
        if(!ReferenceEquals(UIToysContents,null))
		{
			
			UIToysContents.gameObject.SetActive(true);
			UIToysContents.rectTransform.DOKill();
			UIToysContents.rectTransform.DOLocalMoveX(0, 0.4f).SetEase(Ease.OutExpo);
			if(!ReferenceEquals(UIFeatureContents,null))
			{
				UIFeatureContents.gameObject.SetActive(true);
				UIFeatureContents.rectTransform.DOKill();
				UIFeatureContents.rectTransform.DOLocalMoveX(-UIFeatureContents.rectTransform.rect.width, 0.4f).SetEase(Ease.OutExpo).OnComplete(()=>{
					UIFeatureContents.gameObject.SetActive(false);
				});
			}
			
		}
    }

    /// <summary>
    /// The buy buttons depend on the scene. In simulation scenes they go to the simulation UI
    /// delegate, and only if it exists. In the game scene they reopen the shop at the Match3 coin
    /// or diamond section, passing a callback that turns off the black overlay, hides resourceHUD
    /// and re-enables power-up and board touch. The close button is wired in every scene.
    /// </summary>
    public void InitButtons()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
            if (!ReferenceEquals(UI_SimulationDelegate.Instance, null))
            {
                UIBuyCoins.onClick.AddListener(() =>
                {
                    UI_SimulationDelegate.Instance.OnTouchCoinShopButton();
                });
                UIBuyDiamonds.onClick.AddListener(() =>
                {
                    UI_SimulationDelegate.Instance.OnTouchDiamondShopButton();
                });
            }
            if (!ReferenceEquals(UITabFeature, null))
            {
                UITabFeature.onClick.AddListener(() =>
                {
                    DoOpenFeatureContent();
                });
            }
            if (!ReferenceEquals(UITabToys, null))
            {
                UITabToys.onClick.AddListener(() =>
                {
                    DoOpenToysContents();
                });
            }
        } else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
            UIBuyCoins.onClick.AddListener(() => {
                MonoSingleton<GameInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Match3Coin, () => {
                    MonoSingleton<GameInstanceBehaviour>.Instance.black.turnOff();
                    MonoSingleton<GameInstanceBehaviour>.Instance.resourceHUD.SetActive(false);
                    PowerUpManager.Instance.enableTouchPowerUp(-1);
                    BoardBehaviours.Instance.enableBoardTouch();
                });
            });
            UIBuyDiamonds.onClick.AddListener(() => {
                MonoSingleton<GameInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Match3Diamonds, () => {
                    MonoSingleton<GameInstanceBehaviour>.Instance.black.turnOff();
                    MonoSingleton<GameInstanceBehaviour>.Instance.resourceHUD.SetActive(false);
                    PowerUpManager.Instance.enableTouchPowerUp(-1);
                    BoardBehaviours.Instance.enableBoardTouch();
                });
            });
        }

        if (!ReferenceEquals(UICloseShop, null))
        {
            UICloseShop.onClick.AddListener(() => {
                Singleton<SoundController>.Instance.playButtonSound();
                CloseShop();
            });
        }
    }
    public void OnDestroy(){
		Instance = null;
    }
    /// <summary>
    /// Undoes OpenShop: hides the dialog, gives the view back to the main or gameplay camera and
    /// releases the current-dialog slot. In simulation scenes it calls DoUnboxReward when
    /// rewardAcquired has entries. The close callback runs last and only once.
    /// </summary>
    public void CloseShop(){
        IsShopOpening = false;
        transf.gameObject.SetActive(false);
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.MainCamera.enabled = true;
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShopCamera.enabled = false;       

            if(!ReferenceEquals(MonoSingleton<SimulationInstanceBehaviour>.Instance , null) && PlayerData.Current.rewardAcquired != null && PlayerData.Current.rewardAcquired.Count > 0) {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.DoUnboxReward(0.2f);
            }         
            
        } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Game") {
            MonoSingleton<GameInstanceBehaviour>.Instance.GamePlayCamera.enabled = true;
            MonoSingleton<GameInstanceBehaviour>.Instance.ShopCamera.enabled = false;
        } 

        AppManager.mCurrentActiveDialog = null;
        if (!ReferenceEquals(OnCompleteCloseShop, null))
        {
            OnCompleteCloseShop();
            OnCompleteCloseShop = null;
        }
    }

    /// <summary>
    /// Ignores the back key while another dialog is current, so the key closes only the topmost
    /// one.
    /// </summary>
    public override void OnTouchBackKey(){
        if(AppManager.mCurrentActiveDialog == this){
            base.OnTouchBackKey();
            CloseShop();
		}
    }

    /// <summary>
    /// Shows the time left in the day. At 14:20:05 the text is 09:39:55 (23 - 14, 59 - 20, 60 - 5).
    /// It runs ResetTime first so a change of day refreshes the shops before the text is drawn.
    /// </summary>
    void TimeDown()
    {
        ResetTime();
        for (int i = 0; i < timeCoutDown.Length; i++)
        {
            timeCoutDown[i].text = (HourTotal - DateTime.Now.Hour).ToString("00") + ":" + (MinuteTotal - DateTime.Now.Minute).ToString("00") + ":" + (SecondTotal - DateTime.Now.Second).ToString("00");
        }
    }

    /// <summary>
    /// Compares the day of the month with the stored one. On a change it re-initialises the CatShop
    /// slots and the SaleOFFShop, then saves the new day so the refresh happens once per day.
    /// </summary>
    void ResetTime()
    {
        if (Day != DateTime.Now.Day)
        {
            Day = DateTime.Now.Day;
            CatShop.Instance.InitMoewSlot();
            SaleOFFShop.Instance.Init();
            PlayerPrefs.SetInt("[Day]ShopReseting", Day);
            
        }
    }

    /// <summary>
    /// Shows the fade overlay and a yes/no prompt. Yes scrolls to movingTo, which is the diamond
    /// section by default. Each of the three callbacks hides the fade and makes the shop the
    /// current dialog, so the back key reaches it after the prompt.
    /// </summary>
    public void WarnNotEnoughDiamond(string layerName = "overlay", OpenShopTo movingTo = OpenShopTo.Diamond) {
        OpenFade();
        AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
                             Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
                             () =>
        {
            CloseFade();
            MovingToShop(movingTo);
            AppManager.mCurrentActiveDialog = this;
        },
        () =>
        {
            CloseFade();
            AppManager.mCurrentActiveDialog = this;
        },
        () =>
        {
            CloseFade();
            AppManager.mCurrentActiveDialog = this;
        }, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW, 0, layerName);
    }

    /// <summary>
    /// Coin version of WarnNotEnoughDiamond, defaulting to the coin section.
    /// </summary>
    public void WarnNotEnoughCoin(string layerName = "overlay", OpenShopTo movingTo = OpenShopTo.Coin) {
        OpenFade();

        AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE,
                             Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_DESC,
                             () =>
                             {
                                 CloseFade();
                                 MovingToShop(movingTo);
                                 AppManager.mCurrentActiveDialog = this;
                             },
                             () =>
                             {
                                 CloseFade();
                                 AppManager.mCurrentActiveDialog = this;
                             },
                             () =>
                             {
                                 CloseFade();
                                 AppManager.mCurrentActiveDialog = this;
                             }, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW, 0, layerName);
    }
}
