/*
 * Runs the gift-box unboxing popup: it picks a reward, shows a box that appears, waits for a tap,
 * explodes and reveals the reward, optionally offers an ad to double it, then grants it and moves
 * on. One of the Init overloads must run before Start, which branches to the tutorial box, a
 * daily-reward box or the head of a list of box ids. Update then advances a state machine whose
 * transitions come from animation ends, taps and ad callbacks. The rolled reward is written to
 * PlayerPrefs so a reopened box shows the same reward, and these keys are cleared once it is
 * granted or the popup ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UnboxReward : MonoBehaviour
{
	/// <summary>
	/// Normal flow is APPEAR, OPENBOX, EXPLODEBOX, DOUBLEGIFT, then DOUBLEGIFTWAITING only when a
	/// doubling ad is offered, then RECEIVEGIFT.
	/// </summary>
	public enum UnboxState
	{
		APPEAR,
		OPENBOX,
		EXPLODEBOX,
		RECEIVEGIFT,
		DISCONNECT,
		DOUBLEGIFT,
		DOUBLEGIFTWAITING
	}

	/// <summary>
	/// Set by Init and cleared in both OnDestroy and End.
	/// </summary>
	public static UnboxReward Instance;

	public SpineAnimationBehaviour mRewardAnim;
	public Transform boxHolder;
	public Transform mRewardHolder;
	public RectTransform mImageHolder;
	public GameObject mRewardAuraBot;
	public GameObject mRewardAuraTop;

	public Transform mRewardCount;
	public TextMesh mRewardTxt;
	public TextMesh mRewardLeft;
	public TextMesh mRewardTaptoOpen;
	public Transform mRewardNeoLight;

	public CanvasGroup doubleRewardCanvas;
	public Text DoubleRewardText;
	public UnboxState state;

	string mAnimName;
	/// <summary>
	/// Reward type codes used across this class: 0 powerup, 1 coin, 2 diamond, 3 fish, 4 cat, 5
	/// cloth, 6 toy.
	/// </summary>
	int mRewardType;
	int mRewardNum;
	/// <summary>
	/// Box tier: 9 is treated as legendary, 8 as rare, anything else as common.
	/// </summary>
	int mGiftID;
	private bool HaveReceiveRewardCat = false;
	private bool HaveReceiveLegendaryCat = false;
	protected bool isCompletedUnboxReward = true;
	/// <summary>
	/// Set only on a fresh roll in SetUpRewardGift; a nonzero value forces a coin reward and makes
	/// End show the rating dialog for that level.
	/// </summary>
	int RateAtLevel;

	/// <summary>
	/// Holds the identity of the current reward at index 0 (a name string or a ShopItemProperty),
	/// which AddReward reads back; it is cleared before each box.
	/// </summary>
	ArrayList mRewardData = new ArrayList();
	List<int> mRewardList;
	private Dictionary<string, object> DailyRewardData;
	private bool IsDailyRewardGift;

	public void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Setup shared by both public overloads: it activates the popup's parent, hides the auras and
	/// marks the unboxing as not complete until End runs.
	/// </summary>
	void Init()
	{
		Instance = this;
		transform.parent.gameObject.SetActive(true);
		mRewardAuraBot.SetActive(false);
		mRewardAuraTop.SetActive(false);

		isCompletedUnboxReward = false;
		DoubleRewardText.text = Singleton<GameText>.Instance.TEXT_DOUBLE_REWARD;
	}

	public void Init(List<int> rewardlist)
	{
		Init();

		mRewardList = rewardlist;
		IsDailyRewardGift = false;
	}

	public void Init(Dictionary<string, object> data)
	{
		Init();

		DailyRewardData = data;
		IsDailyRewardGift = true;
	}

	// Use this for initialization
	void Start()
	{
		// Start runs once per component, so these scales are multiplied only once.
		mRewardNeoLight.localScale *= GameModel.Instance.GlobalScale;
		boxHolder.localScale *= GameModel.Instance.GlobalScale;

		mRewardLeft.text = Singleton<GameText>.Instance.TEXT_UNBOXREWARD_LEFT;
		mRewardTaptoOpen.text = Singleton<GameText>.Instance.TEXT_UNBOXREWARD_TAP_TO_CONTINUE;

		// The tutorial takes priority over both the daily reward and the box list.
		if (MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
		{
			mRewardCount.gameObject.SetActive(false);
			OpenBoxTutorial();
		}
		else if (IsDailyRewardGift)
		{
			mRewardCount.gameObject.SetActive(false);
			OpenBoxDailyReward(DailyRewardData);
		}
		else
		{
			updateRewardLeft();
			// Only box ids 7 to 9 at the head of the list are opened; an empty list or any other
			// id closes the popup at once. For example, [8, 7] opens the rare box first.
			if (mRewardList != null && mRewardList.Count > 0 &&
			    (mRewardList[0] >= 7 && mRewardList[0] <= 9))
			{
				OpenBoxGift();
			}
			else
			{
				End();
			}
		}
	}

	/// <summary>
	/// Shows how many boxes remain after the current one. With three entries it shows "02"; with a
	/// single entry the counter is hidden.
	/// </summary>
	void updateRewardLeft()
	{
		if (mRewardList.Count > 1)
		{
			updateTextMesh(mRewardTxt, mRewardList.Count - 1);
		}
		else
		{
			mRewardCount.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// DISCONNECT and DOUBLEGIFTWAITING do no per-frame work; the waiting state is left only
		// through IgnoreReciveDouble, DoDoubleReward or the ad failure callback.
		switch (state)
		{
			case UnboxState.APPEAR:
				updateBoxAppear();
				break;
			case UnboxState.DISCONNECT:
				break;
			case UnboxState.EXPLODEBOX:
				updateBoxExplode();
				break;
			case UnboxState.OPENBOX:
				updateOpenBox();
				break;
			case UnboxState.RECEIVEGIFT:
				updateBoxReceiveGift();
				break;
			case UnboxState.DOUBLEGIFT:
				updateBoxDoubleGift();
				break;
			case UnboxState.DOUBLEGIFTWAITING:
				break;
		}
	}

	/// <summary>
	/// Leaves APPEAR once the one-shot "appear" animation finishes, and hides the double-reward
	/// panel first so it never shows during the idle box.
	/// </summary>
	private void updateBoxAppear()
	{
		if (mRewardAnim != null && mRewardAnim.IsEndOfAnimation())
		{
			doubleRewardCanvas.gameObject.SetActive(false);
			doubleRewardCanvas.alpha = 0;
			switchState(UnboxState.OPENBOX);
		}
	}

	/// <summary>
	/// Acts only while the doubling offer is on screen. It slides the panel down and deactivates it
	/// only after the tween completes.
	/// </summary>
	public void IgnoreReciveDouble()
	{
		if (state == UnboxState.DOUBLEGIFTWAITING)
		{
			switchState(UnboxState.RECEIVEGIFT);
			doubleRewardCanvas.transform.DOKill();
			// DOKill above stops any running slide so this tween starts from the panel's current
			// position.
			doubleRewardCanvas.transform.DOLocalMoveY(-1000f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				doubleRewardCanvas.gameObject.SetActive(false);
			});
		}
	}


	private void updateOpenBox()
	{
		// A held mouse button or any touch counts as a tap; the state switch keeps it from firing
		// again on later frames.
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			mRewardTaptoOpen.gameObject.SetActive(false);
			Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_UNBOX_GIFT_REVEAL);
			switchState(UnboxState.EXPLODEBOX);
		}
	}

	/// <summary>
	/// Reveals the auras and reward holders only after the explode animation ends.
	/// </summary>
	private void updateBoxExplode()
	{
		if (mRewardAnim != null && mRewardAnim.IsEndOfAnimation())
		{
			mRewardAuraBot.SetActive(true);
			mRewardAuraTop.SetActive(true);
			mRewardHolder.gameObject.SetActive(true);
			mImageHolder.gameObject.SetActive(true);
			switchState(UnboxState.DOUBLEGIFT);
		}
	}


	private void updateBoxDoubleGift()
	{
		// Only coin, diamond and fish rewards can be doubled, and only when the ad reports ready;
		// all other cases go straight to RECEIVEGIFT.
		if (mRewardType == 1 || mRewardType == 2 || mRewardType == 3)
		{
			if (Singleton<AdsManager>.Instance.GetIsReady(AdsId.moreMission))
			{
				state = UnboxState.DOUBLEGIFTWAITING;
				doubleRewardCanvas.transform.DOKill();
				// Places the panel at y = -1000 before sliding it up to -160 while fading it in.
				doubleRewardCanvas.transform.localPosition = new Vector3(
					doubleRewardCanvas.transform.localPosition.x, -1000f,
					doubleRewardCanvas.transform.localPosition.z);
				doubleRewardCanvas.transform.DOLocalMoveY(-160f, 0.5f).SetEase(Ease.OutBack);
				doubleRewardCanvas.gameObject.SetActive(true);
				doubleRewardCanvas.DOFade(1f, 0.5f);
			}
			else
			{
				state = UnboxState.RECEIVEGIFT;
			}
		}
		else
		{
			state = UnboxState.RECEIVEGIFT;
		}
	}

	/// <summary>
	/// Doubles the amount that AddReward will grant, for example 150 to 300. Coin and fish amounts
	/// were already replaced in AddObject, so the doubled value matches the label.
	/// </summary>
	public void DoDoubleReward()
	{
		mRewardNum *= 2;
		// Any exception while updating the label, such as a reward object without children, is
		// swallowed so the doubling still completes.
		try
		{
			var numTrans = rewardObj.transform.GetChild(0);
			var numTMesh = numTrans.GetComponent<TextMesh>();
			if (numTMesh != null)
			{
				numTMesh.text = mRewardNum.ToString();
			}
		}
		catch
		{
		}

		doubleRewardCanvas.gameObject.SetActive(false);
		Singleton<AnalyticManager>.Instance.SetDoubleRewardEvent(((UnboxRewardGiftType) mRewardType).ToString());
		switchState(UnboxState.RECEIVEGIFT);
	}

	/// <summary>
	/// The first callback doubles the reward; the second dismisses the panel the same way
	/// IgnoreReciveDouble does.
	/// </summary>
	public void DoWatchVideo()
	{
		Singleton<AdsManager>.Instance.ShowRewardedVideoAds(AdsId.moreMission, () =>
		{
			DoDoubleReward();
		}, () =>
		{
			switchState(UnboxState.RECEIVEGIFT);
			doubleRewardCanvas.transform.DOKill();
			doubleRewardCanvas.transform.DOLocalMoveY(-1000f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				doubleRewardCanvas.gameObject.SetActive(false);
			});
		});
	}


	private void updateBoxReceiveGift()
	{
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			// The tutorial grants the fixed cat held in mRewardData, hands control back to the
			// tutorial and returns without calling End.
			if (MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
			{
				mRewardCount.gameObject.SetActive(false);

				transform.parent.gameObject.SetActive(false);
				var mRewardName = (string) mRewardData[0];
				SaveCatData(mRewardName, 1);

				MonoSingleton<SimulationInstanceBehaviour>.Instance.FinishFirstTimeTutorialPart();
				return;
			}

			// Cats, clothes and toys need inventory space. The check uses the current total plus
			// the reward amount, so 2 cats with a total of 19 checks 21.
			if (ISRewardRequireStore(mRewardType))
			{
				if (PanelItemBehaviour.Instance
					.IsMaxInventory(PanelItemBehaviour.Instance.returnTotal() + mRewardNum))
				{
					OnReceiveFail();
				}
				else
				{
					OnReceiveSuccess();
				}
			}
			else
			{
				AddRewardAndCheckRemainGift();
			}
		}
	}

	/// <summary>
	/// Hides the popup without granting or removing the reward, so the state stays RECEIVEGIFT and
	/// the saved roll stays in PlayerPrefs. The dialog is given enable, which reactivates the
	/// popup.
	/// </summary>
	private void OnReceiveFail()
	{
		transform.parent.gameObject.SetActive(false);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(true, true);
		AppManager.ShowDialog<DialogNoSpaceBehaviour>(
			"prefabs/simulation/DialogNoSpace",
			null,
			enable
		).Show(true);
	}

	/// <summary>
	/// Grants the reward first, then records one new inventory item and turns on the new-item
	/// notice.
	/// </summary>
	private void OnReceiveSuccess()
	{
		AddRewardAndCheckRemainGift();

		GameModel.AddNewItemToInventory(1);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.turnOnNotifyNewItem();
	}

	/// <summary>
	/// Drops the box that was just handled so checkRemainGifts looks at the next one.
	/// </summary>
	public void RemoveCurrentReward()
	{
		if (mRewardList != null && mRewardList.Count > 0)
		{
			mRewardList.RemoveAt(0);
			updateRewardLeft();
		}
	}

	/// <summary>
	/// The order matters: the head entry is removed before checkRemainGifts reads the list, and the
	/// PlayerPrefs roll is cleared before the next box rolls. AddReward uses only the in-memory
	/// fields, so clearing the keys first is harmless.
	/// </summary>
	private void AddRewardAndCheckRemainGift()
	{
		RemoveCurrentReward();

		PlayerData.Current.numOfUnboxedGift++;
		// Up to 30 boxes the first achievement reports progress; 15 boxes gives 50. After that the
		// master achievement is unlocked at 100.
		if (PlayerData.Current.numOfUnboxedGift <= 30)
		{
			Singleton<AchievementController>.Instance.UnlockAchievement(Achievement.UNBOXING_Boost,
				100 * (PlayerData.Current.numOfUnboxedGift / 30.0f), result => { });
		}
		else
		{
			Singleton<AchievementController>.Instance.UnlockAchievement(Achievement.UNBOXING_MASTER,
				100, null);
		}

		// Every third unboxed gift sets the PROMO_ADS flag.
		if (PlayerData.Current.numOfUnboxedGift % 3 == 0)
		{
			PlayerPrefs.SetInt("PROMO_ADS", 1);
			PlayerPrefs.Save();
		}

		ResetPlayerPrefsAfterReceiveReward();
		AddReward(mRewardType, mRewardNum, mRewardData);

		checkRemainGifts();
	}

	//Reset player prefs after receiving a reward.
	public void ResetPlayerPrefsAfterReceiveReward()
	{
		// These cleared values mark that no roll is saved, which SetUpRewardGift,
		// addRewardGardenCat, addPowerUp, retrieveClothProperty and addEffect check before rolling
		// again.
		PlayerPrefs.SetInt("UnboxReward_mRewardType", -1);
		PlayerPrefs.SetString("UnboxReward_PowerUpName", string.Empty);
		PlayerPrefs.SetString("UnboxReward_CatName", string.Empty);
		PlayerPrefs.SetInt("UnboxReward_Cloth", -1);
		PlayerPrefs.SetString("UnboxReward_ToyId", string.Empty);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only APPEAR, OPENBOX and EXPLODEBOX change the box animation, and only "idle" loops. The
	/// other states just store the new value.
	/// </summary>
	private void switchState(UnboxState newstate)
	{
		switch (newstate)
		{
			case UnboxState.APPEAR:

				mRewardAnim.setAnim("appear", false);
				mRewardAnim.resetAnimation();
				break;
			case UnboxState.DOUBLEGIFT:
				break;
			case UnboxState.DOUBLEGIFTWAITING:
				break;
			case UnboxState.EXPLODEBOX:

				mRewardAnim.setAnim("explode", false);
				mRewardAnim.resetAnimation();
				break;
			case UnboxState.OPENBOX:
				mRewardAnim.setAnim("idle", true);
				mRewardAnim.resetAnimation();
				break;
			case UnboxState.RECEIVEGIFT:
				break;
			case UnboxState.DISCONNECT:
				break;
		}

		state = newstate;
	}

	/// <summary>
	/// Removes the first child of each reward holder (Destroy runs at the end of the frame), then
	/// opens the next box id 7 to 9 or ends.
	/// </summary>
	public void checkRemainGifts()
	{
		if (mRewardHolder.childCount > 0)
		{
			Destroy(mRewardHolder.GetChild(0).gameObject);
		}

		if (mImageHolder.childCount > 0)
		{
			Destroy(mImageHolder.GetChild(0).gameObject);
		}

		if (mRewardList != null && mRewardList.Count > 0 &&
		    (mRewardList[0] >= 7 && mRewardList[0] <= 9))
		{
			OpenBoxGift();
		}
		else
		{
			End();
		}
	}

	/// <summary>
	/// Closes the popup, restores the simulation UI and clears the acquired rewards before saving.
	/// It may then ask for a rating unless the player has already rated.
	/// </summary>
	private void End()
	{
		MonoSingleton<SimulationInstanceBehaviour>.Instance.IsShowingUnbox = false;
		Instance = null;
		Destroy(transform.parent.gameObject);
		ResetPlayerPrefsAfterReceiveReward();
		// The simulation UI is shown again only outside the first-time tutorial.
		if (!MonoSingleton<SimulationInstanceBehaviour>.Instance.IsInFirstTimesTutorial)
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
		}

		MonoSingleton<SimulationInstanceBehaviour>.Instance.Init();
		MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

		if (PlayerData.Current.rewardAcquired != null)
		{
			PlayerData.Current.rewardAcquired.Clear();
		}

		PlayerData.Current.rewardAcquired = null;
		PlayerData.Save();

		isCompletedUnboxReward = true;
		if (DialogRating.HaveUserFinishRatingGame()) return;

		// A level-based rating request takes precedence. Otherwise the legendary-cat rating is
		// shown once, guarded by its own PlayerPrefs record.
		if (RateAtLevel > 0)
		{
			DialogRating.ShowRateDialogAtLevel(RateAtLevel);
		}
		else if (HaveReceiveRewardCat)
		{
			if (HaveReceiveLegendaryCat && PlayerPrefs.GetInt("record_rate_next_legendary_cat") != 1)
			{
				MonoSingleton<AppManager>.Instance.SafeRunAction(() =>
				{
					MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false, true);
					AppManager.ShowRating("record_rate_next_legendary_cat");
				}, 0f);
			}
		}
	}

	public bool IsCompleteUnboxReward()
	{
		return isCompletedUnboxReward;
	}

	/// <summary>
	/// Hides the reveal objects, loads the box prefab and starts the "appear" animation. With no
	/// box name, giftid 7, 8 and 9 pick entries 0, 1 and 2 of rewardanimlist.
	/// </summary>
	private void SetUpAnim(int giftid, string boxName = "")
	{
		mRewardAuraBot.SetActive(false);
		mRewardAuraTop.SetActive(false);
		mRewardHolder.gameObject.SetActive(false);
		mImageHolder.gameObject.SetActive(false);

		if (boxName == string.Empty)
		{
			mAnimName = GameModel.Instance.rewardanimlist[giftid - 7];
		}
		else
		{
			mAnimName = boxName;
		}

		// Destroy is deferred, so removing children by index inside this loop does not shift them.
		for (var i = 0; i < boxHolder.childCount; i++)
		{
			Destroy(boxHolder.GetChild(i).gameObject);
		}

		var box = Instantiate(Resources.Load("prefabs/simulation/openbox/" + mAnimName)) as GameObject;
		box.transform.SetParent(boxHolder);
		box.transform.localPosition = Vector3.zero;
		box.transform.localScale = Vector3.one;

		mRewardAnim = box.GetComponent<SpineAnimationBehaviour>();
		mRewardAnim.Init();
		// The box animation's "Play" event plays the landing sound.
		mRewardAnim.setEventAction("Play", () => { Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_UNBOX_GIFT_LAND); });
		switchState(UnboxState.APPEAR);
	}

	private void SetUnboxEvent(int giftid, string itemName)
	{
		var giftType = string.Empty;
		switch (giftid)
		{
			case 9:
				giftType = "LEGENDARY";
				break;
			case 8:
				giftType = "RARE";
				break;
			default:
				giftType = "COMMON";
				break;
		}

		Singleton<AnalyticManager>.Instance.SetUnboxEvent(giftType, itemName);
	}

	/// <summary>
	/// The reward is built before the animation. mRewardData is cleared first so index 0 holds the
	/// new item.
	/// </summary>
	private void OpenBox(int giftid)
	{
		mRewardTaptoOpen.gameObject.SetActive(true);
		mRewardData.Clear();
		mGiftID = giftid;
		SetUpRewardGift(mRewardHolder, mGiftID);
		SetUpAnim(giftid);
	}

	private void OpenBoxDailyReward(Dictionary<string, object> data)
	{
		mRewardTaptoOpen.gameObject.SetActive(true);
		mRewardData.Clear();
		// Concatenating with an empty string lets the "giftid" value parse whether it was stored
		// as a number or as text.
		mGiftID = int.Parse(data["giftid"] + string.Empty);
		SetUpDailyRewardGift(mRewardHolder, data);
		SetUpAnim(mGiftID);
	}


	private void OpenBoxGift()
	{
		OpenBox(mRewardList[0]);
	}

	/// <summary>
	/// Always reveals the Bombay cat and does not call AddObject, so mRewardType keeps its earlier
	/// value; giftid 0 is ignored because a box name is passed.
	/// </summary>
	private void OpenBoxTutorial()
	{
		mRewardTaptoOpen.gameObject.SetActive(true);
		mRewardData.Clear();
		var name = MeowSkin.Bombay.ToString();
		mRewardData.Add(name);

		var obj = Instantiate(Resources.Load("prefabs/ai/meowrenderer/" + name)) as GameObject;
		obj.transform.SetParent(mRewardHolder);
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		var meow = obj.GetComponent<SpineAnimationBehaviour>();
		meow.Init();
		meow.changeSortingLayer("overlay", 5);

		SetUpAnim(0, GameModel.Instance.rewardanimlist[0]);
	}

	private void SetUpDailyRewardGift(Transform holder, Dictionary<string, object> data)
	{
		// Maps the reward string to a type code. Quantities come from the "quatity" key, and no
		// table or random roll is involved.
		var type = (string) data["reward"];
		if (type == "cloth")
		{
			mRewardType = 5;
		}
		else if (type == "cat")
		{
			mRewardType = 4;
		}
		else if (type == "effect")
		{
			mRewardType = 6;
		}
		else if (type == "coin")
		{
			mRewardType = 1;
		}
		else if (type == "diamond")
		{
			mRewardType = 2;
		}
		else if (type == "fish")
		{
			mRewardType = 3;
		}

		mRewardNum = int.Parse(string.Empty + data["quatity"]);
		AddObject(ref holder, mGiftID, mRewardType, ref mRewardNum);
	}

	/// <summary>
	/// A type saved in PlayerPrefs is reused so a reopened box does not reroll. Otherwise a fresh
	/// type is rolled and saved at once.
	/// </summary>
	private void SetUpRewardGift(Transform holder, int giftid)
	{
		var percent = GameModel.Instance.giftRewardPercents[giftid];
		var numbers = GameModel.Instance.giftRewardNumbers[giftid];

		if (PlayerPrefs.GetInt("UnboxReward_mRewardType", -1) != -1)
		{
			mRewardType = PlayerPrefs.GetInt("UnboxReward_mRewardType");
		}
		else
		{
			RateAtLevel = DialogRating.CheckRattingAtLevel();
			var hasFinishLevel2 = PlayerPrefs.GetInt("Level2UserUnbox", 0);
			if (hasFinishLevel2 == 1)
			{
				// Once the level-2 flag is set, a player below level 3 gets cloth when a roll in 0
				// to 0.99 exceeds 0.45, roughly 55 percent of the time.
				if (PlayerData.Current.Level < 3 && UnityEngine.Random.Range(0f, 0.99f) > 0.45f)
				{
					mRewardType = 5;
				}
				else if (RateAtLevel == 0)
				{
					mRewardType = GameUtils.randomRangePercent(percent);
				}
				else
				{
					mRewardType = 1;
				}
			}
			else 
			{
				if (RateAtLevel == 0)
				{
					mRewardType = GameUtils.randomRangePercent(percent);
				}
				else
				{
					mRewardType = 1;
				}
			}

			PlayerPrefs.SetInt("UnboxReward_mRewardType", mRewardType);
		}

		// The base amount is looked up by type code; AddObject then replaces it for coins and fish
		// with level-based values.
		mRewardNum = numbers[mRewardType];
		AddObject(ref holder, giftid, mRewardType, ref mRewardNum);
	}

	/// <summary>
	/// The last reward visual built by AddObject; DoDoubleReward rewrites its label.
	/// </summary>
	GameObject rewardObj;

	/// <summary>
	/// Builds the reward visual for the type, updates the amount label and parents the visual. Cats
	/// and clothes hide the amount label, and powerups write it to a UI Text one level deeper than
	/// the other types.
	/// </summary>
	private void AddObject(ref Transform holder, int giftid, int rewardtype, ref int rewardnum)
	{
		rewardObj = null;
		var showAmountLabel = true;
		var numObjBySelf = false;
		var haveReward = false;
		if (rewardtype == 0) // powerup
		{
			addPowerUp(ref rewardObj, rewardnum);
			numObjBySelf = true;
		}
		else if (rewardtype == 1) // coin
		{
			var coinname = GetCoinName(giftid);
			// rewardnum is passed by ref, so this replaces the caller's mRewardNum too.
			rewardnum = GetCoinReward(giftid);
			rewardObj = Instantiate(Resources.Load("prefabs/puzzle/reward/coin/" + coinname)) as GameObject;
		}
		else if (rewardtype == 2) // diamond
		{
			var diamondName = GetDiamondName(giftid);
			rewardObj = Instantiate(Resources.Load("prefabs/puzzle/reward/diamond/" + diamondName)) as GameObject;
		}
		else if (rewardtype == 3) // fish
		{
			var fishname = GetFishName(giftid);
			rewardnum = GetFishReward(giftid);
			rewardObj = Instantiate(Resources.Load("prefabs/puzzle/reward/fish/" + fishname)) as GameObject;
		}
		else if (rewardtype == 4) //cat
		{
			addRewardGardenCat(ref rewardObj, giftid, rewardnum);
			showAmountLabel = false;
			HaveReceiveRewardCat = true;
		}
		else if (rewardtype == 5) //cloth
		{
			addCloth(ref rewardObj, giftid, rewardnum);
			showAmountLabel = false;
			haveReward = true;
		}
		else if (rewardtype == 6) // toy
		{
			addEffect(ref rewardObj, rewardnum);
		}

		if (rewardObj != null)
		{
			if (rewardObj.transform.childCount > 0)
			{
				if (showAmountLabel)
				{
					var numTrans = rewardObj.transform.GetChild(0);
					if (numObjBySelf)
					{
						if (numTrans.childCount > 0)
						{
							var numText = numTrans.GetChild(0).GetComponent<Text>();
							if (numText != null)
							{
								numText.text = rewardnum.ToString();
							}
						}
					}
					else
					{
						var numTMesh = numTrans.GetComponent<TextMesh>();
						if (numTMesh != null)
						{
							numTMesh.text = rewardnum.ToString();
						}
					}
				}
			}

			// Clothes are sprite items, so they go under the UI image holder with unit scale
			// instead of the world-space holder.
			if (haveReward)
			{
				rewardObj.transform.SetParent(mImageHolder);
				rewardObj.transform.localPosition = Vector3.zero;
				rewardObj.transform.localScale = Vector2.one;
			}
			else
			{
				rewardObj.transform.SetParent(holder);
				rewardObj.transform.localPosition = Vector3.zero;
			}
		}

		// Saves any cat, powerup, cloth or toy choice written to PlayerPrefs above, so it survives
		// a restart.
		PlayerPrefs.Save();
	}

	private void AddReward(int rewardtype, int rewardnum, ArrayList data)
	{
		// Every unbox posts a generic event, plus a tier event for boxes 7 to 9.
		EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.Time);
		switch (mGiftID)
		{
			case 9:
				EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.LegenDary);
				break;
			case 8:
				EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.RareBox);
				break;
			case 7:
				EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.CommonBox);
				break;
		}

		if (rewardtype == 0) // powerup
		{
			var posid = (string) data[0];
			// Powerup names are matched to slots 0 and 1; any other name goes to the destroy
			// counter.
			if (posid == GameModel.Instance.powerupName[0])
			{
				PlayerData.Current.powerupbreak += rewardnum;
			}
			else if (posid == GameModel.Instance.powerupName[1])
			{
				PlayerData.Current.powerupclear += rewardnum;
			}
			else
			{
				PlayerData.Current.powerupdestroy += rewardnum;
			}

			SetUnboxEvent(mGiftID, "200");
		}
		else if (rewardtype == 1) // coin
		{
			PlayerData.Current.coin += rewardnum;
			EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins, rewardnum);
			SetUnboxEvent(mGiftID, "199");
		}
		else if (rewardtype == 2) // diamond
		{
			PlayerData.Current.diamond += rewardnum;
			SetUnboxEvent(mGiftID, "199");
		}
		else if (rewardtype == 3) // fish
		{
			PlayerData.Current.fish += rewardnum;
			MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl
				.UpdateFoodNumber(PlayerData.Current.fish);
			SetUnboxEvent(mGiftID, "197");
		}
		else if (rewardtype == 4) //cat
		{
			var catname = (string) data[0];
			SaveCatData(catname, rewardnum);
			SetUnboxEvent(mGiftID, "201");
		}
		else if (rewardtype == 5) //cloth
		{
			var item = (ShopItemProperty) data[0];
			SaveClothData(item, rewardnum);

			var itemid = "Shop" + item.Type + "." + item.Id;
			var index = GameModel.Instance.analyticClothesID.IndexOf(itemid) + 1;
			SetUnboxEvent(mGiftID, itemid);

			switch (item.Type)
			{
				case ShopItemType.Wings:
					EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.Wing);
					break;
				case ShopItemType.Head:
					EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.Hat);
					break;
				case ShopItemType.Neck:
					EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.Neck);
					break;
				case ShopItemType.Face:
					EventDispatcher.Instance.PostEvent(EventID.OnUnbox, MissionValue.UnboxType.Face);
					break;
			}
		}
		else if (rewardtype == 6) // toy
		{
			var item = (string) data[0];
			SaveToyData(item, rewardnum);
			var itemid = "ShopFeatured." + item;
			var index = GameModel.Instance.analyticClothesID.IndexOf(itemid) + 1;
			// Analytics are sent only for toy ids found in analyticClothesID.
			if (index >= 1)
			{
				SetUnboxEvent(mGiftID, itemid);
			}
		}

		PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
		PlayerData.Save();
	}

	/// <summary>
	/// Reuses a saved cat name or rolls one and saves it, then records the name for AddReward and
	/// builds the cat renderer.
	/// </summary>
	private void addRewardGardenCat(ref GameObject rewardObj, int giftid, int numofreward)
	{
		string name;
		if (PlayerPrefs.GetString("UnboxReward_CatName", string.Empty) != string.Empty)
		{
			name = PlayerPrefs.GetString("UnboxReward_CatName");
		}
		else
		{
			name = retrieveCatID(giftid);
			PlayerPrefs.SetString("UnboxReward_CatName", name);
		}

		mRewardData.Add(name);

		rewardObj = Instantiate(Resources.Load("prefabs/ai/meowrenderer/" + name)) as GameObject;
		var meow = rewardObj.GetComponent<SpineAnimationBehaviour>();
		meow.Init();
		meow.changeSortingLayer("overlay", 5);
		rewardObj.transform.localScale = Vector3.one;
		rewardObj.transform.localPosition = Vector3.zero;
	}

	private string retrieveCatID(int giftid)
	{
		string name;
		// Only a fresh roll from a legendary box sets HaveReceiveLegendaryCat; a name reused from
		// PlayerPrefs skips this method.
		if (!IsDailyRewardGift)
		{
			if (giftid == 9)
			{
				HaveReceiveLegendaryCat = true;
			}

			var array = getCatArray(giftid);
			name = array[UnityEngine.Random.Range(0, array.Length)];
		}
		else
		{
			name = (string) DailyRewardData["name"];
		}

		return name;
	}

	/// <summary>
	/// Picks the rate row for the tier: 9 uses row 2, 8 uses row 1, anything else row 0.
	/// </summary>
	private string[] getCatArray(int giftid)
	{
		if (giftid == 9)
		{
			return randomCatArray(GameModel.Instance.catGiftRate[2]);
		}
		else if (giftid == 8)
		{
			return randomCatArray(GameModel.Instance.catGiftRate[1]);
		}
		else
		{
			return randomCatArray(GameModel.Instance.catGiftRate[0]);
		}
	}

	/// <summary>
	/// The rates are percentages compared against a roll in 0 to 9999. With [70, 25, 5], rolls
	/// below 7000 give normal cats, below 9500 rare cats, and the rest legendary; rate[2] itself is
	/// not read.
	/// </summary>
	private string[] randomCatArray(List<int> rate)
	{
		var percent = UnityEngine.Random.Range(0, 10000);
		if (percent < rate[0] * 100)
		{
			return GameModel.Instance.normalCats;
		}
		else if (percent < (rate[0] + rate[1]) * 100)
		{
			return GameModel.Instance.rareCats;
		}
		else
		{
			return GameModel.Instance.legendaryCats;
		}
	}

	/// <summary>
	/// Reuses or rolls the powerup name, records it, and builds a label such as "3 " plus the
	/// localized name plus "s", with no "s" for an amount of 1 or less.
	/// </summary>
	private void addPowerUp(ref GameObject rewardObj, int numofreward)
	{
		string posId;
		if (PlayerPrefs.GetString("UnboxReward_PowerUpName", string.Empty) != string.Empty)
		{
			posId = PlayerPrefs.GetString("UnboxReward_PowerUpName");
		}
		else
		{
			posId = retrievePowerUpID();
			PlayerPrefs.SetString("UnboxReward_PowerUpName", posId);
		}

		mRewardData.Add(posId);
		rewardObj = Instantiate(Resources.Load("prefabs/puzzle/reward/powerup/" + posId)) as GameObject;
		var nameTxt = rewardObj.transform.GetChild(0).GetChild(0).GetComponent<Text>();
		var textToShow = numofreward + " ";
		var sWord = numofreward <= 1 ? string.Empty : "s";
		if (posId == GameModel.Instance.powerupName[0])
		{
			textToShow += Singleton<GameText>.Instance.TEXT_UNBOXREWARD_POWERUP_BREAK_NAME;
		}
		else if (posId == GameModel.Instance.powerupName[1])
		{
			textToShow += Singleton<GameText>.Instance.TEXT_UNBOXREWARD_POWERUP_CLEAR_NAME;
		}
		else
		{
			textToShow += Singleton<GameText>.Instance.TEXT_UNBOXREWARD_POWERUP_DESTROY_NAME;
		}

		nameTxt.text = textToShow + sWord;
	}

	private string retrievePowerUpID()
	{
		string posId;
		if (IsDailyRewardGift)
		{
			posId = (string) DailyRewardData["name"];
		}
		else
		{
			var index = UnityEngine.Random.Range(0, GameModel.Instance.powerupName.Length);
			posId = GameModel.Instance.powerupName[index];
		}

		return posId;
	}

	/// <summary>
	/// When LoadItem returns null nothing is shown, but the item is still in mRewardData and is
	/// granted later.
	/// </summary>
	private void addCloth(ref GameObject rewardObj, int giftid, int numofreward)
	{
		var item = retrieveClothProperty(giftid);
		mRewardData.Add(item);
		var itemType = item.Type.ToString();
		var itemName = itemType + "/" + item.Id.Trim();
		var obj = Singleton<LoadSprite>.Instance.LoadItem(item.Id, itemType);

		if (obj != null)
		{
			rewardObj = obj;
		}
		else
		{
			rewardObj = null;
			return;
		}
	}

	/// <summary>
	/// Daily rewards look the item up by branch and name. Box rewards store only the index into the
	/// tier's array, so the reused index must still fit that array.
	/// </summary>
	private ShopItemProperty retrieveClothProperty(int giftid)
	{
		ShopItemProperty item;
		if (IsDailyRewardGift)
		{
			var branch = (string) DailyRewardData["branch"];
			var clothID = (string) DailyRewardData["name"];
			item = GameModel.Instance.getShopItemWithId(clothID, branch);
		}
		else
		{
			var clothArray = getListClothProperty(giftid);
			if (PlayerPrefs.GetInt("UnboxReward_Cloth", -1) != -1)
			{
				item = clothArray[PlayerPrefs.GetInt("UnboxReward_Cloth")];
			}
			else
			{
				var index = UnityEngine.Random.Range(0, clothArray.Length);
				item = clothArray[index];
				PlayerPrefs.SetInt("UnboxReward_Cloth", index);
			}
		}

		return item;
	}

	private ShopItemProperty[] getListClothProperty(int giftid)
	{
		if (giftid == 9)
		{
			return GameModel.Instance.LengenDaryCloth();
		}
		else if (giftid == 8)
		{
			return GameModel.Instance.RareCloths();
		}
		else
		{
			return GameModel.Instance.NormalCloths();
		}
	}

	private void addEffect(ref GameObject rewardObj, int numofreward)
	{
		string toyID;
		if (PlayerPrefs.GetString("UnboxReward_ToyId", string.Empty) != string.Empty)
		{
			toyID = PlayerPrefs.GetString("UnboxReward_ToyId");
		}
		else
		{
			toyID = retrieveToyID();
			PlayerPrefs.SetString("UnboxReward_ToyId", toyID);
		}

		mRewardData.Add(toyID);
		rewardObj = Instantiate(Resources.Load("prefabs/puzzle/reward/effect/" + toyID)) as GameObject;
	}

	private string GetCoinName(int giftid)
	{
		if (giftid == 9)
		{
			return "coin_legendary";
		}
		else if (giftid == 8)
		{
			return "coin_rare";
		}
		else
		{
			return "coin_common";
		}
	}

	private string GetDiamondName(int giftid)
	{
		if (giftid == 9)
		{
			return "diamond_legendary";
		}
		else if (giftid == 8)
		{
			return "diamond_rare";
		}
		else
		{
			return "diamond_common";
		}
	}

	private string GetFishName(int giftid)
	{
		if (giftid == 9)
		{
			return "fish_legendary";
		}
		else if (giftid == 8)
		{
			return "fish_rare";
		}
		else
		{
			return "fish_common";
		}
	}

	/// <summary>
	/// Picks the row for PlayerData.Current.Level minus 1, so level 1 reads row 0. Column 3 is used
	/// for legendary, 2 for rare and 1 otherwise.
	/// </summary>
	private int GetCoinReward(int giftid)
	{
		var coins = GameModel.Instance.coinRewardConfig[PlayerData.Current.Level - 1];
		if (giftid == 9)
		{
			return coins[3];
		}
		else if (giftid == 8)
		{
			return coins[2];
		}
		else
		{
			return coins[1];
		}
	}

	private int GetFishReward(int giftid)
	{
		var fishes = GameModel.Instance.fishRewardConfig[PlayerData.Current.Level - 1];
		if (giftid == 9)
		{
			return fishes[3];
		}
		else if (giftid == 8)
		{
			return fishes[2];
		}
		else
		{
			return fishes[1];
		}
	}

	/// <summary>
	/// Copies the toy list before removing the six excluded ids, so GameModel.Toys is left
	/// unchanged.
	/// </summary>
	private string retrieveToyID()
	{
		if (IsDailyRewardGift)
		{
			return (string) DailyRewardData["name"];
		}

		var toys = new List<string>(GameModel.Instance.Toys);
		toys.Remove("Choux");
		toys.Remove("BerryPudding");
		toys.Remove("HonneySandwich");
		toys.Remove("ChocolatePudding");
		toys.Remove("CakeRoll");
		toys.Remove("FruitPudding");
		return toys[UnityEngine.Random.Range(0, toys.Count)];
	}

	/// <summary>
	/// Pads single digits with a leading zero: 5 becomes "05", 12 stays "12".
	/// </summary>
	private void updateTextMesh(TextMesh text, int val)
	{
		var addString = val <= 9 ? "0" : string.Empty;
		text.text = addString + val;
	}

	/// <summary>
	/// Static so the tutorial path can use it as well. It adds one cat and one collection event per
	/// unit, then refreshes the panel and the catbook once.
	/// </summary>
	public static void SaveCatData(string catid, int rewardnum)
	{
		for (var i = 0; i < rewardnum; i++)
		{
			MeowProperties meow = new MeowProperties(catid);
			PanelItemBehaviour.Instance.returnCatToPanel(meow, true);
			Singleton<AchievementController>.Instance.SetCollectMeowEvent();
		}

		PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
		MonoSingleton<SimulationInstanceBehaviour>.Instance.ReloadCatbook();
	}

	private void SaveClothData(ShopItemProperty item, int rewardnum)
	{
		// Pot items get a random flower suffix, chosen once so every copy in this grant shares it.
		var itemid = item.Id;
		if (item.Id.Contains("Pots"))
		{
			itemid += "#" + GameUtils.RandomInArray(GameModel.Instance.flowerNames);
		}

		for (var i = 0; i < rewardnum; i++)
		{
			PanelItemBehaviour.Instance.returnClothToPanel(item.Type + string.Empty, itemid, true);
		}

		GameModel.addListClothNotice(item.Type + string.Empty, itemid);
		PanelItemBehaviour.Instance.updateNotice();
	}

	private void SaveToyData(string toyid, int rewardnum)
	{
		PanelItemBehaviour.Instance.returnEffectToPanel(toyid, rewardnum);
		GameModel.addListEffectNotice(toyid);
		PanelItemBehaviour.Instance.updateNotice();
	}

	/// <summary>
	/// Passed as the no-space dialog's callback to reactivate the popup.
	/// </summary>
	public void enable()
	{
		transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Cat (4), cloth (5) and toy (6) rewards take inventory slots.
	/// </summary>
	private bool ISRewardRequireStore(int type)
	{
		return (type == 4 || type == 5 || type == 6);
	}

	/// <summary>
	/// Registers the landing sound on the "Play" event of the current box animation again; it needs
	/// mRewardAnim to be set.
	/// </summary>
	public void ShowRewardAds()
	{
		mRewardAnim.setEventAction("Play", () => { Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_UNBOX_GIFT_LAND); });
	}
}
