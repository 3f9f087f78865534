using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of one cat: breed, rarity, level and experience, stomach and digestion clock,
/// love for its master, the garden it lives in and the clothes it wears. Cats in the
/// inventory (PlayerData.cats) keep the garden index they had last.
/// </summary>
[Serializable]
public class MeowProperties
{
	public const int MAX_LEVEL = 10;

	public int id;
	public string name = string.Empty;
	public MeowSkin skin;
	public MeowRate rate = MeowRate.COMMON;
	public int level = 1;
	public int exp;
	public int stomach;
	/// <summary>When the cat began digesting; null while the stomach is empty.</summary>
	public DateTime? startDigest;
	public int loveMaster = 10;
	public int power = 1;
	public int gardenIndex;
	/// <summary>A garden's preset cat: true stands on the left side of the garden.</summary>
	public bool first = true;
	public bool IsFirstTime;
	/// <summary>Old clothes by type ("Face", "Head", "Neck", "Wings"); see MeowBehaviour.FirstTimeContent.</summary>
	public Dictionary<string, string> cloth;
	public string clothHead = string.Empty;
	public string clothFace = string.Empty;
	public string clothNeck = string.Empty;
	public string clothWings = string.Empty;

	private static readonly Random idRandom = new Random();

	public MeowProperties()
	{
	}

	public MeowProperties(string skinName) : this((MeowSkin)Enum.Parse(typeof(MeowSkin), skinName.Trim()))
	{
	}

	public MeowProperties(MeowSkin skin) : this(skin, RateOf(skin))
	{
	}

	public MeowProperties(MeowSkin skin, MeowRate rate, bool first = true, int indexGarden = 0)
	{
		lock (idRandom)
		{
			id = idRandom.Next(1, int.MaxValue);
		}
		this.skin = skin;
		this.rate = rate;
		this.first = first;
		gardenIndex = indexGarden;
		string[] names = GameModel.Instance.sampleCatName;
		name = names != null && names.Length > 0 ? GameUtils.RandomInArray(names) : skin.ToString();
		stomach = MaxStomach / 2;
		cloth = new Dictionary<string, string>() { { "Face", string.Empty }, { "Head", string.Empty }, { "Neck", string.Empty }, { "Wings", string.Empty } };
	}

	/// <summary>
	/// The rarity list of GameModel that names the breed; common when none does.
	/// </summary>
	public static MeowRate RateOf(MeowSkin skin)
	{
		string key = skin.ToString();
		if (Array.IndexOf(GameModel.Instance.legendaryCats, key) >= 0)
			return MeowRate.LEGENDARY;
		if (Array.IndexOf(GameModel.Instance.rareCats, key) >= 0)
			return MeowRate.RARE;
		return MeowRate.COMMON;
	}

	public int MaxStomach
	{
		get { return 5 + level; }
	}

	/// <summary>Seconds to digest one fish: rarer cats digest slower.</summary>
	public int TimeToDigestOneFood
	{
		get { return 600 + 300 * ((int)rate - 1); }
	}

	/// <summary>Experience needed for the next level; -1 at MAX_LEVEL.</summary>
	public int ExpToLevelUp
	{
		get { return level >= MAX_LEVEL ? -1 : 5 * level; }
	}

	public int CurrentPower
	{
		get { return power + level - 1; }
	}

	/// <summary>True for a garden's preview cat while that garden is still locked.</summary>
	public bool IsLocked
	{
		get
		{
			if (PlayerData.Current == null || PlayerData.Current.gardens == null || gardenIndex < 0 || gardenIndex >= PlayerData.Current.gardens.Count)
				return false;
			GardenInfo garden = PlayerData.Current.gardens[gardenIndex];
			return garden != null && !garden.isUnblock && garden.catList != null && garden.catList.ContainsKey(id);
		}
	}

	public string BellyString
	{
		get { return stomach + "/" + MaxStomach; }
	}

	public string Location
	{
		get
		{
			List<string> gardens = GameModel.Instance.gardenConfigs;
			return gardenIndex >= 0 && gardenIndex < gardens.Count ? gardens[gardenIndex] : string.Empty;
		}
	}

	public string Rate
	{
		get { return rate.ToString(); }
	}

	public string Type
	{
		get { return skin.ToString(); }
	}
}
