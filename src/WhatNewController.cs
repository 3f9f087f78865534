using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Once per game version (Version.strVersionNumber), shows what is new (the TextAsset
/// datas/whatnew) before the garden goes on: OnCompletedLoad runs when it was closed or already
/// seen, OnFailedLoad when there is nothing to show.
/// </summary>
public class WhatNewController : MonoBehaviour
{
	public const string SEEN_VERSION_KEY = "WHAT_NEW_VERSION";
	public const string NEWS_PATH = "datas/whatnew";

	public GameObject panel;
	public Text txtNews;
	[HideInInspector] public Action OnCompletedLoad;
	[HideInInspector] public Action OnFailedLoad;

	void Awake()
	{
		panel.SetActive(false);
	}

	public void InitWhatNews()
	{
		if (PlayerPrefs.GetString(SEEN_VERSION_KEY, string.Empty) == Version.strVersionNumber)
		{
			AppManager.SafeCall(OnCompletedLoad);
			return;
		}

		TextAsset news = Resources.Load<TextAsset>(NEWS_PATH);
		if (news == null)
		{
			AppManager.SafeCall(OnFailedLoad);
			return;
		}
		txtNews.text = news.text;
		panel.SetActive(true);
	}

	public void OnTouchCloseButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		panel.SetActive(false);
		PlayerPrefs.SetString(SEEN_VERSION_KEY, Version.strVersionNumber);
		PlayerPrefs.Save();
		AppManager.SafeCall(OnCompletedLoad);
	}
}
