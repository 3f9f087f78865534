/*
 * Runs a slide-in mission board with three regular mission slots and an optional special layout.
 * The slots are filled from the MissionValue lists and refreshed from the PlayerData progress
 * counters. Start lets the grid place the layouts for one frame, then freezes it and records each
 * layout's position for later placement and compaction. Opening tweens the board into view and
 * calls Active, which fills free slots through Init and then UpdateHud; closing tweens it back
 * out. When a mission finishes, ResetLayout or ResetSpecialMission animate its layout away with
 * waitingForActive set, and ResetInstance waits for that flag to clear before calling Init to
 * refill the freed slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG;
using DG.Tweening;

public class MissionHud : Dialog
{
	/// <summary>
	/// Assigned in Start, not Awake, so it stays null until the first frame's Start has run.
	/// </summary>
	public static MissionHud Instance;

	[Header("UI")]
	[SerializeField]
	private Text titleMission;
	/// <summary>
	/// Gate for the close animations: true while the board can be closed, false from the start of a
	/// close until its second tween completes, so a repeated cancel is ignored.
	/// </summary>
	protected bool waitingForCancel = true;
    [SerializeField]
    private Button btnCancel;
    [SerializeField]
    private Text numberOfMissionComplete;
    [Header("AnimationFade")]
    [SerializeField]
    private Canvas FadeCanvas;
    [SerializeField]
    private SpriteRenderer FoodBowl;
    [SerializeField]
    private SpriteRenderer FoodBowlHud;
    [SerializeField]
    private Canvas TopHUD;
    [SerializeField]
    private Button btnMission;
    [SerializeField]
    private Transform AuraImage;

    /// <summary>
    /// Index-aligned with slotOccupied and LayoutPosition, so the code expects at least three
    /// entries. DoScale swaps entries, so an index means a slot, not a fixed layout object.
    /// </summary>
    [SerializeField]
    private LayoutControl[] missionLayouts;
    /// <summary>
    /// One flag per regular slot: 0 is free and 1 holds a mission. Init only fills 0 slots, and
    /// UpdateHud only refreshes 1 slots.
    /// </summary>
    private int[] slotOccupied; 
    /// <summary>
    /// Missions already placed in a slot. Init skips them, and nothing here removes one, so a
    /// mission is placed at most once per board instance.
    /// </summary>
    protected List<MissionItems> ItemsActive;
    /// <summary>
    /// True while the open tweens run; it blocks a second open until the settle tween completes.
    /// </summary>
    protected bool waitingForActiveMissionBoard;
    /// <summary>
    /// Set while a finished layout is animating out. ResetInstance polls it and only refills slots
    /// once it is false.
    /// </summary>
    protected bool waitingForActive;

    /// <summary>
    /// Sorting orders recorded in Start and restored by DisableHUDEffect after ShowHUDEffect raised
    /// them.
    /// </summary>
    protected int previousFoodBowlOrderInLayer;
    protected int previousTopHUDOrderInLayer;
    protected int previousFadeCanvasOrder;
    protected bool IstotalSmallerThanThree = false;

    /// <summary>
    /// Grid column or row constraint: 4 when a special mission is loaded and present, otherwise 3.
    /// </summary>
    protected int numberLayoutLoad = 3;

    [Header("Rezise")]
    [SerializeField]
    private GridLayoutGroup gridLayout;
    [SerializeField]
    private ContentSizeFitter sizeFilster;
    [SerializeField]
    private Image Board;

    [SerializeField]
    private LayoutControl SpecialLayout;
    /// <summary>
    /// Fixed in Awake. OnTouchBackKey adds 2 to both of its Y targets when it is true, to match the
    /// higher position used when opening with a special mission.
    /// </summary>
    protected bool IsMovingFourPosition;

    /// <summary>
    /// Slot index to local position, captured in Start after the grid has laid the layouts out.
    /// Init snaps layouts to these positions, and compaction and ResetSpecialMission move or rotate
    /// them.
    /// </summary>
    protected Dictionary<int, Vector3> LayoutPosition = new Dictionary<int, Vector3>();

    /// <summary>
    /// Sizes the board before Start lets the grid run: with a special mission, the board sits at
    /// local y -220 with 4 per grid line; otherwise it sits at y 20 with 3.
    /// </summary>
    private void Awake()
    {
        if (MissionData.Instance.IsLoadSpecialMission && MisionControl.control.IsHaveMissionSpecial())
        {
            SpecialLayout.gameObject.SetActive(true);
        }
        if (MissionData.Instance.IsLoadSpecialMission && MisionControl.control.IsHaveMissionSpecial())
        {
            this.numberLayoutLoad = 4;
            Board.rectTransform.localPosition = new Vector3(0f, -220f, Board.rectTransform.localPosition.z);
            this.IsMovingFourPosition = true;
        }
        else
        {
            this.numberLayoutLoad = 3;
            Board.rectTransform.localPosition = new Vector3(0f, 20f, Board.rectTransform.localPosition.z);
            this.IsMovingFourPosition = false;
        }
        this.gridLayout.constraintCount = this.numberLayoutLoad;
    }
    /// <summary>
    /// Runs as a coroutine so the grid can lay out the active layouts for one frame before their
    /// positions are read and the grid is switched off.
    /// </summary>
    IEnumerator Start()
    {
        Instance = this;

        if (btnMission)
        {
            btnMission.onClick.AddListener(() =>
            {
                OnTouchMissionButton();
            });
        }
        // Badge count is the regular plus special missions waiting for a claim; for example, 2 and
        // 1 show 3.
        GameConsts.NumberOfMissionFinish = MissionValue.waitingForClaim.Count;
        GameConsts.NumberOfMissionFinish += MissionValue.waitingForSpecialClaim.Count;
        // Always three slots, all free, regardless of how many layouts are assigned.
        slotOccupied = new int[3];
        // Every layout must be active for the grid to place it before positions are recorded.
        for (int i = 0;i<missionLayouts.Length;i++)
        {
            missionLayouts[i].gameObject.SetActive(true);
        }
        ItemsActive = new List<MissionItems>();
        // All slots are still 0 here, so this call only updates the finished-mission badge and the
        // claim states.
        UpdateHud();
        yield return null;
        // Disabling the fitter and grid freezes the positions, so later manual moves of layouts
        // are not overridden by the layout system.
        sizeFilster.enabled = false;
        gridLayout.enabled = false;
        for (int i = 0; i < missionLayouts.Length; i++)
        {
            
            missionLayouts[i].gameObject.SetActive(false);
            this.LayoutPosition.Add(i, missionLayouts[i].transform.localPosition);
        }
        if (MissionData.Instance.IsLoadSpecialMission)
        {
            SpecialLayout.gameObject.SetActive(false);
        }
        previousFoodBowlOrderInLayer = FoodBowl.sortingOrder;
        previousTopHUDOrderInLayer = TopHUD.sortingOrder;
        // Keeps the fade canvas one order below this dialog's own canvas.
        previousFadeCanvasOrder = GetComponent<Canvas>().sortingOrder - 1;
        FadeCanvas.sortingOrder = previousFadeCanvasOrder;
        // Parks the hud at local y 25 until the mission button opens it.
        transform.localPosition = new Vector3(0f, 25f, 10f);
        if (AppManager.mCurrentActiveDialog == this)
        {
            AppManager.mCurrentActiveDialog = null;
        }
    }
    public void UpdateLanguage()
    {
        titleMission.text = Singleton<GameText>.Instance.MISSION_TITLE;
        for (int i = 0; i < missionLayouts.Length; i++)
        {
            missionLayouts[i].UpdateLanguage();
        }

    }
    public override void OnTouchCloseButton()
    {
        base.OnTouchCloseButton();
    }
    /// <summary>
    /// Only animates when the board is open. The close dips to world y -1, then rises to 25, each
    /// raised by 2 when IsMovingFourPosition is set (for example, 1 then 27).
    /// </summary>
    public override void OnTouchBackKey()
    {
        base.OnTouchBackKey();
        if (GameConsts.IsBoardMissionActive)
        {
            Singleton<AnalyticManager>.Instance.EngageOffer("OfferMissionDecisionPoint", null, string.Empty);
            FadeCanvas.gameObject.SetActive(false);
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
            waitingForCancel = false;
            Tweener tw = GetComponent<RectTransform>().DOMoveY(-1f + (!IsMovingFourPosition ? 0f : 2f), 0.15f).SetEase(Ease.InOutSine);
            // The rise tween is started from the dip's update callback once the dip reports
            // complete, so the two run one after the other.
            tw.OnUpdate(delegate
            {
                if (tw.IsComplete())
                {
                    GetComponent<RectTransform>().DOMoveY(25f + (!IsMovingFourPosition ? 0f : 2f), 0.3f).OnComplete(delegate ()
                    {
                        GameConsts.IsBoardMissionActive = false;
                        waitingForCancel = true;
                    }).SetEase(Ease.InOutSine);
                }
            });
            
            if (AppManager.mCurrentActiveDialog == this)
            {
                AppManager.mCurrentActiveDialog = null;
            }
        }
    }
    /// <summary>
    /// Opens the board unless the donate box is showing or an open animation is still running. It
    /// dips to world y -1 and settles at 0, or at 1 then 2 when a special mission is loaded and
    /// present.
    /// </summary>
    public void OnTouchMissionButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        // The button sound has already played before this early return.
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox)
        {
            return;
        }
        if (!waitingForActiveMissionBoard)
        {
            GameConsts.IsBoardMissionActive = true;
            waitingForActiveMissionBoard = true;
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowHUDDisableUI();
            Tweener tw = GetComponent<RectTransform>().DOMoveY(-1f + (!MissionData.Instance.IsLoadSpecialMission || !MisionControl.control.IsHaveMissionSpecial() ? 0f : 2f), 0.3f).SetEase(Ease.InOutSine);
            tw.OnUpdate(delegate
            {
                if (tw.IsComplete())
                {
                    GetComponent<RectTransform>().DOMoveY(!MissionData.Instance.IsLoadSpecialMission || !MisionControl.control.IsHaveMissionSpecial() ? 0f : 2f, 0.15f).SetEase(Ease.InOutSine).OnComplete(delegate ()
                    {
                        waitingForActiveMissionBoard = false;
                    });
                }
            });

            for (int i = 0; i < missionLayouts.Length; i++)
            {
                missionLayouts[i].DoAnimation();
            }
            if (MissionData.Instance.IsLoadSpecialMission && MisionControl.control.IsHaveMissionSpecial())
            {
                if (SpecialLayout)
                {
                    SpecialLayout.gameObject.SetActive(true);
                    SpecialLayout.DoAnimation();
                }
            }
            else
            {
                // No special mission now, but its layout is still showing: hide it and move every
                // regular slot up 450 local units, storing the result so later placements use it.
                // For example, a slot at y -300 becomes y 150.
                if (SpecialLayout && SpecialLayout.gameObject.activeSelf)
                {
                    SpecialLayout.gameObject.SetActive(false);
                    for (int i = 0; i < missionLayouts.Length; i++)
                    {
                        missionLayouts[i].transform.localPosition = LayoutPosition[i] + Vector3.up * 450;
                        LayoutPosition[i] = missionLayouts[i].transform.localPosition;
                    }
                }
            }

            // Active fills the slots and pushes progress before UpdateLanguage sets the texts, and
            // this dialog is then registered as the current active one.
            EvenDispatcherExtension.PostEvent(EventDispatcher.Instance, EventID.OnResetNewMission, null);
            FadeCanvas.gameObject.SetActive(true);
            Active();
            UpdateLanguage();
            AppManager.mCurrentActiveDialog = this;
        }
    }

    /// <summary>
    /// Raises the food bowl and top HUD above the fade canvas: the canvas goes to order 5, the
    /// bowl's renderers to 6, 7, 8… in child order, and TopHUD to 6.
    /// </summary>
    public void ShowHUDEffect()
    {
        FadeCanvas.sortingOrder = 5;
        Renderer[] rendererChilds = FoodBowl.GetComponentsInChildren<Renderer>();
        for(int i= 0; i< rendererChilds.Length; ++i)
        {
            rendererChilds[i].sortingOrder = FadeCanvas.sortingOrder + 1 + i;
        }
        TopHUD.sortingOrder = FadeCanvas.sortingOrder + 1;
        FoodBowl.sortingLayerName = FadeCanvas.sortingLayerName;
        FoodBowl.gameObject.SetActive(true);
        FoodBowlHud.gameObject.SetActive(true);
    }

    /// <summary>
    /// Undoes ShowHUDEffect using the orders recorded in Start. The bowl's renderers get
    /// previousFoodBowlOrderInLayer + i, and the bowl and its HUD are hidden.
    /// </summary>
    public void DisableHUDEffect()
    {
        Renderer[] rendererChilds = FoodBowl.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rendererChilds.Length; ++i)
        {
            rendererChilds[i].sortingOrder = previousFoodBowlOrderInLayer + i;
        }
        TopHUD.sortingOrder = previousTopHUDOrderInLayer;
        FadeCanvas.sortingOrder = previousFadeCanvasOrder;
        FoodBowl.gameObject.SetActive(false);
        FoodBowlHud.gameObject.SetActive(false);
    }
    public void OnCancel()
    {
        OnCancel(null);
    }
    /// <summary>
    /// Closes the board whether or not it is flagged active. It dips to world y -1 over 0.2s and
    /// rises to 25 over 0.35s.
    /// </summary>
    public void OnCancel(System.Action action)
    {
        if (waitingForCancel)
        {
			Singleton<AnalyticManager>.Instance.EngageOffer("OfferMissionDecisionPoint", null, string.Empty);
            FadeCanvas.gameObject.SetActive(false);
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
            waitingForCancel = false;
            Tweener tw = GetComponent<RectTransform>().DOMoveY(-1f, 0.2f).SetEase(Ease.InOutSine);
            tw.OnUpdate(delegate
            {
                if (tw.IsComplete())
                {
                    // The current-dialog registration is cleared when the dip ends, not when the
                    // whole close finishes.
                    if (AppManager.mCurrentActiveDialog == this)
                    {
                        AppManager.mCurrentActiveDialog = null;
                    }
                GetComponent<RectTransform>().DOMoveY(25f, 0.35f).OnComplete(delegate ()
                    {
                        GameConsts.IsBoardMissionActive = false;
                        waitingForCancel = true;
                    }).SetEase(Ease.InOutSine);

                    // The callback runs right after the rise tween is started, without waiting for
                    // it to finish.
                    if (action != null)
                    {
                        action();
                    }
                }
            });
        }
    }
    /// <summary>
    /// Setting Mission UI
    /// </summary>
    private void Init()
    {
        // SpecialLayout is a single layout, so each loop pass re-initialises it. After both loops
        // it holds the last mission of currentSpecialMissionActive if that list has any, otherwise
        // the last waiting special claim.
        for (int i = 0; i < MissionValue.waitingForSpecialClaim.Count; i++)
        {
            this.SpecialLayout.Init(MissionValue.waitingForSpecialClaim[i], string.Empty, MissionValue.waitingForSpecialClaim[i].iconTitle, MissionValue.waitingForSpecialClaim[i].TotalProcess, MissionValue.waitingForSpecialClaim[i].RewardDiamonds, MissionValue.waitingForSpecialClaim[i].RewardFish, MissionValue.waitingForSpecialClaim[i].RewardsStars, MissionValue.waitingForSpecialClaim[i].RewardCoins, MissionValue.waitingForSpecialClaim[i].clothesID, "Claim");
            this.SpecialLayout.ClaimActive();
            this.SpecialLayout.gameObject.SetActive(true);
        }
        for (int i=0;i < MissionValue.currentSpecialMissionActive.Count; i++)
        {
            this.SpecialLayout.Init(MissionValue.currentSpecialMissionActive[i], string.Empty, MissionValue.currentSpecialMissionActive[i].iconTitle, MissionValue.currentSpecialMissionActive[i].TotalProcess, MissionValue.currentSpecialMissionActive[i].RewardDiamonds, MissionValue.currentSpecialMissionActive[i].RewardFish, MissionValue.currentSpecialMissionActive[i].RewardsStars, MissionValue.currentSpecialMissionActive[i].RewardCoins, MissionValue.currentSpecialMissionActive[i].clothesID, "Claim") ;
            this.SpecialLayout.gameObject.SetActive(true);
        }
        int totalActive = MissionValue.currentMisionActive.Count + MissionValue.waitingForClaim.Count;
        #region SetData

            // Claimable missions are placed before active ones, so they take the lowest free
            // slots. For example, with slots [1,0,0], a new claim B goes to slot 1 and then active
            // mission C goes to slot 2.
            for (int i = 0; i < MissionValue.waitingForClaim.Count; i++)
            {
                if (!ItemsActive.Contains(MissionValue.waitingForClaim[i]))
                {
                    // Takes the first free slot only. If none is free, the mission is not added to
                    // ItemsActive and will be tried again on the next Init.
                    for (int j = 0; j < slotOccupied.Length; j++)
                    {
                        if (slotOccupied[j].Equals(0))
                        {
                            missionLayouts[j].Init(MissionValue.waitingForClaim[i], MissionValue.waitingForClaim[i].description, MissionValue.waitingForClaim[i].iconTitle, MissionValue.waitingForClaim[i].totalProcess, MissionValue.waitingForClaim[i].rewardDiamonds, MissionValue.waitingForClaim[i].rewardFish, MissionValue.waitingForClaim[i].rewardsStars, MissionValue.waitingForClaim[i].rewardCoins, MissionValue.waitingForClaim[i].clothesID, "Claim");
                            missionLayouts[j].gameObject.SetActive(true);
                            slotOccupied[j] = 1;
                            Vector3 pos = LayoutPosition[j];
                            missionLayouts[j].transform.localPosition = pos;
                            ItemsActive.Add(MissionValue.waitingForClaim[i]);
                            missionLayouts[j].ClaimActive();
                            break;
                        }
                    }
                }
            }
            // Same placement as above, but without ClaimActive, since these missions are still in
            // progress.
            for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
            {
                if (!ItemsActive.Contains(MissionValue.currentMisionActive[i]))
                {
                    for (int j = 0; j < slotOccupied.Length; j++)
                    {
                        if (slotOccupied[j].Equals(0))
                        {
                            this.missionLayouts[j].Init(MissionValue.currentMisionActive[i], MissionValue.currentMisionActive[i].description, MissionValue.currentMisionActive[i].iconTitle, MissionValue.currentMisionActive[i].totalProcess, MissionValue.currentMisionActive[i].rewardDiamonds, MissionValue.currentMisionActive[i].rewardFish, MissionValue.currentMisionActive[i].rewardsStars, MissionValue.currentMisionActive[i].rewardCoins, MissionValue.currentMisionActive[i].clothesID, "Claim");

                            missionLayouts[j].gameObject.SetActive(true);

                            slotOccupied[j] = 1;
                            Vector3 pos = LayoutPosition[j];
                            missionLayouts[j].transform.localPosition = pos;
                            this.ItemsActive.Add(MissionValue.currentMisionActive[i]);
                            break;
                        }
                    }
                }
            }
        #endregion
        // Refreshes progress for the slots just filled.
        UpdateHud();
    }
    /// <summary>
    /// Pushes current progress into each occupied slot and the special layout, refreshes the
    /// finished-mission badge, and marks claimable layouts.
    /// </summary>
    public void UpdateHud()
    {
        for(int i = 0; i < slotOccupied.Length; i++)
        {
            if (slotOccupied[i].Equals(1))
            {
                switch (missionLayouts[i].Items.misionType)
                {
                    case MissionsType.EarnCoins:
                        // Progress comes from string-keyed counters in PlayerData. A missing key
                        // makes the dictionary indexer throw. LevelUp, TookPhotos and UnlockGarden
                        // get no update here.
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["EARNCOINS"], missionLayouts[i].Items.totalProcess);
                        break;
                    case MissionsType.FeedCats:
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["FEEDCATS"], missionLayouts[i].Items.totalProcess);
                        break;
                    case MissionsType.Fishing:
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["FISHING"], missionLayouts[i].Items.totalProcess);
                        break;
                    case MissionsType.Dress:
                        missionLayouts[i].UpdateDressItem(PlayerData.Current.IdList);
                        break;
                    case MissionsType.LevelUp:
                        break;
                    case MissionsType.TapCat:
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["TAPCAT"], missionLayouts[i].Items.totalProcess);
                        break;
                    case MissionsType.TookPhotos:
                        break;
                    case MissionsType.Toy:
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["TOY"], missionLayouts[i].Items.totalProcess);
                        break;
                    case MissionsType.UnlockGarden:
                        break;
                    case MissionsType.Unbox:
                        missionLayouts[i].AddValueProcessNumbers(PlayerData.Current.currentItemProcess["UNBOX"], missionLayouts[i].Items.totalProcess);
                        break;
                    default:
                        break;
                }
            }
        }
        // The special layout is only updated when special missions are loaded, its period has not
        // expired, and it holds a mission.
        if (MissionData.Instance.IsLoadSpecialMission && !PlayerData.Current.IsSpecialMissionExpired)
        {

            if (this.SpecialLayout.ItemsSpecial != null)
            {
                switch (this.SpecialLayout.ItemsSpecial.missionType)
                {
                    case MissionsType.Collect:
                        this.SpecialLayout.AddValueProcessNumbers(PlayerData.Current.currentItemProcess["COLLECT"], this.SpecialLayout.ItemsSpecial.TotalProcess);
                        break;
                    case MissionsType.Dress:
                        this.SpecialLayout.UpdateDressItem(PlayerData.Current.IdListSpecial);
                        break;
                    case MissionsType.Toy:
                        // A special Toy mission reads its own SPECIAL_TOY counter, separate from
                        // the regular TOY counter.
                        this.SpecialLayout.AddValueProcessNumbers(PlayerData.Current.currentItemProcess["SPECIAL_TOY"], this.SpecialLayout.ItemsSpecial.TotalProcess);
                        break;
                    default:
                        break;
                }
                if (MissionValue.waitingForSpecialClaim.Contains(this.SpecialLayout.ItemsSpecial))
                {
                    this.SpecialLayout.ClaimActive();
                }
            }
        }
        // The badge and aura are hidden at zero or below, and shown with the count otherwise.
        if (GameConsts.NumberOfMissionFinish <= 0)
        {
            numberOfMissionComplete.transform.parent.gameObject.SetActive(false);
            AuraImage.gameObject.SetActive(false);
        }
        else
        {
            AuraImage.gameObject.SetActive(true);
            numberOfMissionComplete.transform.parent.gameObject.SetActive(true);
            numberOfMissionComplete.text = GameConsts.NumberOfMissionFinish.ToString();
        }
        // Checks every layout, occupied or not, against the claim list.
        for (int i = 0; i < this.missionLayouts.Length; i++)
        {
            if (MissionValue.waitingForClaim.Contains(this.missionLayouts[i].Items))
            {
                this.missionLayouts[i].ClaimActive();
            }
        }
    }
    
    /// <summary>
    /// Finds a layout flagged IsFinish and clears every such flag. If several are flagged, the last
    /// one is the one animated away and freed.
    /// </summary>
    public void ResetLayout(bool waitingforReset = true)
    {
        try
        {
            LayoutControl completeLayout = null;
            for(int i= 0; i<this.missionLayouts.Length; ++i)
            {
                if (this.missionLayouts[i].IsFinish)
                {
                    completeLayout = this.missionLayouts[i];
                    this.missionLayouts[i].IsFinish = false;
                }
            }
            if (completeLayout)
            {
                waitingForActive = true;
                for (int i = 0; i < this.missionLayouts.Length; ++i)
                {
                    if (completeLayout == this.missionLayouts[i])
                    {
                        this.slotOccupied[i] = 0;
                    }
                }
                // Frees the slot before the animation, so ResetInstance's Init can refill it once
                // waitingForActive clears.
                StartCoroutine(DoScale(completeLayout, waitingforReset));
            }
            else
            {
                waitingForActive = false;
            }
            // Started in both branches. When nothing finished, waitingForActive is false and it
            // refills on the next frame.
            StartCoroutine(ResetInstance());
        }
        catch
        {
            // Any exception during the reset closes the board through the back-key path.
            OnTouchBackKey();
        }
    }

    /// <summary>
    /// When no special mission remains, the recorded positions rotate by one. With the special
    /// layout at S and slots at P0, P1, P2, the slots become S, P0, P1, and DoTurnOfLayoutSpecial
    /// later moves the layouts there.
    /// </summary>
    public void ResetSpecialMission()
    {
        if (!MisionControl.control.IsHaveMissionSpecial())
        {
            Vector3 posTemp = SpecialLayout.transform.localPosition;
            for (int i= 0; i < LayoutPosition.Count; i++)
            {
                Vector3 tempTemp = posTemp;
                posTemp = LayoutPosition[i];
                LayoutPosition[i] = tempTemp;
            }
        }
        waitingForActive = true;
        StartCoroutine(DoTurnOfLayoutSpecial(this.SpecialLayout));
        StartCoroutine(ResetInstance());
    }

    /// <summary>
    /// Waits 2.3s (restoring the HUD orders after 1.5s), pops the special layout to 1.1 scale over
    /// 0.3s, then shrinks it to 0 over 0.35s before hiding it.
    /// </summary>
    IEnumerator DoTurnOfLayoutSpecial(LayoutControl layout)
    {
        yield return new WaitForSeconds(1.5f);
        DisableHUDEffect();
        yield return new WaitForSeconds(0.8F);
        layout.transform.DOScale(1.1f, 0.3f).OnComplete(delegate ()
        {

            layout.transform.DOScale(0f, 0.35f).OnComplete(() =>
            {
                layout.gameObject.SetActive(false);
                waitingForActive = false;
                // Re-checked after the animation. Each regular layout then glides over 0.5s to its
                // rotated LayoutPosition.
                if (!MisionControl.control.IsHaveMissionSpecial())
                {
                    for (int i = 0; i < this.missionLayouts.Length; ++i)
                    {
                        missionLayouts[i].transform.DOLocalMove(this.LayoutPosition[i], 0.5f);
                    }
                }
            });
        });
    }
    /// <summary>
    /// Shrinks a finished regular layout the same way as the special one. When waitingforReset is
    /// false, it skips the 2.3s wait and the HUD restore.
    /// </summary>
    IEnumerator DoScale(LayoutControl layout, bool waitingforReset = true)
    {
        if (waitingforReset)
        {
            yield return new WaitForSeconds(1.5f);
            DisableHUDEffect();
            yield return new WaitForSeconds(0.8F);
        }
        layout.transform.DOScale(1.1f, 0.3f).OnComplete(delegate ()
        {
            layout.transform.DOScale(0f, 0.35f).OnComplete(() =>
            {
                layout.gameObject.SetActive(false);
                waitingForActive = false;
                // With fewer than three missions left, one forward pass pulls occupied slots left
                // into empty ones, swapping layouts and flags so missionLayouts[i] stays at
                // LayoutPosition[i]. For example, [0,1,1] becomes [1,0,1] and then [1,1,0].
                if (MissionValue.waitingForClaim.Count + MissionValue.currentMisionActive.Count < 3)
                    {
                        for (int i = 0; i < this.slotOccupied.Length - 1; ++i)
                        {
                            if(this.slotOccupied[i] == 0 && this.slotOccupied[i + 1] == 1)
                            {
                                Vector3 pos = LayoutPosition[i];
                               missionLayouts[i + 1].transform.DOLocalMove(pos, 0.5f);
                               LayoutControl layoutCopy = missionLayouts[i];
                               missionLayouts[i] = missionLayouts[i + 1];
                               missionLayouts[i + 1] = layoutCopy;
                               this.slotOccupied[i + 1] = 0;
                               this.slotOccupied[i] = 1;
                            }
                        }
                    }
            });
        });
       
       
    }

    /// <summary>
    /// Waits one frame, then polls every 0.5s until the removal animation clears waitingForActive.
    /// </summary>
    IEnumerator ResetInstance()
    {
        yield return null;
        while (waitingForActive)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Init only fills slots whose slotOccupied is 0 with missions not yet in ItemsActive.
        // Missions already shown are skipped.
        Init();
        // Cleared only after the slots are refilled.
        GameConsts.WaitingForClaim = false;
    }
    /// <summary>
    /// Called when the board opens: lets MisionControl update, fills free slots, marks claimable
    /// layouts, then refreshes progress.
    /// </summary>
    public void Active()
    {
        MisionControl.control.ReadyForUpdate = true;
        Init();
        for (int i = 0; i < missionLayouts.Length; i++)
        {
            if (MissionValue.waitingForClaim.Contains(missionLayouts[i].Items))
            {
                missionLayouts[i].ClaimActive();
            }
        }
        UpdateHud();
    }
    void OnDisable()
    {
        // Clears every board state flag when the hud is disabled, so the next open starts from
        // idle.
        MisionControl.control.ReadyForUpdate = false;
        GameConsts.WaitingForClaim = false;
        GameConsts.IsBoardMissionActive = false;
        waitingForActiveMissionBoard = false;
        waitingForCancel = true;
        // The flags are reset first, the cancel gate open again, so this back-key close finds the
        // board inactive and does not animate.
        OnTouchBackKey();
    }
}
