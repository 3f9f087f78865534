using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of one garden: its index, config name (GameModel.gardenConfigs, e.g.
/// "GardenFall"), whether it is unlocked, its cats by id and how many cats it holds.
/// </summary>
[Serializable]
public class GardenInfo
{
	public int mIndex;
	public string mID;
	/// <summary>Saved x, y, z of the garden's camera stop, or null for the scene's own.</summary>
	public float[] pos;
	public bool isUnblock;
	public Dictionary<int, MeowProperties> catList;
	public int capacity;

	public GardenInfo()
	{
	}

	public GardenInfo(int index, string gardenconfig, float[] pos, bool unblock, Dictionary<int, MeowProperties> cats = null, int capacity = 5)
	{
		mIndex = index;
		mID = gardenconfig;
		this.pos = pos;
		isUnblock = unblock;
		catList = cats;
		this.capacity = capacity;
	}

	/// <summary>
	/// Seconds until the last digesting cat of an unlocked garden drops to the BegForFood share of
	/// its stomach (GameModel.statusByType); 0 when none will.
	/// </summary>
	public long GetTimeToPushNotificationForHunryCats()
	{
		long maxTime = 0;
		if (!isUnblock || catList == null)
			return 0;
		Dictionary<string, object> byType = (Dictionary<string, object>)GameModel.Instance.statusByType;
		foreach (MeowProperties cat in catList.Values)
		{
			object status;
			if (!cat.startDigest.HasValue || !byType.TryGetValue(cat.skin.ToString(), out status))
				continue;
			double hungryShare = Convert.ToDouble(((Dictionary<string, object>)status)["BegForFood"]);
			double seconds = (cat.stomach - hungryShare * cat.MaxStomach) * cat.TimeToDigestOneFood - (DateTime.Now - cat.startDigest.Value).TotalSeconds;
			maxTime = Math.Max(maxTime, (long)seconds);
		}
		return maxTime;
	}
}
