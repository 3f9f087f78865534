/*
 * Drives one garden cat. Each frame, Update advances a StateMachine of cat states, digests food,
 * re-rates a hunger-based status, regenerates loveMaster and re-sorts the Spine renderer by
 * height. The status decides whether the cat seeks another cat, sleeps or begs. Seeking is a
 * coroutine that picks a nearby sibling, runs to it and reacts by comparing dog flags, levels and
 * states. Movement goes through UnitySteer components whose one-shot arrival callbacks chain the
 * next step, while item effects set flags and run timed coroutines that restore the skin. The
 * class reads meowState but never assigns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnitySteer.Behaviors;

public class MeowBehaviour : MonoBehaviour
{
	/// <summary>
	/// Spine driver of whichever renderer is active; setupMeow reassigns it on every skin switch,
	/// so effects parented to spineBehaviour.transform follow the renderer currently shown.
	/// </summary>
	[Header("Renderer")] [HideInInspector] public SpineAnimationBehaviour spineBehaviour;
	[HideInInspector] public MeowWearingHelper meowWearingHelper;
	/// <summary>
	/// Renderer for the cat's own skin; while a substitute skin is shown it is only hidden
	/// (MeshRenderer disabled), never destroyed.
	/// </summary>
	public GameObject mainRenderer;

	[Header("Meow properties")] public GardenBehaviour garden;
	public MeowProperties meowProperties;
	/// <summary>
	/// Written only by ResetMeowConfig, which fills it to MaxStomach; nothing in this class reads
	/// it back.
	/// </summary>
	public float energy;
	/// <summary>
	/// Read throughout to gate input, interactions and effect loops; this class never assigns it,
	/// so its value comes from whoever drives the states.
	/// </summary>
	public MeowState meowState;
	[HideInInspector] public AutonomousVehicle vehicle;
	[HideInInspector] public SteerForPoint steeringForPoin;
	[HideInInspector] public SteerToFollow steeringToFollow;
	[HideInInspector] public SteerForPursuit steeringForPursuit;
	[HideInInspector] public SteerForSphericalObstacles steeringForSphericalObstacle;
	[HideInInspector] public SteerForPathSimplified steeringForPathSimplified;
	[HideInInspector] public SteerForTether steeringForTether;
	public Transform target;
	public Transform food;
	/// <summary>
	/// Compared by _FindAnother on candidate cats: a candidate replaces the current pick only if
	/// its priority is lower or equal and it is also no farther away.
	/// </summary>
	public int priority;
	public int effectpriority;
	/// <summary>
	/// Excluded by the next partner search so the same cat is not picked twice running;
	/// TalkToAnother also writes it on the partner.
	/// </summary>
	public GameObject prevTargetMeow;
	/// <summary>
	/// Handle kept so removeFindAction can stop a running search; each FindAnother call overwrites
	/// it with the newest coroutine.
	/// </summary>
	public Coroutine findAnotherCorotine = null;
	/// <summary>
	/// Cleared when a search starts and set again only when UpdateRetargetTime's countdown expires,
	/// which spaces searches apart.
	/// </summary>
	public bool canFindAnother = true;
	public bool isFinding = false;
	public bool isAngry;
	public bool isRunToFood;
	/// <summary>
	/// Base scale captured in Awake; SetSizeForLevel always scales from this, never from the
	/// current scale.
	/// </summary>
	Vector3 startScale;
	/// <summary>
	/// Level-adjusted scale; EatBigPotion compares the live scale with it to tell a first dose from
	/// a repeat.
	/// </summary>
	Vector3 currentScale;
	LockMeowRotation meowRotationBehaviour;
	Rigidbody2D body;
	/// <summary>
	/// Candidate held by _FindAnother between passes; while it is set, no new selection happens,
	/// and the search clears it when finished.
	/// </summary>
	public GameObject targetMeow;
	public MeowStatus status;
	/// <summary>
	/// Per-skin settings from GameModel.actionDurationByType, keyed by ActionConfig names and keys
	/// such as WALK_SPEED, RUN_SPEED, POWER and LOVE_PEOPLE.
	/// </summary>
	[HideInInspector] public Dictionary<string, object> actionDurationConfig;
	/// <summary>
	/// While any of these animations is playing, taps, drags and releases return early so the
	/// animation is not interrupted.
	/// </summary>
	private List<string> AnimationReturn = new List<string> { "Dance1_1", "Candy_Jump", "Candy_Balloon", "Candy_Backslip", "Jump1" };

	private StateMachine<MeowBehaviour> stateMachine;
	public float walkSpeed;
	public float runSpeed;
	/// <summary>
	/// Stomach-ratio thresholds keyed by MeowStatus names, rebuilt by ResetMeowConfig and read by
	/// RefreshStatus.
	/// </summary>
	Dictionary<string, float> statusConfig;
	/// <summary>
	/// Seconds left before another search is allowed; redrawn between retargetTimeMin and
	/// retargetTimeMax each time it expires.
	/// </summary>
	float timeReTarget;
	float retargetTimeMin;
	float retargetTimeMax;

	[Header("Effect")] public bool isExotic;
	public bool underChiliEffect;
	public bool underExoticEffect;
	public bool underDogEffect;
	public bool underBigEffect;
	public bool underSpringEffect;
	public bool underMusicBoxEffect;
	public bool underFireWorkEffect;
	public bool underCarrotEffect;
	public bool underChaseRabbitEffect;
	

	/// <summary>
	/// ShowBarInfo adds these two, so the bar stays opaque for 5 s and then fades over the last 1
	/// s.
	/// </summary>
	private float DEFAULT_TIME_BAR_INFO_SHOW = 5f;
	private float DEFAULT_TIME_BAR_INFO_OPACITY = 1f;
	public bool isDrag;
	Collider2D meowCollider;
	/// <summary>
	/// EatBigPotion multiplies by 2 on the first dose and by 1.1 on each later dose while the
	/// effect lasts.
	/// </summary>
	float bigRateFirstTimes = 2f;
	float bigRateNextTimes = 1.1f;
	/// <summary>
	/// False while a speech bubble with explicit text is running; further ShowTalkText calls are
	/// ignored until it finishes.
	/// </summary>
	bool canSetTalkText = true;

	/// <summary>
	/// Dirty Cat ----------------
	/// </summary>
	List<Transform> foods;
	public DirtyCat.Type TypeDirty = DirtyCat.Type.Cut;
	/// <summary>
	/// While true, taps, drags and fishbowl triggers are ignored and RefreshStatus reports Dirty.
	/// </summary>
	public bool IsDirtyTime = false;
	/// <summary>
	/// While true, OnMouseUp does not reopen the dirty option panel.
	/// </summary>
	public bool IsShowing = false;
	DirtyCat dirtyScript;
	///---------------------------

	GameObject formRenderer;

	/// <summary>
	/// Pointer position at press, relative to the camera, used as the origin of the horizontal drag
	/// dead zone.
	/// </summary>
	Vector3 startPos;
	/// <summary>
	/// World position at press, restored by OnDragBackToPanelFail when the inventory is full.
	/// </summary>
	Vector3 originalPos;
	bool isShowingPanel = false;
	/// <summary>
	/// Drag limits read from the garden bound's children on each press; boundMaxBot is in world
	/// space, the others are local.
	/// </summary>
	float boundMaxTop;
	float boundMinLeft;
	float boundMaxRight;

	float boundMaxBot;
	public bool collideWall;
	public Action FindAction;
	[HideInInspector] public ChatType _chatType;
	/// <summary>
	/// AngryCount counts down from AngryTime while isAngry is set and is refilled to it when anger
	/// ends.
	/// </summary>
	float AngryTime = 10f;
	float AngryCount = 10f;
	TimeSpan timeSpan;
	/// <summary>
	/// Whole portions digested since startDigest, recomputed by UpdateEating every frame.
	/// </summary>
	int foodEated;
	#region BarInfo

	bool IsShowBarInfo = false;
	/// <summary>
	/// Seconds the bar info has left; BarInfoProcess decrements it and ShowBarInfo refills it.
	/// </summary>
	float TimeShowBarInfo;
	TextMesh myInfo;

	#endregion

	/// <summary>
	/// Remaining chili seconds, refilled on each EatChili and counted down by ChiliEffectProcess.
	/// </summary>
	float ChiliTimeEffect;
	[HideInInspector] public GameObject underExoticEffectObject;


	float CarrotEffectTime;
	AudioSource dogAudioSource;
	float DogTimeEffect;
	/// <summary>
	/// Big-potion doses taken in the current effect, reset when BigPotionDuration finishes.
	/// </summary>
	[HideInInspector] public int bigScaleTimes = 0;
	Coroutine bigPotionCoroutine;
	bool isShowingSpringWalk = false;
	Coroutine begForFoodCoroutine;
	bool isShowingDust = false;
	[HideInInspector] public bool isWinMeowGame = false;
	Coroutine showTalkText;
	bool isShowingSleep = false;
	int tempOrder = 0;
	/// <summary>
	/// Last velocity given to the body, kept so OnCollisionEnter2D can reflect it off bounds.
	/// </summary>
	public Vector2 oldVelocity;
	/// <summary>
	/// Accumulators for the 10 s status refresh and the 15 s loveMaster regen.
	/// </summary>
	float timeUpdateStatus;
	float timeUpdateRegenLoveMaster;
	[HideInInspector] public MeowAbility meowAbility;
	/// <summary>
	/// Ceiling for loveMaster regeneration, read from LOVE_PEOPLE in ResetMeowConfig.
	/// </summary>
	[HideInInspector] public int maxLoveMaster;

	/// <summary>
	/// Shows the renderer for a skin. The cat's own skin reuses mainRenderer; any other skin hides
	/// it and instantiates a prefab from Resources by skin name, parented at the cat's origin.
	/// Either way spineBehaviour, meowWearingHelper and meowRotationBehaviour are rebound to the
	/// renderer now shown.
	/// </summary>
	public void setupMeow(MeowSkin skin)
	{
		if (skin == meowProperties.skin)
		{
			mainRenderer.GetComponent<MeshRenderer>().enabled = true;
			spineBehaviour = mainRenderer.GetComponent<SpineAnimationBehaviour>();
			spineBehaviour.Init();
			meowWearingHelper = mainRenderer.GetComponent<MeowWearingHelper>();
			meowRotationBehaviour = mainRenderer.GetComponent<LockMeowRotation>();
			// formRenderer is set only while a substitute skin is shown, so this is the switch
			// back: clothes go onto the main renderer first, then the substitute is destroyed.
			if (formRenderer != null)
			{
				ReloadClothes();
				Destroy(formRenderer);
			}
		}
		else
		{
			mainRenderer.GetComponent<MeshRenderer>().enabled = false;
			if (formRenderer != null)
			{
				// The previous substitute is destroyed first so at most one substitute renderer
				// exists.
				Destroy(formRenderer);
			}
			GameObject renderer = Instantiate(Resources.Load("prefabs/ai/meowrenderer/" + skin)) as GameObject;
			renderer.transform.SetParent(transform);
			renderer.transform.localScale = Vector3.one;
			renderer.transform.localPosition = Vector3.zero;
			spineBehaviour = renderer.GetComponent<SpineAnimationBehaviour>();
			spineBehaviour.Init();
			meowWearingHelper = renderer.GetComponent<MeowWearingHelper>();
			// The rotation lock is added to the new renderer and then fetched, so
			// meowRotationBehaviour always refers to this instance.
			renderer.AddComponent<LockMeowRotation>();
			meowRotationBehaviour = renderer.GetComponent<LockMeowRotation>();
			ReloadClothes();
			formRenderer = renderer;
		}
	}

	void Awake()
	{
		// setupMeow runs first so spineBehaviour exists before any state or effect touches it.
		setupMeow(meowProperties.skin);
		vehicle = this.GetComponent<AutonomousVehicle>();
		body = this.GetComponent<Rigidbody2D>();
		steeringForPoin = this.GetComponent<SteerForPoint>();
		steeringToFollow = this.GetComponent<SteerToFollow>();
		steeringForPursuit = this.GetComponent<SteerForPursuit>();
		steeringForSphericalObstacle = this.GetComponent<SteerForSphericalObstacles>();
		steeringForPathSimplified = this.GetComponent<SteerForPathSimplified>();
		steeringForTether = this.GetComponent<SteerForTether>();
		// Indexing by skin name throws KeyNotFoundException if the config has no entry for this
		// skin.
		var config = GameModel.Instance.actionDurationByType as Dictionary<string, object>;
		actionDurationConfig = config[meowProperties.skin.ToString()] as Dictionary<string, object>;

		// The machine starts in MeowInitState; the twelve states built with an ActionConfig name
		// receive that name, and the rest take none. Start later switches to standing.
		stateMachine = new StateMachine<MeowBehaviour>(this, new MeowInitState());
		stateMachine.AddState(new MeowStandState(ActionConfig.STAND.ToString()));
		stateMachine.AddState(new MeowWalkState(ActionConfig.WALK.ToString()));
		stateMachine.AddState(new MeowLayUpState(ActionConfig.LAYUP.ToString()));
		stateMachine.AddState(new MeowSleepState(ActionConfig.SLEEP.ToString()));
		stateMachine.AddState(new MeowExhaustState(ActionConfig.EXHAUST.ToString()));
		stateMachine.AddState(new MeowRunAwayState(ActionConfig.RUN_AWAY.ToString()));
		stateMachine.AddState(new MeowChaseState(ActionConfig.CHASE.ToString()));
		stateMachine.AddState(new MeowDareState(ActionConfig.DARE.ToString()));
		stateMachine.AddState(new MeowWaitingState(ActionConfig.WAITING.ToString()));
		stateMachine.AddState(new MeowTalkState(ActionConfig.TALK.ToString()));
		stateMachine.AddState(new MeowWanderState(ActionConfig.WANDER.ToString()));
		stateMachine.AddState(new MeowFollowState(ActionConfig.FOLLOW.ToString()));
		stateMachine.AddState(new MeowEatState());
		stateMachine.AddState(new MeowMoveToState());
		stateMachine.AddState(new MeowBegForFoodState());
		stateMachine.AddState(new MeowRunForLifeState());
		stateMachine.AddState(new MeowPauseState());
		stateMachine.AddState(new MeowDanceState());
		stateMachine.AddState(new MeowChangeClothState());
		stateMachine.AddState(new MeowChiliEffect());
		stateMachine.AddState(new MeowUnderExoticState());
		stateMachine.AddState(new MeowChaseMouseState());
		stateMachine.AddState(new MeowRunToTargetState());
		stateMachine.AddState(new MeowRunAroundState());
		stateMachine.AddState(new MeowUnderCandyEffectState());
		stateMachine.AddState(new MeowGiveGiftState());
		stateMachine.AddState(new MeowDirtyState());
		stateMachine.AddState(new MeowShowerState());

		// Captured before any level scaling, so SetSizeForLevel and the big-potion reset always
		// work from the unscaled size.
		startScale = transform.localScale;
		meowCollider = GetComponent<Collider2D>();
	}

	// Use this for initialization
	void Start()
	{
		// The garden is the grandparent: cats sit under a container whose parent holds
		// GardenBehaviour, and _FindAnother iterates that container for candidates.
		garden = transform.parent.parent.GetComponent<GardenBehaviour>();
		stateMachine.ChangeState<MeowStandState>();
		ResetMeowConfig();
	}

	/// <summary>
	/// Enters the dirty state and flags it; RefreshStatus then yields Dirty, so UpdateStatus keeps
	/// returning to MeowDirtyState until ShowShowerEffect clears the flag.
	/// </summary>
	public void DirtyStart(DirtyCat.Type typeDirty)
	{
		TypeDirty = typeDirty;
		stateMachine.ChangeState<MeowDirtyState>();
		IsDirtyTime = true;
		RefreshStatus();
	}

	void Update()
	{
		// The state machine steps first with smoothed delta time, so states act before digestion
		// and status logic react this frame.
		stateMachine.Update(Time.smoothDeltaTime);

		UpdateEating();
		UpdateStatus();
		UpdateRegenLoveMaster();
		UpdateSortingOrder();
	}

	/// <summary>
	/// Reloads all per-skin tuning. RE_TARGET is a two-element [min, max] list; for example [2, 6]
	/// gives a first countdown between 2 and 6 s and makes GetMeowAbility report Lazy, because max
	/// is not below 5. It must run after skin changes, since every lookup is keyed by skin.
	/// </summary>
	public void ResetMeowConfig()
	{
		var config = GameModel.Instance.actionDurationByType as Dictionary<string, object>;
		actionDurationConfig = config[meowProperties.skin.ToString()] as Dictionary<string, object>;

		var retargetTimeConfig = actionDurationConfig[ActionConfig.RE_TARGET.ToString()] as List<object>;
		retargetTimeMin = Convert.ToInt16(retargetTimeConfig[0]);
		retargetTimeMax = Convert.ToInt16(retargetTimeConfig[1]);
		timeReTarget = UnityEngine.Random.Range(retargetTimeMin, retargetTimeMax);

		// Must follow the retarget bounds, since GetMeowAbility reads retargetTimeMax.
		meowAbility = GetMeowAbility();

		walkSpeed = (float) Convert.ToDouble(actionDurationConfig["WALK_SPEED"]);
		runSpeed = (float) Convert.ToDouble(actionDurationConfig["RUN_SPEED"]);
		meowProperties.power = Convert.ToInt16(actionDurationConfig["POWER"]);

		maxLoveMaster = Convert.ToInt16(actionDurationConfig["LOVE_PEOPLE"]);

		// Rebuilt fresh on each call, so Add cannot hit keys left over from an earlier skin.
		statusConfig = new Dictionary<string, float>();
		var config2 = GameModel.Instance.statusByType as Dictionary<string, object>;
		var statusByType = config2[meowProperties.skin.ToString()] as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> pair in statusByType)
		{
			statusConfig.Add(pair.Key, Convert.ToSingle(pair.Value));
		}

		energy = meowProperties.MaxStomach;

		// RefreshStatus reads statusConfig, so it must follow the rebuild above.
		RefreshStatus();
		SetSizeForLevel();
	}

	void OnMouseDown()
	{
		// Posted before any gate, so taps on locked, dirty or busy cats are still reported.
		EventDispatcher.Instance.PostEvent(EventID.OnTapCat, 1);
		if (meowProperties.IsLocked || meowState == MeowState.ChaseMouse)
		{
			return;
		}

		if (IsDirtyTime)
		{
			return;
		}

		if (AnimationReturn.Contains(spineBehaviour.GetAnimName())) {
			return;
		}

		if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
		{
			return;
		}
		originalPos = this.transform.position;
		// Stored relative to the camera, the same frame OnMouseDrag uses for localPosition, so the
		// comparison stays consistent while the camera moves.
		startPos = MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(Camera.main) - Camera.main.transform.position;
		// Each tap costs one loveMaster and lays the cat down, unless it is already laying up,
		// running from chili or running around.
		if (meowState != MeowState.LayUp && meowState != MeowState.ChiliRun && meowState != MeowState.RunAround)
		{
			meowProperties.loveMaster--;
			stateMachine.ChangeState<MeowLayUpState>();
		}

		ShowBarInfo();
		isShowingPanel = false;
		// Bound children by index: 0 left, 1 right, 2 top, all read in local space with a 0.5
		// inset on the sides; the bottom (child 3) is read in world space from the current garden.
		boundMaxTop = garden.bound.transform.GetChild(2).transform.localPosition.y;
		boundMinLeft = garden.bound.transform.GetChild(0).transform.localPosition.x + 0.5f;
		boundMaxRight = garden.bound.transform.GetChild(1).transform.localPosition.x - 0.5f;
		boundMaxBot = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.bound.GetChild(3).transform.position.y;

		PlayerData.Current.numOfTapOnCat++;
	}

	/// <summary>
	/// Moves the cat under the pointer, clamped to the top, left and right bounds. There is no
	/// bottom clamp, so the cat can be pulled below boundMaxBot into the panel zone.
	/// </summary>
	void OnMouseDrag()
	{
		if (meowProperties.IsLocked || meowState == MeowState.ChaseMouse)
		{
			return;
		}

		if (IsDirtyTime)
		{
			return;
		}

		if (meowState == MeowState.Pause)
		{
			return;
		}

		if (AnimationReturn.Contains(spineBehaviour.GetAnimName())) {
			return;
		}

		Vector3 currentPos = MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(
			Camera.main) - Camera.main.transform.position;
		// Horizontal dead zone: a pointer moved 0.04 right and 2 up still returns here, so
		// vertical motion alone never starts a drag.
		if (Mathf.Abs(currentPos.x - startPos.x) < 0.05f) {
			return;
		}
		
		isDrag = true;
		if (currentPos.y >= boundMaxTop) {
			currentPos.y = boundMaxTop;
		}

		if (currentPos.x <= boundMinLeft)
		{
			currentPos.x = boundMinLeft;
		}

		if (currentPos.x >= boundMaxRight)
		{
			currentPos.x = boundMaxRight;
		}

		this.transform.localPosition = currentPos;
		// The cat is drawn on the items layer while dragged; OnDragOnGround puts it back on the
		// cat layer.
		ChangeSortingLayerName("items");
		// The first time the cat crosses below the bottom bound, the cat tab opens and the bar
		// info is dismissed; isShowingPanel keeps this to once per press.
		if (transform.position.y < boundMaxBot && isShowingPanel == false)
		{
			PanelItemBehaviour.Instance.OnClickTabCat();
			IsShowBarInfo = false;
			isShowingPanel = true;
		}
	}

	/// <summary>
	/// Handles release. A release without a drag opens the dressing room; a drop below the bottom
	/// bound over inventory UI tries to return the cat to the panel; anything else lands it on the
	/// ground.
	/// </summary>
	void OnMouseUp()
	{
		if (meowProperties.IsLocked)
		{
			return;
		}

		if (IsDirtyTime)
		{
			// During dirty time a release only opens the DirtyCat option panel, and only when no
			// service is already showing.
			if (IsShowing)
			{
				return;
			}

			if (dirtyScript != null)
			{
				dirtyScript.ShowOptionPanel();
			}

			return;
		}

		if (meowState == MeowState.Pause)
		{
			return;
		}

		if (AnimationReturn.Contains(spineBehaviour.GetAnimName())) {
			return;
		}

		if (!isDrag)
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.hideBotUI(false, false);
			PanelItemBehaviour.Instance.disappear();
			if (MonoSingleton<SimulationInstanceBehaviour>.Instance.animBtnUFO.gameObject.activeSelf)
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.animBtnUFO.enabled = true;
				MonoSingleton<SimulationInstanceBehaviour>.Instance.animBtnUFO.Play("Disappear");
			}

			// The dressing room opens only when no DonateBox is present.
			if (MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox == null)
			{
				Singleton<DressingRoomBehaviour>.Instance.ShowPanel(this);
			}
		}

		if (meowState == MeowState.ChaseMouse)
		{
			return;
		}

		Vector3 mousePosition =
			MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(Camera.main);
		Vector3 startPosition = new Vector3(mousePosition.x, mousePosition.y, 0f);
		// A zero-direction ray reports every collider under the pointer; a panel tag counts only
		// if the cat itself is below the bottom bound.
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosition, Vector2.zero);
		foreach (var hit in hits)
		{
			if (transform.position.y < boundMaxBot)
			{
				if (hit.transform.CompareTag("inventoryUI") || hit.transform.CompareTag("panelitem"))
				{
					OnDragOnPanel();
					return;
				}
			}
		}

		OnDragOnGround();
	}

	/// <summary>
	/// Restores the cat layer and lifts a cat left below the bottom bound to 1 unit above it; with
	/// boundMaxBot -3, a cat at y -4 ends at y -2 and z 0.
	/// </summary>
	void OnDragOnGround()
	{
		isDrag = false;
		ChangeSortingLayerName("cat");
		var pos = transform.position;
		if (pos.y < boundMaxBot)
		{
			transform.position = new Vector3(transform.position.x, boundMaxBot + 1f);
		}
	}

	private void OnDragOnPanel()
	{
		if (PanelItemBehaviour.Instance.IsInventoryFull())
		{
			OnDragBackToPanelFail();
		}
		else
		{
			OnDragBackToPanelSuccess();
		}
	}

	/// <summary>
	/// Coroutines stop first so none touch the cat after Destroy; the cat is then removed from the
	/// saved garden list and the live list before the cat panel opens.
	/// </summary>
	private void OnDragBackToPanelSuccess()
	{
		StopAllCoroutines();
		PanelItemBehaviour.Instance.returnCatToPanel(meowProperties, false);
		int gardenID = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex;
		PlayerData.Current.gardens[gardenID].catList.Remove(meowProperties.id);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.meowList.Remove(this);
		Destroy(this.gameObject);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.openPanelCat();
	}

	private void OnDragBackToPanelFail()
	{
		// OnDragOnGround resets the drag state, then originalPos overrides its push-up to put the
		// cat back where the press began.
		this.OnDragOnGround();
		transform.position = originalPos;
		MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();
		MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI();
		DialogNoSpaceBehaviour dialog = AppManager.ShowDialog<DialogNoSpaceBehaviour>("prefabs/simulation/DialogNoSpace");
		dialog.Show(false);
	}


	/// <summary>
	/// Runs every physics step while the cat overlaps a fishbowl detection trigger. The food ==
	/// null branch plans one approach; later steps re-plan only if the cat is Starving.
	/// </summary>
	public void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag("fishbowl_rada"))
		{
			if (IsDirtyTime)
			{
				return;
			}
			if (IsFullStomach())
			{
				food = null;
				return;
			}

			if (meowState == MeowState.RunForLife || meowState == MeowState.Waiting ||
			    MeowState.ChaseMouse == meowState || meowState == MeowState.ChiliRun ||
			    meowState == MeowState.RunAround)
			{
				return;
			}

			// Fishbowls from another garden are ignored.
			if (meowProperties.gardenIndex != other.GetComponent<FishBowlBehavior>().prop.GardenIndex)
			{
				return;
			}

			if (food == null)
			{
				ShowNoticeEffect();
				food = other.transform;
				Vector3 targetPos = food.position;
				targetPos.z = 0f;
				removeFindAction();
				Vector3 currentPos = transform.position;
				Vector3 tempPos;
				// The eating spot is 1 unit beside the food on the cat's side and 0.3 up; a cat at
				// x 5 with food at x 2 targets x 3.
				if (currentPos.x > targetPos.x)
				{
					tempPos = targetPos + new Vector3(1, 0.3f, 0);
				}
				else
				{
					tempPos = targetPos + new Vector3(-1, 0.3f, 0);
				}
				tempPos.z = 0f;
				// Distance tiers: under 0.5 eats at once, under 2 walks to the spot, otherwise
				// runs to within 1 unit of the food and then walks to the spot.
				float distance = Vector2.Distance(tempPos, transform.position);
				if (distance < 0.5f)
				{
					StartEatFood();
				}
				else if (distance < 2f)
				{
					MoveTo(tempPos, () => StartEatFood(), arrivalRadius: 0.2f);
				}
				else
				{
					RunTo(targetPos, () => MoveTo(tempPos, () => StartEatFood(), arrivalRadius: 0.2f), arrivalRadius: 1f);
				}
			}
			else if (food && meowState == MeowState.Starving)
			{
				Vector3 targetPos = food.position;
				targetPos.z = 0f;
				removeFindAction();
				Vector3 currentPos = transform.position;
				Vector3 tempPos;
				if (currentPos.x > targetPos.x)
				{
					tempPos = targetPos + new Vector3(1, 0.3f, 0);
				}
				else
				{
					tempPos = targetPos + new Vector3(-1, 0.3f, 0);
				}
				tempPos.z = 0f;
				float distance = Vector2.Distance(tempPos, transform.position);
				if (distance < 0.5f)
				{
					StartEatFood();
				}
				else if (distance < 2f)
				{
					MoveTo(tempPos, () => StartEatFood(), arrivalRadius: 0.2f);
				}
				else
				{
					RunTo(targetPos, () => MoveTo(tempPos, () => StartEatFood(), arrivalRadius: 0.2f), arrivalRadius: 1f);
				}
			}
		}
	}

	private void StartEatFood()
	{
		// The food may have vanished while the cat travelled, in which case the cat just stands.
		if (food == null)
		{
			stateMachine.ChangeState<MeowStandState>();
			return;
		}

		SetFlipToObject(food.gameObject.transform.position);
		stateMachine.ChangeState<MeowEatState>();
	}

	/// <summary>
	/// Bounces off named bounds by reflecting the stored velocity: (2, 1) hitting Bound_Ver becomes
	/// (-2, 1), and Bound_Hor flips y. Other obstacle names re-apply the old velocity unchanged.
	/// </summary>
	public void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("obstacle"))
		{
			var speed = oldVelocity;
			var flag = other.gameObject.name;
			if (flag.Equals("Bound_Ver"))
			{
				speed.x = -speed.x;
			}
			else if (flag.Equals("Bound_Hor"))
			{
				speed.y = -speed.y;
			}

			body.velocity = speed;
			oldVelocity = speed;
		}
	}

	/// <summary>
	/// Walks to a point and calls onArrival there. If the cat is already within arrivalRadius, the
	/// callback runs at once and no state change happens. A speed of 0 means walkSpeed.
	/// </summary>
	public void MoveTo(Vector3 targetPos, Action onArrival, float arrivalRadius = 0.2f, float speed = 0f)
	{
		if (Vector2.Distance(transform.position, targetPos) <= arrivalRadius)
		{
			if (onArrival != null)
			{
				onArrival.Invoke();
			}

			return;
		}

		stateMachine.ChangeState<MeowMoveToState>();
		speed = speed != 0 ? speed : walkSpeed;
		// Each call starts its own 10 s watchdog that switches to wandering if the cat is still in
		// MoveToTarget.
		StartCoroutine(WanderIfMeowStuck(targetPos, onArrival, arrivalRadius, speed));
		SetSteeringPoint(speed, arrivalRadius, targetPos, onArrival);
	}

	IEnumerator WanderIfMeowStuck(Vector3 targetPos, Action onArrival, float arrivalRadius, float speed)
	{
		yield return new WaitForSeconds(10);
		if (meowState == MeowState.MoveToTarget)
		{
			stateMachine.ChangeState<MeowWanderState>();
		}
	}

	/// <summary>
	/// Like MoveTo, but uses the run state and runSpeed, plus 0.5 on top of whichever speed is
	/// chosen.
	/// </summary>
	public void RunTo(Vector3 targetPos, Action onArrival, float arrivalRadius = 1f, float speed = 0f)
	{
		if (Vector2.Distance(transform.position, targetPos) <= arrivalRadius)
		{
			if (onArrival != null)
			{
				onArrival.Invoke();
			}

			return;
		}

		stateMachine.ChangeState<MeowRunToTargetState>();
		speed = speed != 0 ? speed : runSpeed;
		SetSteeringPoint(speed + 0.5f, arrivalRadius, targetPos, onArrival);
	}

	public void FindAnother()
	{
		// This variant passes false, so _FindAnother waits for a busy target to become free;
		// FindVictim passes true and acts at once.
		FindAnother(InteractWithTarget, false);
	}

	public void FindVictim()
	{
		FindAnother(InteractWithTarget, true);
	}

	/// <summary>
	/// Chooses a reaction from the dog-potion flags of both cats. Two plain cats interact only when
	/// this cat is under neither the exotic nor the carrot effect; otherwise nothing happens.
	/// </summary>
	private void InteractWithTarget()
	{
		if (target == null)
		{
			return;
		}

		MeowBehaviour targetBehaviour = target.GetComponent<MeowBehaviour>();
		if (targetBehaviour == null)
		{
			return;
		}

		if (underDogEffect && targetBehaviour.underDogEffect)
		{
			InteractDogWithDog(targetBehaviour);
		}
		else if (underDogEffect && !targetBehaviour.underDogEffect)
		{
			InteractDogWithMeow(targetBehaviour);
		}
		else if (!underDogEffect && targetBehaviour.underDogEffect)
		{
			InteractMeowWithDog(targetBehaviour);
		}
		else if(!underExoticEffect && !underCarrotEffect)
		{
			InteractMeowWithMeow(targetBehaviour);
		}
	}

	/// <summary>
	/// A free target (standing, walking, wandering or running around) is approached for a talk. If
	/// the target is busy but already hunting this cat, it stops its search and waits while this
	/// cat runs over. Otherwise this cat follows until the target is free.
	/// </summary>
	private void InteractDogWithDog(MeowBehaviour targetBehaviour)
	{
		switch (targetBehaviour.meowState)
		{
			case MeowState.Stand:
			case MeowState.Walk:
			case MeowState.Wander:
			case MeowState.RunAround:
				WaitToTalk(targetBehaviour);
				break;
			default:
				if (targetBehaviour.target != null && targetBehaviour.target.gameObject.GetInstanceID() == gameObject.GetInstanceID())
				{
					targetBehaviour.removeFindAction();
					targetBehaviour.stateMachine.ChangeState<MeowWaitingState>();
					RunTo(targetBehaviour.transform.position, delegate () {
						MoveToBesideAnother(targetBehaviour, delegate () {
							TalkToAnother(targetBehaviour, true);
						});
					});
				}
				else
				{
					FollowAnother(targetBehaviour, () => {
						WaitToTalk(targetBehaviour);
					});
				}
				break;
		}
	}

	/// <summary>
	/// Freezes the target in waiting, walks beside it and starts a two-way dog talk on arrival.
	/// </summary>
	private void WaitToTalk(MeowBehaviour targetBehaviour)
	{
		targetBehaviour.stateMachine.ChangeState<MeowWaitingState>();
		MoveToBesideAnother(targetBehaviour, () => {
			TalkToAnother(targetBehaviour, true);
		});
	}

	/// <summary>
	/// A free plain cat is chased with the dog flag, which skips the High-status check in
	/// ChaseAnother, and barking starts; a busy target makes this dog just stand.
	/// </summary>
	private void InteractDogWithMeow(MeowBehaviour targetBehaviour)
	{
		switch (targetBehaviour.meowState)
		{
			case MeowState.Stand:
			case MeowState.Walk:
			case MeowState.Wander:
				ChaseAnother(targetBehaviour, true);
				PlayDogBarkSound();
				break;
			default:
				stateMachine.ChangeState<MeowStandState>();
				break;
		}
	}

	private void InteractMeowWithDog(MeowBehaviour targetBehaviour)
	{
		RunAwayAnother(targetBehaviour);
	}

	/// <summary>
	/// The condition reads as: this cat is Waiting, or the target's status is at or below Low in
	/// MeowStatus order and the target is free. An angry target strikes back; equal levels flip a
	/// coin between talking and chasing; the higher level chases and the lower runs away.
	/// </summary>
	private void InteractMeowWithMeow(MeowBehaviour targetBehaviour)
	{
		MeowState targetMeowState = targetBehaviour.meowState;
		if (meowState == MeowState.Waiting || targetBehaviour.status <= MeowStatus.Low && 
			(targetMeowState == MeowState.Stand || targetMeowState == MeowState.Walk || targetMeowState == MeowState.Wander))
		{
			if (targetBehaviour.isAngry)
			{
				// If this cat was running at the angry target, the target chases it; otherwise the
				// target dares it.
				if (meowState == MeowState.RunToTarget)
				{
					targetBehaviour.ChaseAnother(this, false);
				}
				else
				{
					targetBehaviour.DareAnother(this);
				}
				return;
			}

			if (meowProperties.level == targetBehaviour.meowProperties.level)
			{
				if (GameUtils.randomPercent())
				{
					MoveToBesideAnother(targetBehaviour, delegate()
					{
						TalkToAnother(targetBehaviour, false);
					});	
				}
				else
				{
					ChaseAnother(targetBehaviour, false);
				}
			}
			else if (meowProperties.level > targetBehaviour.meowProperties.level)
			{
				ChaseAnother(targetBehaviour, false);
			}
			else
			{
				RunAwayAnother(targetBehaviour);
			}
		}
		else
		{
			// The conditions failed, so the search is dropped and the cat stands.
			removeFindAction();
			stateMachine.ChangeState<MeowStandState>();
		}
	}
	
	/// <summary>
	/// Stores the action to run once a partner is reached and starts the search coroutine.
	/// </summary>
	public void FindAnother(Action doSomeThing, bool InvokeActionInstantly)
	{
		FindAction = doSomeThing;
		findAnotherCorotine = StartCoroutine(_FindAnother(InvokeActionInstantly));
	}

	/// <summary>
	/// Searches for a partner. The flags are set before the early exit, so on that path isFinding
	/// stays true until removeFindAction clears it. The search stops early for a cat chasing a
	/// mouse or eating candy, or one outside the current garden.
	/// </summary>
	public IEnumerator _FindAnother(bool InvokeActionInstantly)
	{
		canFindAnother = false;
		isFinding = true;

		if (meowState == MeowState.ChaseMouse || meowState == MeowState.EatCandy ||
		    MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden == null ||
		    meowProperties.gardenIndex != MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex)
		{
			yield break;
		}

		// Loops until a target is set that is not a fishbowl trigger, with at least a 1 s wait per
		// pass.
		while (target == null || target.CompareTag("fishbowl_rada"))
		{
			yield return new WaitForSeconds(1f);
			if (targetMeow == null)
			{
				if (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden != null &&
				    meowProperties.gardenIndex !=
				    MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex)
				{
					yield break;
				}

				List<MeowBehaviour> meowlist = new List<MeowBehaviour>();
				MeowBehaviour meowBehaviour;
				foreach (Transform meow in this.transform.parent)
				{
					meowBehaviour = meow.GetComponent<MeowBehaviour>();
					if (meowBehaviour != null)
					{
						meowlist.Add(meowBehaviour);
					}
				}

				// The first eligible cat sets the baseline, and a later one replaces it only if it
				// has lower or equal priority and is no farther. With A (priority 2, 4 away)
				// listed before B (priority 1, 5 away), A is kept, so the result depends on list
				// order.
				int highestPriority = 20;
				float minDist = 0;
				MeowBehaviour tempTarget = null;

				for (int i = 0; i < meowlist.Count; i++)
				{
					tempTarget = meowlist[i];
					if (tempTarget.gameObject.GetInstanceID() == gameObject.GetInstanceID())
					{
						continue;
					}

					if (prevTargetMeow != null &&
					    tempTarget.gameObject.GetInstanceID() == prevTargetMeow.gameObject.GetInstanceID())
					{
						continue;
					}

					if (targetMeow == null)
					{
						targetMeow = tempTarget.gameObject;
						highestPriority = tempTarget.priority;
						minDist = Vector3.Distance(transform.position, tempTarget.transform.position);
					}
					else
					{
						if (tempTarget.priority <= highestPriority)
						{
							if (Vector3.Distance(transform.position, tempTarget.transform.position) <= minDist)
							{
								targetMeow = tempTarget.gameObject;
								highestPriority = tempTarget.priority;
								minDist = Vector3.Distance(transform.position, tempTarget.transform.position);
							}
						}
					}
				}

				// The notice effect shows only when the chosen cat is more than 3 units away.
				if (targetMeow != null && Vector3.Distance(transform.position, targetMeow.transform.position) > 3)
				{
					ShowNoticeEffect();
				}

				// Recorded at selection, so the next search skips this cat.
				prevTargetMeow = targetMeow;
			}

			if (targetMeow != null)
			{
				// Each pass re-issues RunTo toward the partner's current position; the loop ends
				// once the cat is within 2.5 units.
				yield return new WaitForSeconds(0.5f);
				RunTo(targetMeow.transform.position, null);
				if (Vector3.Distance(transform.position, targetMeow.transform.position) <= 2.5f)
				{
					target = targetMeow.transform;
				}
			}

			yield return null;
		}

		if (FindAction != null)
		{
			if (InvokeActionInstantly)
			{
				FindAction.Invoke();
			}
			else
			{
				// Busy partners (daring, eating, ignoring, laid up, talking, waiting or on candy)
				// are waited on; otherwise the action runs now.
				var meowTarget = targetMeow.GetComponent<MeowBehaviour>();
				if (meowTarget.meowState == MeowState.Dare || meowTarget.meowState == MeowState.Eating ||
				    meowTarget.meowState == MeowState.Ignore ||
				    meowTarget.meowState == MeowState.LayUp || meowTarget.meowState == MeowState.Talk ||
				    meowTarget.meowState == MeowState.Waiting || meowTarget.meowState == MeowState.EatCandy)
				{
					StartCoroutine(_WaitAnother(meowTarget));
				}
				else
				{
					FindAction.Invoke();
				}
			}
		}

		// Cleared so the next search selects afresh.
		targetMeow = null;
	}

	/// <summary>
	/// Puts this cat in waiting until the target is standing, walking or wandering. FindAction is
	/// checked again because removeFindAction may have cleared it meanwhile.
	/// </summary>
	public IEnumerator _WaitAnother(MeowBehaviour targetBehaviour)
	{
		stateMachine.ChangeState<MeowWaitingState>();
		while (targetBehaviour.meowState != MeowState.Stand && targetBehaviour.meowState != MeowState.Walk
		                                                    && targetBehaviour.meowState != MeowState.Wander)
		{
			yield return null;
		}

		if (FindAction != null)
		{
			FindAction.Invoke();
		}
	}

	/// <summary>
	/// Follows the target at speed 2 with a 1-unit radius until it reaches a free state, including
	/// RunAround, then runs the action.
	/// </summary>
	public IEnumerator _FollowAnother(MeowBehaviour targetBehaviour, Action doSomeThing)
	{
		stateMachine.ChangeState<MeowFollowState>();
		SetSteeringFollow(2f, targetBehaviour.transform, null, 1f);
		while (targetBehaviour.meowState != MeowState.Stand && targetBehaviour.meowState != MeowState.Walk
		                                                    && targetBehaviour.meowState != MeowState.Wander &&
		                                                    targetBehaviour.meowState != MeowState.RunAround)
		{
			yield return null;
		}

		AppManager.SafeCall(doSomeThing);
	}

	/// <summary>
	/// Cancels a search. canFindAnother is left alone, so the retarget countdown still controls the
	/// next search, and targetMeow is not cleared here.
	/// </summary>
	public void removeFindAction()
	{
		if (findAnotherCorotine != null)
		{
			StopCoroutine(findAnotherCorotine);
		}

		isFinding = false;
		target = null;
		FindAction = null;
	}

	/// <summary>
	/// Makes this cat angry, which UpdateStatus ends once AngryCount runs out, and sends the other
	/// cat running. The camera shakes if this cat is under the big potion.
	/// </summary>
	public void DareAnother(MeowBehaviour another)
	{
		isAngry = true;
		stateMachine.ChangeState<MeowDareState>();
		if (underBigEffect)
		{
			MonoSingleton<AppManager>.Instance.ShakeCamera(Camera.main);
		}

		another.RunAwayAnother(this);

		if (CanPlaySound)
		{
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_CAT_DARE);
		}
	}

	public void RunAwayAnother(MeowBehaviour another)
	{
		stateMachine.ChangeState<MeowRunAwayState>();
	}

	/// <summary>
	/// Picks a spot 3 units from the other cat, toward the garden's centre line, and turns the
	/// other cat to face it. A cat at local x -2 is approached from its right and flipped right.
	/// </summary>
	public void MoveToBesideAnother(MeowBehaviour another, Action onArrival)
	{
		another.GetStateMachine().ChangeState<MeowWaitingState>();
		var anotherPos = another.transform.position;
		Vector3 followPoint;
		if (another.transform.localPosition.x < 0)
		{
			followPoint = anotherPos + Vector3.right * 3;
			another.meowRotationBehaviour.flipToRight();
		}
		else
		{
			followPoint = anotherPos + Vector3.right * -3;
			another.meowRotationBehaviour.flipToLeft();
		}

		MoveTo(followPoint, onArrival);
	}

	/// <summary>
	/// Chases only when the target's status is High or the chaser is a dog; otherwise the target
	/// dares back. The fleeing run animation depends on the power gap: ≤0 gives Run1_1, 1–2 Run1_2,
	/// 3 Run1_6, and higher Run1_7. A gap of 5 resets the skeleton pose, sets Run1_7 directly and
	/// reloads clothes.
	/// </summary>
	public void ChaseAnother(MeowBehaviour another, bool DogChase)
	{
		another.removeFindAction();
		if (another.status == MeowStatus.High || DogChase)
		{
			stateMachine.ChangeState<MeowChaseState>();
			SetSteeringFollow(2f, another.transform, null, 1f);
			another.RunForLife();
			int diff = meowProperties.CurrentPower - another.meowProperties.CurrentPower;
			if (diff <= 0)
			{
				another.setAnim("Run1_1", true);
			}
			else if (diff <= 2)
			{
				another.setAnim("Run1_2", true);
			}
			else if (diff <= 3)
			{
				another.setAnim("Run1_6", true);
			}
			else
			{
				another.spineBehaviour.skeletonAnimation.skeleton.SetToSetupPose();
				another.spineBehaviour.skeletonAnimation.state.SetAnimation(0, "Run1_7", true);
				another.ReloadClothes();
			}
		}
		else
		{
			another.DareAnother(this);
		}
	}

	public void FollowAnother(MeowBehaviour another, Action action)
	{
		StartCoroutine(_FollowAnother(another, action));
	}

	public void RunForLife()
	{
		GetStateMachine().ChangeState<MeowRunForLifeState>();
	}

	/// <summary>
	/// Both cats enter talk and face each other, and the partner remembers this cat. A High-status
	/// partner or a dog talk gets a random chat: the integer 0–4 is cast to ChatType, and only
	/// SameSubject and AskAndAnswer pick a chat id. A lower-status partner gets a one-sided random
	/// line with no sound.
	/// </summary>
	public void TalkToAnother(MeowBehaviour another, bool dogtalk)
	{
		stateMachine.ChangeState<MeowTalkState>();
		another.GetStateMachine().ChangeState<MeowTalkState>();
		another.prevTargetMeow = this.gameObject;
		SetFlipToObject(another.transform.position);
		another.SetFlipToObject(transform.position);
		if (another.status == MeowStatus.High || dogtalk)
		{
			ChatType chatType = (ChatType) UnityEngine.Random.Range(0, 5);
			_chatType = chatType;
			int chatId = -1;
			if (chatType == ChatType.SameSubject)
			{
				chatId = UnityEngine.Random.Range(0, TalkBehaviour.NUM_OF_SAME_SUBJECT);
			}
			else if (chatType == ChatType.AskAndAnswer)
			{
				chatId = UnityEngine.Random.Range(0, TalkBehaviour.NUM_OF_ASK);
			}

			ShowTalkEachOtherEffect(another, chatType, chatId);
			// In a game chat the partner shows its line at once, switches to the Ignore1 animation
			// and this cat is marked the winner; other chat types delay the partner's answer by
			// 0.5 s.
			if (chatType == ChatType.Game)
			{
				another.ShowTalkEachOtherEffect(this, chatType, chatId, false, false);
				another._chatType = _chatType;
				isWinMeowGame = true;
				another.setAnim(MeowAnimation.Ignore1.ToString(), true);
			}
			else
			{
				another.ShowTalkEachOtherEffect(this, chatType, chatId, false, true);
			}

			PlayTalkSound();
			another.PlayTalkSound(1f);
		}
		else
		{
			ShowTalkEachOtherEffect(another, ChatType.SameSubject, -1);
		}
	}

	public void Pause()
	{
		stateMachine.ChangeState<MeowPauseState>();
	}

	/// <summary>
	/// Picks one axis at min speed and the other at max at random, with signs pointing toward the
	/// given garden point. A cat at (3, 2) with the garden at the origin, min 1 and max 2, gets
	/// (-1, -2) or (-2, -1).
	/// </summary>
	public Vector2 RandomSpeedMove(Vector3 meow, Vector3 garden, float minspeed, float maxspeed)
	{
		float speedx = 0, speedy = 0;
		if (GameUtils.randomPercent())
		{
			speedx = minspeed;
			speedy = maxspeed;
		}
		else
		{
			speedx = maxspeed;
			speedy = minspeed;
		}

		if (meow.y > garden.y)
		{
			if (meow.x > garden.x)
			{
				return new Vector2(-speedx, -speedy);
			}
			else
			{
				return new Vector2(speedx, -speedy);
			}
		}
		else
		{
			if (meow.x > garden.x)
			{
				return new Vector2(-speedx, speedy);
			}
			else
			{
				return new Vector2(speedx, speedy);
			}
		}
	}

	public bool IsFullStomach()
	{
		return meowProperties.stomach >= meowProperties.MaxStomach;
	}

	/// <summary>
	/// Digests whole portions since startDigest. With 60 s per portion and 150 s elapsed, 2
	/// portions go; a stomach of 5 drops to 3 and the clock restarts at now, dropping the leftover
	/// 30 s. An empty stomach clears startDigest, which stops digestion.
	/// </summary>
	public void UpdateEating()
	{
		if (meowProperties.startDigest.HasValue)
		{
			timeSpan = (DateTime.Now - meowProperties.startDigest).Value;
			foodEated = (int) (timeSpan.TotalSeconds / (double) meowProperties.TimeToDigestOneFood);
			if (foodEated < 1)
			{
				return;
			}

			if (foodEated >= meowProperties.stomach)
			{
				meowProperties.stomach = 0;
				meowProperties.startDigest = null;
			}
			else
			{
				meowProperties.stomach -= foodEated;
				meowProperties.startDigest = DateTime.Now;
			}

			RefreshStatus();
		}
	}

	/// <summary>
	/// An ExpToLevelUp of -1 disables levelling. Each call gains at most one level and carries the
	/// surplus: 130 exp against 100 leaves 30.
	/// </summary>
	public void CheckLevelUp()
	{
		if (meowProperties.ExpToLevelUp == -1)
		{
			return;
		}

		if (meowProperties.exp >= meowProperties.ExpToLevelUp)
		{
			meowProperties.exp -= meowProperties.ExpToLevelUp;
			LevelUp();
			SetSizeForLevel();
		}
	}

	/// <summary>
	/// After levelling past 4, a cat not yet in MewoInDirty becomes dirty (cut). This happens only
	/// if no cat holds value 1 there and the grooming cooldown has passed; the time is stored as
	/// UTC ticks.
	/// </summary>
	public void LevelUp()
	{
		meowProperties.level++;

		if (PlayerData.Current.MewoInDirty.ContainsKey(meowProperties.id) == false)
		{
			if (meowProperties.level > 4 && HaveCatGrooming() == false && IsInGroomingTime())
			{
				DirtyStart(DirtyCat.Type.Cut);
				PlayerData.Current.MewoInDirty.Add(meowProperties.id, 1);
				PlayerPrefs.SetString("LastGroomingTime", DateTime.UtcNow.Ticks.ToString());
			}
		}
	}

	/// <summary>
	/// True when no grooming time is stored or at least HOURS_OF_GROOMING hours have passed since
	/// the stored UTC ticks.
	/// </summary>
	private bool IsInGroomingTime()
	{
		var current = PlayerPrefs.GetString("LastGroomingTime", string.Empty);
		if (string.IsNullOrEmpty(current))
		{
			return true;
		}

		DateTime oldDate = new DateTime(long.Parse(current));
		var timeSpan = DateTime.UtcNow - oldDate;
		if (timeSpan.TotalHours >= GameConsts.HOURS_OF_GROOMING)
		{
			return true;
		}

		return false;
	}


	private bool HaveCatGrooming()
	{
		return PlayerData.Current.MewoInDirty.ContainsValue(1);
	}

	/// <summary>
	/// Grows 5% per level above 1 from startScale; level 5 gives 1.2 times the base.
	/// </summary>
	public void SetSizeForLevel()
	{
		transform.localScale = startScale * (1 + (meowProperties.level - 1) * 0.05f);
		currentScale = transform.localScale;
	}

	/// <summary>
	/// Each call refills the timer, so tapping again extends a visible bar. A new bar is built only
	/// when none is shown; its fill is stomach over MaxStomach, capped at 1, and its colour index
	/// is 2 for High, 1 for Low and 0 otherwise.
	/// </summary>
	public void ShowBarInfo()
	{
		TimeShowBarInfo = DEFAULT_TIME_BAR_INFO_SHOW + DEFAULT_TIME_BAR_INFO_OPACITY;
		if (!IsShowBarInfo)
		{
			IsShowBarInfo = true;
			GameObject barInfo = Instantiate(Resources.Load("prefabs/simulation/barinfo/BarInfo"),
				transform.position + Vector3.down * 1.4f, Quaternion.identity) as GameObject;
			Transform expBar = barInfo.transform.GetChild(0);
			SpriteRenderer expBarRenderer = expBar.GetChild(0).GetComponent<SpriteRenderer>();
			Vector3 tmp = expBar.localScale;
			tmp.x = ((float) meowProperties.stomach) / ((float) meowProperties.MaxStomach);
			tmp.x = Mathf.Min(tmp.x, 1f);
			expBar.localScale = tmp;
			if (status == MeowStatus.High)
			{
				expBarRenderer.color = GameModel.Instance.BarInfoColor[2];
			}
			else if (status == MeowStatus.Low)
			{
				expBarRenderer.color = GameModel.Instance.BarInfoColor[1];
			}
			else
			{
				expBarRenderer.color = GameModel.Instance.BarInfoColor[0];
			}

			myInfo = barInfo.transform.GetChild(1).GetComponent<TextMesh>();
			myInfo.text = meowProperties.name;
			GameObject barlevel = Instantiate(Resources.Load("prefabs/simulation/barinfo/BarLevel"),
				transform.position + Vector3.up + Vector3.right, Quaternion.identity) as GameObject;
			BitmapNumberLevel level = barlevel.transform.GetChild(0).GetComponent<BitmapNumberLevel>();
			level.InitDefault();
			level.setValue(meowProperties.level);
			StartCoroutine(BarInfoProcess(barInfo.GetComponent<SpriteRenderer>(), expBarRenderer, myInfo,
				barlevel.GetComponent<SpriteRenderer>(), level));
		}
	}

	public void UpdateBarInfo()
	{
		// Any exception while updating the name text is swallowed.
		try
		{
			if (IsShowBarInfo && myInfo != null)
			{
				myInfo.text = meowProperties.name;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Keeps the bars at fixed offsets from the cat while the timer runs: opaque above 1 s, alpha
	/// equal to the remaining time below that, and both objects destroyed once it reaches 0.
	/// Clearing IsShowBarInfo elsewhere, as OnMouseDrag does, also ends the loop and destroys them.
	/// </summary>
	IEnumerator BarInfoProcess(SpriteRenderer barinfo, SpriteRenderer expbarrenderer, TextMesh name,
		SpriteRenderer barlevel, BitmapNumberLevel level)
	{
		Vector3 barinfoDelta = transform.position - barinfo.transform.position;
		Vector3 barlevelDelta = transform.position - barlevel.transform.position;
		Color color = Color.white;
		float alpha = 1f;
		while (IsShowBarInfo)
		{
			TimeShowBarInfo -= Time.smoothDeltaTime;
			if (TimeShowBarInfo > 1f)
			{
				alpha = 1f;
			}
			else if (TimeShowBarInfo > 0f)
			{
				alpha = TimeShowBarInfo;
			}
			else
			{
				IsShowBarInfo = false;
			}

			UpdateBarInfoColor(color, alpha, barinfo, expbarrenderer, name, barlevel, level);
			barinfo.transform.position = transform.position - barinfoDelta;
			barlevel.transform.position = transform.position - barlevelDelta;
			yield return null;
		}

		Destroy(barinfo.gameObject);
		Destroy(barlevel.gameObject);
	}

	private void UpdateBarInfoColor(Color color, float alpha, SpriteRenderer barinfo, SpriteRenderer expbarrenderer,
		TextMesh name, SpriteRenderer barlevel, BitmapNumberLevel level)
	{
		// The passed colour is replaced by each renderer's own colour, so only alpha changes and
		// the RGB tints stay.
		color = barinfo.color;
		color.a = alpha;
		barinfo.color = color;
		name.color = color;
		barlevel.color = color;
		level.fade(alpha);
		color = expbarrenderer.color;
		color.a = alpha;
		expbarrenderer.color = color;
	}

	/// <summary>
	/// Every dose refills the timer, but only the first starts the effect, the flame object and the
	/// chili state.
	/// </summary>
	public void EatChili()
	{
		ChiliTimeEffect = GameModel.Instance.effectDuration[EffectConfig.CHILI.ToString()];
		if (!underChiliEffect)
		{
			removeFindAction();
			underChiliEffect = true;
			ShowChiliEffect();
			GetStateMachine().ChangeState<MeowChiliEffect>();
		}
	}

	private void ShowChiliEffect()
	{
		GameObject chiliObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.chilli);
		chiliObject.transform.SetParent(spineBehaviour.transform);
		chiliObject.transform.localPosition = new Vector3(0, -1.24f, 0);
		chiliObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
		chiliObject.transform.localScale = Vector3.one;
		chiliObject.SetActive(true);
		StartCoroutine(ChiliEffectProcess(chiliObject));
	}

	private IEnumerator ChiliEffectProcess(GameObject chiliObject)
	{
		// EatCarrot and EatDogPotion also clear underChiliEffect, which ends this loop early with
		// the same cleanup.
		while (underChiliEffect)
		{
			ChiliTimeEffect -= Time.smoothDeltaTime;
			if (ChiliTimeEffect < 0f)
			{
				underChiliEffect = false;
			}

			yield return null;
		}

		MonoSingleton<EffectPool>.Instance.returnToPool(chiliObject, EffectPool.effectsIndex.chilli);
		stateMachine.ChangeState<MeowStandState>();
		ShowTalkText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_EFFECT_SPEECH["Chilli"]));
	}

	/// <summary>
	/// Cancels the dog effect, then shows an aura for 30 s or until isExotic is cleared, as
	/// EatCarrot and EatDogPotion do. Each call starts its own aura and timer.
	/// </summary>
	public void EatExotic()
	{
		if (underDogEffect)
		{
			underDogEffect = false;
		}

		isExotic = true;
		GameObject findExotic = ShowExotic();
		StartCoroutine(ExoticEffectProcess(findExotic));
	}

	private GameObject ShowExotic()
	{
		GameObject exoticObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.exotic);
		exoticObject.transform.SetParent(spineBehaviour.transform);
		exoticObject.transform.localPosition = new Vector3(0, -1.5f, 0);
		exoticObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
		exoticObject.SetActive(true);

		exoticObject.GetComponent<ExoticAura>().enabled = true;
		exoticObject.GetComponent<CircleCollider2D>().enabled = true;
		return exoticObject;
	}

	private IEnumerator ExoticEffectProcess(GameObject exoticObject)
	{
		float timeStamp = Time.time;
		while ((Time.time - timeStamp < 30f) && isExotic)
		{
			yield return null;
		}

		isExotic = false;

		// The aura releases the cats it affected before it is disabled and pooled.
		ExoticAura aura = exoticObject.GetComponent<ExoticAura>();
		aura.releaseCatsUnderExotic();
		aura.enabled = false;

		exoticObject.GetComponent<CircleCollider2D>().enabled = false;
		MonoSingleton<EffectPool>.Instance.returnToPool(exoticObject, EffectPool.effectsIndex.exotic);
		if (!underDogEffect)
		{
			ShowTalkText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_EFFECT_SPEECH["Exotic"]));
		}
	}

	public void ShowUnderExotic()
	{
		underExoticEffectObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.underExotic);
		underExoticEffectObject.transform.SetParent(spineBehaviour.transform);
		underExoticEffectObject.transform.localPosition = Vector3.zero;
		underExoticEffectObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
		underExoticEffectObject.SetActive(true);
	}

	/// <summary>
	/// Cancels chili and exotic and refills the carrot timer. Only the first dose switches to the
	/// rabbit skin and starts running away plus the aura timer.
	/// </summary>
	public void EatCarrot()
	{
		if (underChiliEffect)
		{
			underChiliEffect = false;
		}

		if (isExotic)
		{
			isExotic = false;
		}

		CarrotEffectTime = GameModel.Instance.effectDuration[EffectConfig.CARROT.ToString()];
		if (underCarrotEffect)
		{
			return;
		}

		underCarrotEffect = true;
		removeFindAction();
		setupMeow(MeowSkin.Rabbit);
		ShowSmokeEffect();
		stateMachine.ChangeState<MeowRunAwayState>(CarrotEffectTime)
			.SetDuration(CarrotEffectTime);
		GameObject rabbit = GetRabbitAura();
		StartCoroutine(CarrotDuration(rabbit));
	}

	private GameObject GetRabbitAura()
	{
		GameObject rabbitObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.Rabbit);
		rabbitObject.transform.SetParent(spineBehaviour.transform);
		rabbitObject.transform.localPosition = new Vector3(0, -1.5f, 0);
		rabbitObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
		rabbitObject.SetActive(true);

		rabbitObject.GetComponent<RabbitAura>().enabled = true;
		rabbitObject.GetComponent<CircleCollider2D>().enabled = true;
		return rabbitObject;
	}

	private IEnumerator CarrotDuration(GameObject rabbit)
	{
		while (underCarrotEffect)
		{
			CarrotEffectTime -= Time.smoothDeltaTime;
			if (CarrotEffectTime < 0f)
			{
				underCarrotEffect = false;
			}

			yield return null;
		}

		// The skin is restored only after chili, being under exotic, spring and big have all
		// ended, so those effects keep their visuals.
		while (underChiliEffect || underExoticEffect || underSpringEffect || underBigEffect)
		{
			yield return null;
		}

		setupMeow(meowProperties.skin);
		ShowSmokeEffect();
		rabbit.GetComponent<RabbitAura>().releaseCatsUnderChaseRabbit();
		stateMachine.ChangeState<MeowStandState>();
	}

	/// <summary>
	/// Cancels chili and exotic and refills the dog timer. Only the first dose switches to the pug
	/// skin and swaps the background music.
	/// </summary>
	public void EatDogPotion()
	{
		if (underChiliEffect)
		{
			underChiliEffect = false;
		}

		if (isExotic)
		{
			isExotic = false;
		}

		DogTimeEffect = GameModel.Instance.effectDuration[EffectConfig.DOG.ToString()];
		if (underDogEffect)
		{
			return;
		}

		underDogEffect = true;
		removeFindAction();
		ShowSmokeEffect();
		setupMeow(MeowSkin.Pug);
		stateMachine.ChangeState<MeowStandState>();
		StartCoroutine(DogPotionDuration());
		Singleton<SoundController>.Instance.pauseBackgroundMusic();
		dogAudioSource = Singleton<SoundController>.Instance.playBackgroundMusic2(44);
	}

	private IEnumerator DogPotionDuration()
	{
		while (underDogEffect)
		{
			DogTimeEffect -= Time.smoothDeltaTime;
			if (DogTimeEffect < 0f)
			{
				underDogEffect = false;
			}

			yield return null;
		}

		while (underChiliEffect || underExoticEffect || underSpringEffect || underBigEffect)
		{
			yield return null;
		}

		ShowSmokeEffect();
		setupMeow(meowProperties.skin);
		if (!isExotic)
		{
			ShowTalkText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_EFFECT_SPEECH["Dog"]));
		}

		// If chili is active again at restore time, the stand switch and music restore are skipped
		// here.
		if (!underChiliEffect)
		{
			stateMachine.ChangeState<MeowStandState>();
			if (dogAudioSource != null)
			{
				dogAudioSource.Stop();
			}

			if (!Singleton<SoundController>.Instance.isPlayOtherBM())
			{
				Singleton<SoundController>.Instance.resumeBackgroundMusic();
			}
		}
	}

	/// <summary>
	/// Scales by 2 on the first dose and by 1.1 on later ones; a level-size cat of scale 1 becomes
	/// 2, then 2.2. Each dose restarts the duration timer, while the shake loop starts only once.
	/// </summary>
	public void EatBigPotion()
	{
		if (!underBigEffect)
		{
			underBigEffect = true;
			StartCoroutine(BigPotionEffect());
		}

		float rate = (transform.localScale == currentScale) ? bigRateFirstTimes : bigRateNextTimes;
		ShowSmokeEffect();
		transform.localScale *= rate;
		effectpriority = 0;
		bigScaleTimes++;
		if (bigPotionCoroutine != null)
		{
			StopCoroutine(bigPotionCoroutine);
		}

		bigPotionCoroutine = StartCoroutine(BigPotionDuration(GameModel.Instance.effectDuration["BIGGER"]));
	}

	private IEnumerator BigPotionDuration(float time)
	{
		yield return new WaitForSeconds(time);
		bigScaleTimes = 0;
		underBigEffect = false;
		ShowSmokeEffect();
		// Resetting to currentScale and then recomputing from startScale leaves the cat at its
		// level size.
		transform.localScale = currentScale;
		SetSizeForLevel();
		ShowTalkText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_EFFECT_SPEECH["Big"]));
	}

	/// <summary>
	/// Shakes the camera about every 0.7 s while the big cat is in any running, following or
	/// chasing state.
	/// </summary>
	private IEnumerator BigPotionEffect()
	{
		while (underBigEffect)
		{
			if (meowState == MeowState.RunForLife
			    || MeowState.RunAway == meowState
			    || meowState == MeowState.RunToTarget
			    || meowState == MeowState.ChiliRun
			    || meowState == MeowState.RunAround
			    || meowState == MeowState.Follow
			    || meowState == MeowState.Chase
			    || meowState == MeowState.ChaseMouse
			    || meowState == MeowState.UnderExotic)
			{
				MonoSingleton<AppManager>.Instance.ShakeCamera(Camera.main);
				yield return new WaitForSeconds(0.7f);
			}

			yield return null;
		}
	}

	public void ShowSmokeEffect()
	{
		GameObject smokeEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.smoke);
		smokeEffect.transform.SetParent(spineBehaviour.transform);
		smokeEffect.transform.position = transform.position + Vector3.up;
		smokeEffect.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// A second spring dose during the effect does nothing; _ShowSpringEffect clears the flag when
	/// it ends.
	/// </summary>
	public void EatSpringPotion()
	{
		if (!underSpringEffect)
		{
			underSpringEffect = true;
			GameObject springEffectObject =
				MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.spring);
			springEffectObject.transform.SetParent(spineBehaviour.transform);
			springEffectObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
			springEffectObject.transform.localScale = Vector3.one;
			springEffectObject.transform.localPosition = Vector3.zero;
			ShowSpringEffect(springEffectObject);
		}
	}

	public void ShowSpringEffect(GameObject springEffectObject)
	{
		if (!isShowingSpringWalk)
		{
			isShowingSpringWalk = true;
			StartCoroutine(_ShowSpringEffect(springEffectObject));
		}
	}

	IEnumerator _ShowSpringEffect(GameObject springEffectObject)
	{
		GameObject flowers = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.flower);
		CatEffectSpringWalk effectSpring = flowers.GetComponent<CatEffectSpringWalk>();
		// Yielding the nested enumerator makes Unity run CatEffectSpringWalk's effect to
		// completion before cleanup.
		yield return effectSpring._ShowEffect(this, springEffectObject);
		MonoSingleton<EffectPool>.Instance.returnToPool(flowers, EffectPool.effectsIndex.flower);
		MonoSingleton<EffectPool>.Instance.returnToPool(springEffectObject, EffectPool.effectsIndex.spring);
		underSpringEffect = false;
		isShowingSpringWalk = false;

		ShowTalkText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_EFFECT_SPEECH["Spring"]));
	}

	public void EatCandy()
	{
		GetStateMachine().ChangeState<MeowUnderCandyEffectState>();
	}

	public void ShowHeartFlyEffect()
	{
		GameObject heartFlyObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.heartFly);
		heartFlyObject.transform.SetParent(spineBehaviour.transform);
		heartFlyObject.transform.localPosition = new Vector3(0, 0, 0);
		heartFlyObject.transform.localRotation = Quaternion.identity;
		heartFlyObject.transform.localScale = Vector3.one;
		heartFlyObject.SetActive(true);
		heartFlyObject.GetComponent<EffectHeartFlyBehaviour>().SetUp(spineBehaviour.getSortingOrder());
	}

	public void ShowHeartBalloonEffect()
	{
		GameObject heartBalloonObject = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.heartBalloon);
		heartBalloonObject.transform.SetParent(spineBehaviour.transform);
		heartBalloonObject.transform.localPosition = new Vector3(0, 0, 0);
		heartBalloonObject.transform.localRotation = Quaternion.identity;
		heartBalloonObject.transform.localScale = Vector3.one;
		heartBalloonObject.SetActive(true);
		heartBalloonObject.GetComponent<EffectHeartBalloonBehaviour>().SetUp(spineBehaviour.getSortingOrder());
	}

	public void ShowEatEffect()
	{
		GameObject eatEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.eat);
		eatEffect.transform.SetParent(spineBehaviour.transform);
		eatEffect.transform.position = transform.position + Vector3.up;
		eatEffect.transform.rotation = Quaternion.identity;
	}

	public void ShowNoticeEffect()
	{
		GameObject noticeEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.notice);
		noticeEffect.transform.SetParent(spineBehaviour.transform);
		noticeEffect.transform.position = transform.position + Vector3.up;
		noticeEffect.transform.rotation = Quaternion.identity;
		// The notice sound plays only for a cat in the garden currently shown.
		if (CanPlaySound)
		{
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_CAT_NOTICE);
		}
	}

	public void ShowIgnoreEffect()
	{
		StartCoroutine(_ShowIgnoreEffect());
	}

	/// <summary>
	/// The ignore bubble stays until the cat leaves the Ignore state, then its animator is told to
	/// disappear.
	/// </summary>
	IEnumerator _ShowIgnoreEffect()
	{
		GameObject ignoreEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.ignore);
		ignoreEffect.transform.SetParent(spineBehaviour.transform);
		ignoreEffect.transform.position = transform.position + Vector3.up;
		ignoreEffect.transform.rotation = Quaternion.identity;
		Animator animatorIgnore = ignoreEffect.GetComponentInChildren<Animator>();
		while (meowState == MeowState.Ignore)
		{
			yield return null;
		}

		animatorIgnore.SetBool("isDisappear", true);
	}

	/// <summary>
	/// Shows the DirtyCat marker for TypeDirty and keeps it until the cat leaves the Dirty state.
	/// </summary>
	public 
	void ShowDirtyEffect()
	{
		StartCoroutine(_ShowDirtyEffect());
	}

	IEnumerator _ShowDirtyEffect()
	{
		dirtyScript = null;
		GameObject dirtyEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.dirtyCat);
		dirtyEffect.transform.localScale = Vector3.one;
		dirtyEffect.transform.position = transform.position + Vector3.up;
		dirtyEffect.transform.rotation = Quaternion.identity;

		// Kept so OnMouseUp can open this marker's option panel.
		dirtyScript = dirtyEffect.GetComponent<DirtyCat>();
		dirtyScript.Init((int) TypeDirty, this);
		while (meowState == MeowState.Dirty)
		{
			yield return null;
		}


		MonoSingleton<EffectPool>.Instance.returnToPool(dirtyEffect, EffectPool.effectsIndex.dirtyCat);
	}

	/// <summary>
	/// Plays the groom service for cut or the bath service for soap. When its Spine animation
	/// completes, the service is pooled and dirty time cleared, so status leaves Dirty, and the cat
	/// dances for 3.4 s. Without a Spine animation the cleanup happens at once and the cat stands.
	/// </summary>
	public void ShowShowerEffect()
	{
		GameObject DirtyGroom = null;
		switch (TypeDirty)
		{
			case DirtyCat.Type.Cut:
				DirtyGroom = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.groomService);
				break;
			case DirtyCat.Type.Soap:
				DirtyGroom = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.BathService);
				break;
		}

		DirtyGroom.transform.position = transform.position;
		DirtyGroom.transform.localScale = spineBehaviour.transform.parent.localScale;
		SpineAnimationBehaviour animDirty = DirtyGroom.GetComponentInChildren<SpineAnimationBehaviour>();
		if (animDirty != null)
		{
			animDirty.Init();
			animDirty.onCompleteAnim = delegate
			{
				switch (TypeDirty)
				{
					case DirtyCat.Type.Cut:
						MonoSingleton<EffectPool>.Instance.returnToPool(DirtyGroom, EffectPool.effectsIndex.groomService);
						break;
					case DirtyCat.Type.Soap:
						MonoSingleton<EffectPool>.Instance.returnToPool(DirtyGroom, EffectPool.effectsIndex.BathService);
						break;
				}

				IsDirtyTime = false;
				IsShowing = false;
				RefreshStatus();
				BathRoomService.Instance.RemoveDrityCat(meowProperties.id);

				stateMachine.ChangeState<MeowDanceState>(3.4f);
			};
		}
		else
		{
			IsDirtyTime = false;
			IsShowing = false;
			RefreshStatus();
			BathRoomService.Instance.RemoveDrityCat(meowProperties.id);
			stateMachine.ChangeState<MeowStandState>();
		}
	}

	public void ShowBegForFoodEffect()
	{
		// The handle allows one begging bubble at a time; the coroutine clears it when begging
		// stops.
		if (begForFoodCoroutine == null)
		{
			begForFoodCoroutine = StartCoroutine(_ShowBegForFoodEffect());
		}
	}

	IEnumerator _ShowBegForFoodEffect()
	{
		GameObject begForFoodEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.beg);
		begForFoodEffect.transform.SetParent(mainRenderer.transform);
		begForFoodEffect.transform.position = transform.position + Vector3.up;
		begForFoodEffect.transform.localRotation = Quaternion.identity;
		Animator animator = begForFoodEffect.GetComponentInChildren<Animator>();
		while (meowState == MeowState.Starving)
		{
			yield return null;
		}

		animator.SetBool("isDisappear", true);
		begForFoodCoroutine = null;
	}

	public void ShowDareEffect()
	{
		GameObject dareEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.dare);
		dareEffect.transform.SetParent(spineBehaviour.transform);
		dareEffect.transform.position = transform.position + Vector3.up;
		dareEffect.transform.rotation = Quaternion.identity;
	}

	public void ShowDustEffect()
	{
		if (!isShowingDust)
		{
			isShowingDust = true;
			StartCoroutine(_ShowDustEffect());
		}
	}

	/// <summary>
	/// Drops a dust puff every 0.3 s while the cat is in a running, chasing or following state. The
	/// spring potion's dust wins; otherwise gardens 1 and 2 use their own variants.
	/// </summary>
	IEnumerator _ShowDustEffect()
	{
		while (meowState == MeowState.Chase || meowState == MeowState.RunAway || meowState == MeowState.RunToTarget || meowState == MeowState.RunForLife || meowState == MeowState.ChiliRun || meowState == MeowState.RunAround || meowState == MeowState.Follow || meowState == MeowState.UnderExotic || meowState == MeowState.ChaseMouse)
		{
			EffectPool.effectsIndex effectIndex = EffectPool.effectsIndex.dust;
			if (underSpringEffect)
			{
				effectIndex = EffectPool.effectsIndex.springDust;
			}
			else
			{
				if (meowProperties.gardenIndex == 1)
				{
					effectIndex = EffectPool.effectsIndex.fallDust;
				}
				else if (meowProperties.gardenIndex == 2)
				{
					effectIndex = EffectPool.effectsIndex.winterDust;
				}
			}

			GameObject dust = MonoSingleton<EffectPool>.Instance.getFromPool(effectIndex);
			dust.transform.position = transform.position - Vector3.up * 0.3f;
			dust.transform.rotation = Quaternion.identity;
			yield return new WaitForSeconds(0.3f);
		}

		isShowingDust = false;
	}

	public void ShowTalkEachOtherEffect(MeowBehaviour targetmeow, ChatType chatType, int chatId = -1, bool isAsk = true,
		bool isDelay = false)
	{
		StartCoroutine(_ShowTalkEachOtherEffect(targetmeow, chatType, chatId, isAsk, isDelay));
	}

	/// <summary>
	/// Picks content by chat type and isAsk. A game bubble lasts 1.5 s; other bubbles last until
	/// the cat leaves Talk or Dance.
	/// </summary>
	IEnumerator _ShowTalkEachOtherEffect(MeowBehaviour targetmeow, ChatType chatType, int chatId,
		bool isAsk, bool isDelay)
	{
		if (isDelay)
		{
			yield return new WaitForSeconds(0.5f);
		}

		GameObject talkEachOtherEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.talkAlone);
		talkEachOtherEffect.transform.SetParent(spineBehaviour.transform);
		talkEachOtherEffect.transform.position = transform.position + Vector3.up * 0.8f;
		talkEachOtherEffect.transform.rotation = Quaternion.identity;
		TalkBehaviour talkBehaviour = talkEachOtherEffect.GetComponent<TalkBehaviour>();
		if (chatType == ChatType.SameSubject)
		{
			if (chatId != -1)
			{
				talkBehaviour.SetChatContentRandom(chatId);
			}
			else
			{
				talkBehaviour.SetChatContentRandom();
			}
		}
		else if (chatType == ChatType.AskAndAnswer)
		{
			if (isAsk)
			{
				talkBehaviour.SetChatContentAsk(chatId);
			}
			else
			{
				talkBehaviour.SetChatContentAnswer(chatId);
			}
		}
		else if (chatType == ChatType.Game)
		{
			talkBehaviour.SetChatContentGame();
		}
		else if (chatType == ChatType.Sport)
		{
			talkBehaviour.SetChatContentSport();
		}
		else if (chatType == ChatType.LuckyNumber)
		{
			if (isAsk)
			{
				talkBehaviour.SetChatContentLuckyQuestion();
			}
			else
			{
				talkBehaviour.SetChatContentLuckyNumber();
			}
		}

		Animator animator = talkEachOtherEffect.GetComponentInChildren<Animator>();
		if (chatType == ChatType.Game) {
			yield return new WaitForSeconds(1.5f);
		}
		else {
			while (meowState == MeowState.Talk || meowState == MeowState.Dance)
			{
				yield return null;
			}
		}

		if (animator != null)
		{
			animator.SetBool("isDisappear", true);
		}
	}

	/// <summary>
	/// Ignored while an explicit-text bubble is running; otherwise any running bubble is replaced.
	/// Empty content shows a line for the skin and does not block later calls.
	/// </summary>
	public void ShowTalkText(string content = "", bool forceLeft = false)
	{
		if (!canSetTalkText)
		{
			return;
		}

		if (showTalkText != null)
		{
			StopCoroutine(showTalkText);
		}

		showTalkText = StartCoroutine(ShowTalkTextEffect(content, forceLeft));
	}

	IEnumerator ShowTalkTextEffect(string content = "", bool forceLeft = false)
	{
		if (content != string.Empty)
		{
			canSetTalkText = false;
		}

		// Waits until the cat is free. For a left-forced bubble it waits 0.5 s more and gives up
		// if the cat is being dragged.
		while (!IsFree)
		{
			yield return null;
		}

		if (forceLeft)
		{
			yield return new WaitForSeconds(0.5f);
			if (isDrag)
			{
				stateMachine.ChangeState<MeowWalkState>();
				canSetTalkText = true;
				yield break;
			}
		}

		GameObject talkText;
		if (forceLeft)
		{
			talkText = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.talkTextLeft);
		}
		else
		{
			talkText = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.talkText);
		}

		Vector3 deltaPos = Vector3.up * 0.8f;
		talkText.transform.rotation = Quaternion.identity;
		TalkTextBehaviour talkTextBehaviour = talkText.GetComponent<TalkTextBehaviour>();
		if (forceLeft)
		{
			deltaPos += Vector3.left;
		}

		if (content == string.Empty)
		{
			talkTextBehaviour.setChatText(meowProperties.skin);
		}
		else
		{
			talkTextBehaviour.setChatText(content);
		}

		float time = 0f;
		bool hideTextbox = false;
		// The bubble follows the cat for 3 s and starts hiding at 2 s; afterwards the cat walks
		// unless it is on a chili run.
		while (time < 3f)
		{
			time += Time.smoothDeltaTime;
			talkText.transform.position = transform.position + deltaPos;
			if (time > 2f && !hideTextbox)
			{
				hideTextbox = true;
				talkTextBehaviour.hideChatText();
				talkText.transform.GetChild(0).GetComponent<Animator>().SetBool("isDissapear", true);
			}

			yield return null;
		}


		if (meowState != MeowState.ChiliRun)
		{
			stateMachine.ChangeState<MeowWalkState>();
		}

		canSetTalkText = true;
	}

	public void ShowSleepEffect()
	{
		if (!isShowingSleep)
		{
			isShowingSleep = true;
			StartCoroutine(_ShowSleepEffect());
		}
	}

	/// <summary>
	/// One sleep effect at a time, pooled when the cat leaves Sleep.
	/// </summary>
	IEnumerator _ShowSleepEffect()
	{
		GameObject sleepEffect = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.sleep);
		sleepEffect.transform.SetParent(spineBehaviour.transform);
		sleepEffect.transform.position = transform.position + Vector3.up * 0.7f;
		sleepEffect.transform.rotation = Quaternion.identity;
		while (meowState == MeowState.Sleep)
		{
			yield return null;
		}

		MonoSingleton<EffectPool>.Instance.returnToPool(sleepEffect, EffectPool.effectsIndex.sleep);
		isShowingSleep = false;
	}

	public void ShowCoinBonusEffect(int num)
	{
		StartCoroutine(_CoinBonusEffectProcess(num));
	}

	/// <summary>
	/// Waits 2 s, flies one coin every 0.2 s and refreshes the total 1 s later; 3 coins take about
	/// 3.6 s.
	/// </summary>
	IEnumerator _CoinBonusEffectProcess(int num)
	{
		yield return new WaitForSeconds(2f);
		for (int i = 0; i < num; i++)
		{
			yield return new WaitForSeconds(0.2f);
			MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowCoinFlyEffect(transform.position, 1, .85f, "effect",
				10);
		}

		yield return new WaitForSeconds(1f);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.updateCoin();
	}

	/// <summary>
	/// Lower cats draw in front. At scale 1, y 2 gives (10 − (2 − 2)) × 100 = 1000, while y 3 gives
	/// 900; a larger scale raises the order.
	/// </summary>
	private void UpdateSortingOrder()
	{
		tempOrder = (int) ((10f - (transform.position.y - transform.localScale.y * 2)) * 100);
		spineBehaviour.changeSortingOrder(tempOrder);
	}

	private void ChangeSortingLayerName(string layername)
	{
		spineBehaviour.changeSortingLayerName(layername);
	}

	public Vector3 RandomPlaceToMove(Vector3 aroundPosition, float rate = 1f)
	{
		// A random unit vector scaled by 5 in x and 10 in y, with z dropped, lands inside an
		// ellipse around the point; a rate of 0.3 keeps it within 1.5 by 3.
		return Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(5, 10, 0)) * rate + aroundPosition;
	}

	public void SetRandomPosition(Vector3 aroundPos)
	{
		transform.position = RandomPlaceToMove(aroundPos, 0.3f);
	}

	public void CreateNew()
	{
		// The instance id becomes the saved cat id.
		meowProperties.id = GetInstanceID();
		meowProperties.name = GameUtils.RandomInArray(GameModel.Instance.sampleCatName);
		ResetAnim();
		SetSizeForLevel();
	}

	public void ResetAnim()
	{
		setupMeow(meowProperties.skin);
	}

	public void setAnim(string animName, bool loop)
	{
		spineBehaviour.setAnim(animName, loop);
	}

	public void DisableWing()
	{
		meowWearingHelper.ResetWings();
	}

	/// <summary>
	/// Free means standing, walking, wandering or laid up; talk bubbles wait for this.
	/// </summary>
	public bool IsFree
	{
		get
		{
			return meowState == MeowState.Stand || meowState == MeowState.Walk
				                                || meowState == MeowState.Wander || meowState == MeowState.LayUp;
		}
	}

	#region Steering

	/// <summary>
	/// Turns off the vehicle and steering behaviours except the tether, which keeps its setting.
	/// </summary>
	public void DisableSteering()
	{
		vehicle.enabled = false;
		steeringForPoin.enabled = false;
		steeringToFollow.enabled = false;
		steeringForPursuit.enabled = false;
		steeringForSphericalObstacle.enabled = false;
		steeringForPathSimplified.enabled = false;
	}

	public void DisableBody()
	{
		body.velocity = Vector2.zero;
		meowRotationBehaviour.useBody = false;
	}

	public void FreeAllConstraints()
	{
		// Freezes rotation and both position axes, pinning the body in place.
		body.constraints = RigidbodyConstraints2D.FreezeRotation |
		                   RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
	}

	public void DisableLockConstraints()
	{
		body.constraints = RigidbodyConstraints2D.None;
	}

	/// <summary>
	/// Enables the vehicle and point steering and turns off the other behaviours so they don't
	/// blend.
	/// </summary>
	public void EnableSteeringForPoint()
	{
		if (vehicle.enabled == false)
		{
			vehicle.enabled = true;
		}

		steeringForPoin.enabled = true;
		steeringToFollow.enabled = false;
		steeringForPursuit.enabled = false;
		steeringForSphericalObstacle.enabled = false;
		steeringForPathSimplified.enabled = false;
	}

	public void EnableSteeringForFollow()
	{
		if (vehicle.enabled == false)
		{
			vehicle.enabled = true;
		}

		steeringForPoin.enabled = false;
		steeringToFollow.enabled = true;
		steeringForPursuit.enabled = false;
		steeringForSphericalObstacle.enabled = false;
		steeringForPathSimplified.enabled = false;
	}

	public void EnableSteeringForPath()
	{
		if (vehicle.enabled == false)
		{
			vehicle.enabled = true;
		}

		steeringForPoin.enabled = false;
		steeringToFollow.enabled = false;
		steeringForPursuit.enabled = false;
		steeringForSphericalObstacle.enabled = false;
		steeringForPathSimplified.enabled = true;
	}

	/// <summary>
	/// Sets speed, radius and target point. The added handler clears every OnArrival subscriber
	/// when it fires, making arrival one-shot.
	/// </summary>
	public void SetSteeringPoint(float speed, float radius, Vector3 targetpoint, Action OnArrival)
	{
		vehicle.MaxSpeed = speed;
		vehicle.ArrivalRadius = radius;
		steeringForPoin.TargetPoint = targetpoint;
		steeringForPoin.OnArrival += _ =>
		{
			steeringForPoin.OnArrival = null;
			if (OnArrival != null)
			{
				OnArrival.Invoke();
			}
		};
	}

	public void SetSteeringFollow(float speed, Transform tg, Action OnArrival = null, float radius = 1f)
	{
		vehicle.MaxSpeed = speed;
		vehicle.ArrivalRadius = radius;
		steeringToFollow.Target = tg;
		// Cleared before subscribing, so only this call's arrival handler is attached.
		steeringToFollow.OnArrival = null;
		steeringToFollow.OnArrival += _ =>
		{
			steeringToFollow.OnArrival = null;
			if (OnArrival != null)
			{
				OnArrival.Invoke();
			}
		};
	}

	public void SetSteeringPath(float speed, float radius, bool movewithspline, List<Vector3> pointlist,
		Action OnArrival)
	{
		vehicle.MaxSpeed = speed;
		vehicle.ArrivalRadius = radius;
		// Builds a smoothed spline path or a straight-segment path through the points.
		steeringForPathSimplified.Path = movewithspline
			? new SplinePathway(pointlist, radius)
			: new Vector3Pathway(pointlist, radius);
		steeringForPathSimplified.OnArrival += _ =>
		{
			steeringForPathSimplified.OnArrival = null;
			if (OnArrival != null)
			{
				OnArrival.Invoke();
			}
		};
	}

	public void SetBodyVelocity(Vector2 speed)
	{
		body.velocity = speed;
		// Stored so a later bounce reflects this velocity.
		oldVelocity = speed;
		meowRotationBehaviour.useBody = true;
	}

	public void SteeringForPointStop()
	{
		steeringForPoin.OnArrival = null;
		steeringForPoin.enabled = false;
	}

	#endregion

	#region Dressing

	/// <summary>
	/// An empty slot string resets that slot. Wings are always reset first, so only the saved wings
	/// are left on.
	/// </summary>
	public void ReloadClothes()
	{
		var clothHead = meowProperties.clothHead;
		var clothFace = meowProperties.clothFace;
		var clothNeck = meowProperties.clothNeck;
		var clothWings = meowProperties.clothWings;
		if (clothHead != string.Empty)
		{
			SetCloth("Head", clothHead);
		}
		else
		{
			meowWearingHelper.ResetCloth("Head");
		}

		if (clothFace != string.Empty)
		{
			SetCloth("Face", clothFace);
		}
		else
		{
			meowWearingHelper.ResetCloth("Face");
		}

		if (clothNeck != string.Empty)
		{
			SetCloth("Neck", clothNeck);
		}
		else
		{
			meowWearingHelper.ResetCloth("Neck");
		}

		meowWearingHelper.ResetWings();
		if (clothWings != string.Empty)
		{
			SetCloth("Wings", clothWings);
		}
	}

	public void SetCloth(string type, string id)
	{
		meowWearingHelper.SetCloth(type, id);
		// Posts the full outfit from IDClothItems after each slot change.
		EventDispatcher.Instance.PostEvent(EventID.OnDressYourCat, IDClothItems());
	}

	public void SaveCatData()
	{
		// Writes only if the cat is already registered in its garden's save list.
		if (PlayerData.Current.gardens[meowProperties.gardenIndex].catList.ContainsKey(meowProperties.id))
		{
			PlayerData.Current.gardens[meowProperties.gardenIndex].catList[meowProperties.id] = meowProperties;
		}
	}

	public void LoadCatData(MeowProperties prop)
	{
		// Properties must be set before clothes, renderer and config reload, since all three read
		// them.
		meowProperties = prop;
		ReloadClothes();
		ResetAnim();
		ResetMeowConfig();
	}

	public void LoadCatDataDelay(MeowProperties prop)
	{
		// Runs on SimulationInstanceBehaviour, so StopAllCoroutines on this cat does not cancel
		// it.
		MonoSingleton<SimulationInstanceBehaviour>.Instance.StartCoroutine(_LoadCatData(prop));
	}

	/// <summary>
	/// Copies each slot from the cloth dictionary only when that slot is still empty, and otherwise
	/// turns null slots into empty strings. The dictionary must hold Face, Head, Neck and Wings
	/// keys. IsFirstTime is set in both branches, so _LoadCatData runs this only once per cat.
	/// </summary>
	public void FirstTimeContent()
	{
		if (meowProperties.cloth != null)
		{
			if (!string.IsNullOrEmpty(meowProperties.cloth["Face"]) && string.IsNullOrEmpty(meowProperties.clothFace))
			{
				meowProperties.clothFace = meowProperties.cloth["Face"];
			}
			else if (string.IsNullOrEmpty(meowProperties.clothFace))
			{
				meowProperties.clothFace = string.Empty;
			}

			if (!string.IsNullOrEmpty(meowProperties.cloth["Head"]) && string.IsNullOrEmpty(meowProperties.clothHead))
			{
				meowProperties.clothHead = meowProperties.cloth["Head"];
			}
			else if (string.IsNullOrEmpty(meowProperties.clothHead))
			{
				meowProperties.clothHead = string.Empty;
			}

			if (!string.IsNullOrEmpty(meowProperties.cloth["Neck"]) && string.IsNullOrEmpty(meowProperties.clothNeck))
			{
				meowProperties.clothNeck = meowProperties.cloth["Neck"];
			}
			else if (string.IsNullOrEmpty(meowProperties.clothNeck))
			{
				meowProperties.clothNeck = string.Empty;
			}

			if (!string.IsNullOrEmpty(meowProperties.cloth["Wings"]) && string.IsNullOrEmpty(meowProperties.clothWings))
			{
				meowProperties.clothWings = meowProperties.cloth["Wings"];
			}
			else if (string.IsNullOrEmpty(meowProperties.clothWings))
			{
				meowProperties.clothWings = string.Empty;
			}

			meowProperties.IsFirstTime = true;
		}
		else
		{
			if (meowProperties.clothFace == null)
			{
				meowProperties.clothFace = string.Empty;
			}

			if (meowProperties.clothHead == null)
			{
				meowProperties.clothHead = string.Empty;
			}

			if (meowProperties.clothNeck == null)
			{
				meowProperties.clothNeck = string.Empty;
			}

			if (meowProperties.clothWings == null)
			{
				meowProperties.clothWings = string.Empty;
			}

			meowProperties.IsFirstTime = true;
		}
	}

	IEnumerator _LoadCatData(MeowProperties prop)
	{
		// Waits until the end of the frame before replacing properties and reloading.
		yield return new WaitForEndOfFrame();
		meowProperties = prop;

		if (!prop.IsFirstTime)
		{
			FirstTimeContent();
		}

		ReloadClothes();
		ResetAnim();
		ResetMeowConfig();
	}

	#endregion

	#region Flip

	public void SetFlipToObject(Vector3 objpos)
	{
		// Faces the point and locks flipping; UnlockFlip releases the lock.
		meowRotationBehaviour.LockFlip = true;
		if (transform.position.x < objpos.x)
		{
			meowRotationBehaviour.flipToRight();
		}
		else
		{
			meowRotationBehaviour.flipToLeft();
		}
	}

	public void UnlockFlip()
	{
		meowRotationBehaviour.LockFlip = false;
	}

	public bool IsFlip()
	{
		return meowRotationBehaviour.IsFlip();
	}

	#endregion

	/// <summary>
	/// A locked cat is always High. A dirty cat is Dirty. Otherwise the stomach ratio is checked
	/// against descending thresholds: with Low 0.5, Sleep 0.3 and BegForFood 0.1, a stomach of 4/10
	/// gives Low and 0.05 gives BegForFood.
	/// </summary>
	public void RefreshStatus()
	{
		if (meowProperties.IsLocked)
		{
			status = MeowStatus.High;
			return;
		}

		float maxStomach = meowProperties.MaxStomach;
		if (IsDirtyTime)
		{
			status = MeowStatus.Dirty;
		}
		else if (meowProperties.stomach / maxStomach >= statusConfig[MeowStatus.Low.ToString()])
		{
			status = MeowStatus.High;
		}
		else if (meowProperties.stomach / maxStomach >= statusConfig[MeowStatus.Sleep.ToString()])
		{
			status = MeowStatus.Low;
		}
		else if (meowProperties.stomach / maxStomach >= statusConfig[MeowStatus.BegForFood.ToString()])
		{
			status = MeowStatus.Sleep;
		}
		else
		{
			status = MeowStatus.BegForFood;
		}
	}

	/// <summary>
	/// Re-rates status every 10 s, then acts only when standing or walking. A dog hunts victims and
	/// runs around while searching; a plain cat ages its anger, counts down its retarget time and
	/// reacts to status.
	/// </summary>
	public void UpdateStatus()
	{
		timeUpdateStatus += Time.deltaTime;
		if (timeUpdateStatus > 10f)
		{
			RefreshStatus();
			timeUpdateStatus = 0;
		}

		if (!IsMeowInNormalState())
		{
			return;
		}

		if (underDogEffect)
		{
			if (target == null && food == null && !isFinding)
			{
				FindVictim();
			}

			if (target == null && isFinding && (meowState != MeowState.RunAround))
			{
				stateMachine.ChangeState<MeowRunAroundState>();
			}

			return;
		}

		if (isAngry)
		{
			AngryCount -= Time.smoothDeltaTime;
			if (AngryCount < 0)
			{
				AngryCount = AngryTime;
				isAngry = false;
			}
		}

		if (!canFindAnother && !isAngry)
		{
			UpdateRetargetTime();
		}

		if (status == MeowStatus.Dirty)
		{
			stateMachine.ChangeState<MeowDirtyState>();
		}
		else if (status == MeowStatus.High)
		{
			if (target == null && food == null && !isFinding && canFindAnother)
			{
				FindAnother();
			}
		}
		else if (status == MeowStatus.Low)
		{
		}
		else if (status == MeowStatus.Sleep)
		{
			stateMachine.ChangeState<MeowSleepState>();
		}
		else
		{
			stateMachine.ChangeState<MeowBegForFoodState>();
		}
	}

	/// <summary>
	/// Adds one loveMaster every 15 s while it is below maxLoveMaster.
	/// </summary>
	private void UpdateRegenLoveMaster()
	{
		if (meowProperties.loveMaster < maxLoveMaster)
		{
			timeUpdateRegenLoveMaster += Time.deltaTime;
			if (timeUpdateRegenLoveMaster >= 15f)
			{
				timeUpdateRegenLoveMaster = 0;
				meowProperties.loveMaster += 1;
			}
		}
	}

	public bool IsQuiet
	{
		get
		{
			return runSpeed <= 1.5f;
		}
	}

	private bool IsMeowInNormalState()
	{
		return meowState == MeowState.Walk || meowState == MeowState.Stand;
	}

	public StateMachine<MeowBehaviour> GetStateMachine()
	{
		return stateMachine;
	}

	private void UpdateRetargetTime()
	{
		timeReTarget -= Time.smoothDeltaTime;
		if (timeReTarget < 0)
		{
			canFindAnother = true;
			timeReTarget = UnityEngine.Random.Range(retargetTimeMin, retargetTimeMax);
		}
	}

	/// <summary>
	/// Classifies by the retarget ceiling: under 3 is Busy, under 5 is Active, otherwise Lazy.
	/// </summary>
	public MeowAbility GetMeowAbility()
	{
		if (retargetTimeMax < 3)
		{
			return MeowAbility.Busy;
		}

		if (retargetTimeMax < 5)
		{
			return MeowAbility.Active;
		}

		return MeowAbility.Lazy;
	}

	/// <summary>
	/// loveMaster up to 3 is Normal, 4–7 is Affectionate, and higher is Enjoy.
	/// </summary>
	public LoveMaster GetLoveMaster()
	{
		if (meowProperties.loveMaster <= 3)
		{
			return LoveMaster.Normal;
		}

		if (meowProperties.loveMaster <= 7)
		{
			return LoveMaster.Affectionate;
		}

		return LoveMaster.Enjoy;
	}

	//sound

	public void PlayFootStepSound()
	{
		// Starts a step loop that plays a step every 0.8 s while the cat is in a state outside the
		// listed idle or slow ones.
		if (CanPlaySound)
		{
			StartCoroutine(_FootStepSoundDuration());
		}
	}

	IEnumerator _FootStepSoundDuration()
	{
		yield return new WaitForSeconds(0.3f);
		while (CanPlaySound && meowState != MeowState.Stand && meowState != MeowState.Walk &&
		       meowState != MeowState.Waiting && meowState != MeowState.Talk && meowState != MeowState.Sit &&
		       meowState != MeowState.MoveToTarget && meowState != MeowState.Starving)
		{
			int rand = UnityEngine.Random.Range(0, 2);
			float timeDelay = 0f;
			if (rand == 0)
			{
				Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_FOOT_STEP_1);
				timeDelay = 0.8f;
			}
			else
			{
				Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_FOOT_STEP_2);
				timeDelay = 0.8f;
			}

			yield return new WaitForSeconds(timeDelay);
		}
	}

	public void PlayDogBarkSound()
	{
		if (CanPlaySound)
		{
			StartCoroutine(_DogBarkSoundDuration());
		}
	}

	IEnumerator _DogBarkSoundDuration()
	{
		// Barks at random 0.1–0.5 s gaps while the dog is chasing.
		while (CanPlaySound && underDogEffect && meowState == MeowState.Chase)
		{
			float timeDelay = UnityEngine.Random.Range(0.1f, 0.5f);
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_DOG_BARK);
			yield return new WaitForSeconds(timeDelay);
		}
	}

	public void PlayTalkSound(float timeWait = 0f)
	{
		if (CanPlaySound)
		{
			StartCoroutine(_TalkSoundDuration(timeWait));
		}
	}

	IEnumerator _TalkSoundDuration(float timeWait)
	{
		int min = 42;
		int max = 44;
		yield return new WaitForSeconds(timeWait);
		while (CanPlaySound && meowState == MeowState.Talk)
		{
			float timeDelay = UnityEngine.Random.Range(2.2f, 2.8f);
			// Random.Range with integers excludes the upper bound, so only the first two sound ids
			// of that span are chosen.
			int rand = UnityEngine.Random.Range(min, max);
			Singleton<SoundController>.Instance.playSound(rand);
			yield return new WaitForSeconds(timeDelay);
		}
	}

	public void PlayChilliRepeatSound()
	{
		if (CanPlaySound)
		{
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_CHILLI_REPEAT);
		}
	}

	/// <summary>
	/// Repeats the chili sound every 0.8 s after the initial wait while chili lasts.
	/// </summary>
	IEnumerator _ChilliRepeatSoundDuration(float timeWait)
	{
		float timeDelay = 0.8f;
		yield return new WaitForSeconds(timeWait);
		while (CanPlaySound && underChiliEffect)
		{
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_CHILLI_REPEAT);
			yield return new WaitForSeconds(timeDelay);
		}
	}

	/// <summary>
	/// Sounds play only for cats in the garden currently shown.
	/// </summary>
	public bool CanPlaySound
	{
		get
		{
			return MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden != null &&
			       meowProperties.gardenIndex ==
			       MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex;
		}
	}

	/// <summary>
	/// Joins the worn slots in Head, Face, Wings, Neck order, as in "Head.h1:Face.f2:Neck.n3";
	/// empty slots are skipped and no slots gives an empty string.
	/// </summary>
	public string IDClothItems()
	{
		StringBuilder idItems = new StringBuilder();
		if (!string.IsNullOrEmpty(meowProperties.clothHead))
		{
			idItems.Append("Head.");
			idItems.Append(meowProperties.clothHead);
		}

		if (!string.IsNullOrEmpty(meowProperties.clothFace))
		{
			idItems.Append(idItems.Length > 0 ? ":Face." : "Face.");
			idItems.Append(meowProperties.clothFace);
		}

		if (!string.IsNullOrEmpty(meowProperties.clothWings))
		{
			idItems.Append(idItems.Length > 0 ? ":Wings." : "Wings.");
			idItems.Append(meowProperties.clothWings);
		}

		if (!string.IsNullOrEmpty(meowProperties.clothNeck))
		{
			idItems.Append(idItems.Length > 0 ? ":Neck." : "Neck.");
			idItems.Append(meowProperties.clothNeck);
		}

		return idItems.ToString();
	}
}
