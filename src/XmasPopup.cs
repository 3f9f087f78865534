/*
 * Shows progress and a countdown for a time-limited Christmas special mission set. Init draws the
 * progress bar and then either schedules an automatic close after timeOut seconds or, when every
 * mission is done, marks the event completed and runs GetGift. GetGift reveals the rewards, closes
 * the board, waits for the unbox reward flow and launches a firework. UpdateTime compares the
 * serialized end Month, Day and Hour against the local clock; once that moment has passed, it
 * marks the event completed and clears the special mission lists. outBoardRoutine holds the
 * pending close, so a newer close replaces it.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class XmasPopup : MonoBehaviour {

    #region Declare
    /// <summary>
    /// End moment in the current year, local time; Hour must be at least 1, because the days-left
    /// date is built with Hour - 1.
    /// </summary>
    [Header("Time End")]
    [SerializeField]
    private int Month;
    [SerializeField]
    private int Day;
    [SerializeField]
    private int Hour;

    [Header("UI")]
    [SerializeField]
    private Transform CanvasPanel;
    [SerializeField]
    private RectTransform boardTransform;
    [SerializeField]
    private Image barProcess;
    [SerializeField]
    private Transform[] rewardContent;

    [SerializeField]
    private Text barTextProcess;
    [SerializeField]
    private Text boardTitle;
    [SerializeField]
    private Text rewardTitle;  
    [SerializeField]
    private Text timeLeftTile;
    private Coroutine outBoardRoutine;
    #endregion

    public void OnEnable()
    {
        boardTransform.localScale =Vector3.zero;
        boardTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }

    public void Close()
    {
        // An earlier OutBoard is stopped before this one starts.
        if (outBoardRoutine != null) StopCoroutine(outBoardRoutine);
        outBoardRoutine = StartCoroutine(OutBoard(0));
    }

    #region Main Popup
    /// <summary>
    /// Returns without showing anything once the event is completed. The bar fills to current /
    /// total (3 of 5 gives 0.6), and the label truncates both numbers to ints.
    /// </summary>
    public void Init(float currentFinishMission, float NumberOfMission, float timeOut = 5f)
    {
        if (PlayerData.Current.IsCompletedXmasMission) return;
        rewardTitle.text = Singleton<GameText>.Instance.TEXT_XMAS_MISSION_REWARDS;
        CanvasPanel.gameObject.SetActive(true);

        boardTitle.text = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_ULTIMATE, NumberOfMission);
        barProcess.DOFillAmount(currentFinishMission / NumberOfMission, 0.5f);
        barTextProcess.text = string.Format("{0}/{1}", ((int)currentFinishMission), ((int)NumberOfMission));

        // Only an exact match counts as finished: 5 of 5 runs the reward path, while 6 of 5 takes
        // the auto-close branch.
        if (currentFinishMission - NumberOfMission == 0)
        {
            CompletedPopUp();
            StartCoroutine(GetGift());
        }
        else
        {
            if (outBoardRoutine != null) StopCoroutine(outBoardRoutine);
            outBoardRoutine = StartCoroutine(OutBoard(timeOut));
        }
    }

    IEnumerator GetGift()
    {
        yield return null;

        if(PlayerData.Current.rewardAcquired == null)
        {
            PlayerData.Current.rewardAcquired = new List<int>();
        }

        PlayerData.Current.rewardAcquired.Add(9);
        PlayerData.Current.rewardAcquired.Add(9);

        for (int i = 0; i < rewardContent.Length; i++)
        {
            rewardContent[i].gameObject.SetActive(true);
            rewardContent[i].transform.localScale = Vector3.zero;
            rewardContent[i].transform.DOScale(Vector3.one * 1.3f, 0.4f);
            yield return new WaitForSeconds(1f);
        }
        // Cancels any pending timed close; the no-delay OutBoard started next is not stored, and
        // it leaves CanvasPanel active.
        if (outBoardRoutine != null) StopCoroutine(outBoardRoutine);
        StartCoroutine(OutBoard());
        yield return new WaitForSeconds(0.5f);
        // Polls every half second until the unbox reward reports done, and stops at once if no
        // UnboxReward exists.
        while (UnboxReward.Instance != null && !UnboxReward.Instance.IsCompleteUnboxReward())
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.5f);

        GameObject particle = Singleton<GlobalObjectPool>.Instance.getFromPool(GlobalObjectPool.objectsIndex.fireworkShooter, false);
        particle.transform.localScale = Vector3.zero;
        particle.transform.position = transform.position;
        particle.gameObject.SetActive(true);
        particle.transform.DOScale(Vector3.one * 0.8f, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowParticleStar(particle.transform.position);
        });
    }

    IEnumerator OutBoard(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        boardTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            CanvasPanel.gameObject.SetActive(false);
        });

        // DoUnboxReward runs right after the shrink tween starts, not after it ends; the panel is
        // hidden only when the tween completes.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.DoUnboxReward(0.2f);
    }

    IEnumerator OutBoard()
    {
        boardTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);

        MonoSingleton<SimulationInstanceBehaviour>.Instance.DoUnboxReward(0.2f);
        yield return null;
    }
    #endregion

    public void UpdateTime()
    {
        if (PlayerData.Current.IsCompletedXmasMission)
        {
            timeLeftTile.text = "Expired!";
            return;
        }

        // MonthLeft is negative once the end month has passed, which expires the event; only the
        // month-equal path reaches the day check.
        float MonthLeft = Mathf.Clamp((Month - DateTime.Now.Month), -13, 13);
        if (MonthLeft > 0)
        {
            // Example: with the end at 25 Dec and Hour 10, and now at 20 Nov 08:00, MonthLeft is 1
            // and the target is 25 Dec 09:01:01, so Days is 35 (whole days only).
            DateTime time = new DateTime(DateTime.Now.Year, Month, Day, Hour - 1, 1, 1);
            TimeSpan timeSpan = (time - DateTime.Now);
            int Days = timeSpan.Days;
            timeLeftTile.text = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_DAYS_LEFT, Days);
            return;
        }
        else if (MonthLeft < 0)
        {
            timeLeftTile.text = "Expired!";

            CompletedPopUp();
            OnExpired();
            return;
        }

        float DayLeft = Day - DateTime.Now.Day;
        if (DayLeft > 0)
        {
            timeLeftTile.text = (DayLeft > 1) ? string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_DAYS_LEFT, DayLeft) : Singleton<GameText>.Instance.TEXT_XMAS_MISSION_DAY_LEFT;
            return;
        }
        else if (DayLeft < 0)
        {
            timeLeftTile.text = "Expired!";

            CompletedPopUp();
            OnExpired();
        }

        // Reached on the end day. With Hour 10, a time of 08:xx gives 2 and the plural text, 09:xx
        // gives 1 and the singular text, and 10:xx falls through to minutes.
        float HoursLeft = Hour - DateTime.Now.Hour;
        if (HoursLeft > 0)
        {
            timeLeftTile.text = (HoursLeft > 1) ? string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_HOURS_LEFT, HoursLeft) : Singleton<GameText>.Instance.TEXT_XMAS_MISSION_HOUR_LEFT;
            return;
        }
        else if (HoursLeft < 0)
        {
            timeLeftTile.text = "Expired!";

            CompletedPopUp();
            OnExpired();
        }

        // Counts down to the end of the Hour-th hour: at 10:59 MinutesLeft is 0, so seconds are
        // shown, and from 10:59:58 on SecondsLeft is under 2 and the event expires.
        float MinutesLeft = 59 - DateTime.Now.Minute;
        timeLeftTile.text = (MinutesLeft > 1) ? string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_MINUTES_LEFT, MinutesLeft) : Singleton<GameText>.Instance.TEXT_XMAS_MISSION_MINUTE_LEFT;
        if (MinutesLeft < 1)
        {
            float SecondsLeft = 59 - DateTime.Now.Second;
            timeLeftTile.text = string.Format(Singleton<GameText>.Instance.TEXT_XMAS_MISSION_SECOND_LEFT, SecondsLeft);
            if (SecondsLeft < 2)
            {
                CompletedPopUp();
                OnExpired();
            }
        }
    }

    /// <summary>
    /// Drops both the in-memory and the PlayerData copies of active and claimable special missions,
    /// flags them as expired, closes the mission HUD and resets special missions in MisionControl.
    /// </summary>
    void OnExpired()
    {
        MissionValue.currentSpecialMissionActive.Clear();
        MissionValue.waitingForSpecialClaim.Clear();
        PlayerData.Current.CurrentSpecialMissionActive.Clear();
        PlayerData.Current.WaitingForSpecialClaimMission.Clear();
        PlayerData.Current.IsSpecialMissionExpired = true;
        MissionHud.Instance.OnTouchBackKey();
        MisionControl.control.OnResetSpecialMission();
    }

    /// <summary>
    /// This saved flag makes Init return early from then on, so both completion and expiry keep the
    /// popup from being shown again.
    /// </summary>
    void CompletedPopUp()
    {
        PlayerData.Current.IsCompletedXmasMission = true;
        PlayerData.Save();
    }
}
