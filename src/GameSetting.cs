using UnityEngine;

/// <summary>
/// Player switches kept in PlayerPrefs: whether analytics events are sent and whether local
/// push notifications are scheduled. Both are on until turned off.
/// </summary>
public class GameSetting
{
	private const string ALLOW_TRACK_KEY = "[Setting]AllowTrack";
	private const string ALLOW_PUSH_KEY = "[Setting]AllowPush";

	private static GameSetting instance;

	public static GameSetting Instance
	{
		get
		{
			if (instance == null)
				instance = new GameSetting();
			return instance;
		}
	}

	public bool AllowTrack
	{
		get { return PlayerPrefs.GetInt(ALLOW_TRACK_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(ALLOW_TRACK_KEY, value ? 1 : 0); }
	}

	public bool AllowPush
	{
		get { return PlayerPrefs.GetInt(ALLOW_PUSH_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(ALLOW_PUSH_KEY, value ? 1 : 0); }
	}
}
