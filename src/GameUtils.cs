using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Helpers shared by the game: save folder, random rolls, clock in seconds, time formatting,
/// colours, binary (de)serialisation and the stored deltaDNA offers.
/// </summary>
public static class GameUtils
{
	private const string USED_OFFER_KEY = "UsedLocalOffer";
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

	public static string SavePath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>
	/// True with the given chance in percent (50 by default).
	/// </summary>
	public static bool randomPercent(float percent = 50f)
	{
		return UnityEngine.Random.Range(0f, 100f) < percent;
	}

	/// <summary>
	/// Picks an index with the given weights: {60, 30, 10} returns 0 six times in ten. Zero
	/// weights are never picked.
	/// </summary>
	public static int randomRangePercent(IList<int> percents)
	{
		int total = 0;
		for (int i = 0; i < percents.Count; i++)
			total += percents[i];
		int roll = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < percents.Count; i++)
		{
			if (roll < percents[i])
				return i;
			roll -= percents[i];
		}
		return percents.Count - 1;
	}

	public static T RandomInArray<T>(T[] array)
	{
		return array[UnityEngine.Random.Range(0, array.Length)];
	}

	/// <summary>
	/// Seconds since 1970 by the UTC clock.
	/// </summary>
	public static int getCurrentTimeSecond()
	{
		return (int)(DateTime.UtcNow - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Seconds since 1970 by the local wall clock, so local midnights fall on whole days.
	/// </summary>
	public static int getCurrentTimeSecondLocalTime()
	{
		return (int)(DateTime.Now - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Next local midnight on the getCurrentTimeSecondLocalTime scale.
	/// </summary>
	public static int getTomorrowTimeSecond()
	{
		return (int)(DateTime.Today.AddDays(1) - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Splits seconds into two-digit hours, minutes and seconds ("01", "05", "09"); negative
	/// times count as 0. Without padHours the hours are written as they are ("1").
	/// </summary>
	public static void formatTimeHHMM(long seconds, ref string hours, ref string minutes, ref string secs, bool padHours = true)
	{
		if (seconds < 0)
			seconds = 0;
		long h = seconds / 3600;
		hours = padHours ? h.ToString("00") : h.ToString();
		minutes = (seconds % 3600 / 60).ToString("00");
		secs = (seconds % 60).ToString("00");
	}

	/// <summary>
	/// "rrggbb" or "rrggbbaa", with or without a leading '#'.
	/// </summary>
	public static Color ConvertHexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		byte r = Convert.ToByte(hex.Substring(0, 2), 16);
		byte g = Convert.ToByte(hex.Substring(2, 2), 16);
		byte b = Convert.ToByte(hex.Substring(4, 2), 16);
		byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static string UppercaseFirst(string s)
	{
		if (string.IsNullOrEmpty(s))
			return string.Empty;
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	public static bool IsInSimulationScene()
	{
		string scene = SceneManager.GetActiveScene().name;
		return scene == "State_Simulation" || scene == "State_Simulation_Sky";
	}

	public static byte[] ObjectToByteArray(object obj)
	{
		if (obj == null)
			return null;
		using (MemoryStream ms = new MemoryStream())
		{
			new BinaryFormatter().Serialize(ms, obj);
			return ms.ToArray();
		}
	}

	public static object ByteArrayToObject(byte[] bytes)
	{
		using (MemoryStream ms = new MemoryStream(bytes))
		{
			return new BinaryFormatter().Deserialize(ms);
		}
	}

	public static object DeserializeBase64(string data)
	{
		return ByteArrayToObject(Convert.FromBase64String(data));
	}

	/// <summary>
	/// The offer saved under key as base64 binary, or null when none is saved or it is unreadable.
	/// </summary>
	public static DDNAOffer LoadOffer(string key)
	{
		string data = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(data))
			return null;
		try
		{
			return DeserializeBase64(data) as DDNAOffer;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Restores GameConsts.UsedLocalOffer from PlayerPrefs (a JSON list of offer strings).
	/// </summary>
	public static void LoadUsedOffer()
	{
		GameConsts.UsedLocalOffer.Clear();
		string data = PlayerPrefs.GetString(USED_OFFER_KEY, string.Empty);
		if (string.IsNullOrEmpty(data))
			return;
		foreach (string offer in JsonConvert.DeserializeObject<List<string>>(data))
		{
			if (!GameConsts.UsedLocalOffer.Contains(offer))
				GameConsts.UsedLocalOffer.Add(offer);
		}
	}

	public static void SaveUsedOffer()
	{
		PlayerPrefs.SetString(USED_OFFER_KEY, JsonConvert.SerializeObject(GameConsts.UsedLocalOffer));
		PlayerPrefs.Save();
	}
}
