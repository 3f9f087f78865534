/*
 * Tracks how many rewarded video ads the player has watched in a daily window and shows them
 * through Unity Ads. The counter and the reset time are kept in PlayerPrefs, and CheckTimeLimit
 * clears the counter once the current local time in seconds reaches the stored reset time. Start
 * asks DeltaDNA for an adLimit parameter and initializes Unity Ads. Callers check GetIsReady
 * before calling ShowRewardedVideoAds, which stores the callbacks that HandleShowResult runs once
 * the ad ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using DeltaDNA;

public class AdsManager : Singleton<AdsManager>
{
	public enum AdsType
	{
		UnityAds
	}

	/// <summary>
	/// PlayerPrefs key for the number of rewarded ads counted in the current window.
	/// </summary>
	private const string NUM_OF_TIME_SHOW_ADS_KEY = "NUM_OF_TIME_SHOW_ADS_KEY";

	/// <summary>
	/// PlayerPrefs key for the time, in seconds, at which the counter resets.
	/// </summary>
	private const string NEXT_TIME_AVAILABLE_KEY = "NEXT_TIME_AVAILABLE";
    
	private const string UNITY_ADS_ID_IOS = "YOUR_UNITY_ADS_IOS_GAME_ID";

	private const string UNITY_ADS_ID_ANDROID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";

	private bool enableTestMode = false;

	private int numOfTimeShowAds;

	private Action onFinishedWatchVideo;

	private Action onFailedWatchVideo;

	/// <summary>
	/// Uses the same seconds scale as GameUtils.getCurrentTimeSecondLocalTime, so the two can be
	/// compared directly.
	/// </summary>
	private int nextDay;

	private AdsType adsType;

	/// <summary>
	/// Default daily cap, used until an engagement response supplies adLimit; it is not persisted,
	/// so every launch starts at 12.
	/// </summary>
	private int maxRewardAdsPerDay = 12;

	protected override void Awake()
	{
		base.Awake();

		numOfTimeShowAds = PlayerPrefs.GetInt(NUM_OF_TIME_SHOW_ADS_KEY, 0);

		// On first run this defaults to now, so the CheckTimeLimit call below resets at once and
		// stores tomorrow's time.
		nextDay = PlayerPrefs.GetInt(NEXT_TIME_AVAILABLE_KEY, GameUtils.getCurrentTimeSecondLocalTime());
		CheckTimeLimit();
	}

	private void Start()
	{
		const string eventName = "CheckAdsLimit";

		var engagement = new Engagement(eventName);

		DeltaDNASingleton<DDNA>.Instance.RequestEngagement(
			engagement,
			(response) =>
			{
				if (response != null)
				{
					object parameter;
					response.TryGetValue("parameters", out parameter);

					if (parameter != null)
					{
						var parameters = (Dictionary<string, object>)parameter;

						object adLimitParam;
						parameters.TryGetValue("adLimit", out adLimitParam);

						if (adLimitParam != null)
						{
							// Parsing via ToString accepts the value whether it arrives as a
							// number or as a string; for example, "5" caps views at 5.
							maxRewardAdsPerDay = int.Parse(adLimitParam.ToString());
						}
					}
				}
			});

		string gameId = null;

		gameId = UNITY_ADS_ID_ANDROID;

		Advertisement.Initialize(gameId, enableTestMode);
	}

	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
		}
		else
		{
			// On resume, re-check the window so that a day boundary passed while paused clears the
			// counter.
			CheckTimeLimit();
		}
	}

	/// <summary>
	/// If no ad is ready, neither callback runs. This method does not check the daily cap, and each
	/// call replaces the previously stored callbacks.
	/// </summary>
	public void ShowRewardedVideoAds(AdsId id, Action onSuccess, Action onFailed = null)
	{
		if (Advertisement.IsReady(id.ToString()))
		{
			onFinishedWatchVideo = onSuccess;
			onFailedWatchVideo = onFailed;
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(id.ToString(), options);
		}
	}

	/// <summary>
	/// Replaces only the success callback and leaves the failure callback as it was.
	/// </summary>
	public void SetAction(Action action)
	{
		onFinishedWatchVideo = action;
	}

	public bool GetIsReady(AdsId id)
	{
		// Re-read from PlayerPrefs so the cap check sees the persisted count.
		numOfTimeShowAds = PlayerPrefs.GetInt(NUM_OF_TIME_SHOW_ADS_KEY, 0);

		CheckTimeLimit();

		// With the cap at 12, once 12 views have been counted this returns false until
		// CheckTimeLimit resets the window.
		if (numOfTimeShowAds >= maxRewardAdsPerDay)
			return false;

		return Advertisement.IsReady(id.ToString());
	}

	private void CheckTimeLimit()
	{
		if (GameUtils.getCurrentTimeSecondLocalTime() >= nextDay)
		{
			numOfTimeShowAds = 0;

			nextDay = GameUtils.getTomorrowTimeSecond();

			PlayerPrefs.SetInt(NEXT_TIME_AVAILABLE_KEY, nextDay);

			PlayerPrefs.SetInt(NUM_OF_TIME_SHOW_ADS_KEY, numOfTimeShowAds);

			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Finished and Skipped both count toward the cap, and Failed does not. Each callback is
	/// cleared after it runs, so it fires once per show.
	/// </summary>
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				OnShowRewardAdsDone();

				if (onFinishedWatchVideo != null)
				{
					onFinishedWatchVideo.Invoke();
					onFinishedWatchVideo = null;
				}
				break;

			case ShowResult.Skipped:
				OnShowRewardAdsDone();

				if (onFailedWatchVideo != null)
				{
					onFailedWatchVideo.Invoke();
					onFailedWatchVideo = null;
				}
				break;

			case ShowResult.Failed:
				if (onFailedWatchVideo != null)
				{
					onFailedWatchVideo.Invoke();
					onFailedWatchVideo = null;
				}
				break;
		}
	}

	private void OnShowRewardAdsDone()
	{
		numOfTimeShowAds++;

		PlayerPrefs.SetInt(NUM_OF_TIME_SHOW_ADS_KEY, numOfTimeShowAds);

		PlayerPrefs.Save();
	}
}
