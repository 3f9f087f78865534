using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A special (event) mission as MissionData parsed it from the special sheet. idAction names the
/// action row ActionMission runs when the mission is claimed.
/// </summary>
public class SpecialMissionItems
{
	public int id;
	public MissionsType missionType = MissionsType.None;
	public int TotalProcess;
	public int RewardCoins;
	public int RewardDiamonds;
	public int RewardFish;
	public int RewardsStars;
	public int idAction;

	public MissionValue.CollectType collectType = MissionValue.CollectType.None;
	public MissionValue.GardenType gardenType = MissionValue.GardenType.None;
	public MissionValue.TookPhotoType tookPhotoType = MissionValue.TookPhotoType.None;
	public bool IsRequireSharePhoto;
	public MissionValue.ToyType toyType = MissionValue.ToyType.None;

	public string IdItems = string.Empty;
	public List<ClothesID> clothesID = new List<ClothesID>();

	/// <summary>
	/// Index into MissionData's special icon list, set by MissionData.ValidateIconSpecialMission.
	/// </summary>
	public int iconID;

	/// <summary>
	/// The board icon from MissionData's special icon list.
	/// </summary>
	public Sprite iconTitle
	{
		get
		{
			if (MissionData.Instance == null)
				return null;
			return MissionItems.IconAt(MissionData.Instance.IDSpecialIcon, iconID);
		}
	}

	/// <summary>
	/// The picture of what a collect or toy mission asks for, from MissionData's collect icons.
	/// </summary>
	public Sprite iconCollect
	{
		get
		{
			if (MissionData.Instance == null)
				return null;
			return MissionItems.IconAt(MissionData.Instance.IDIconCollect, MissionData.Instance.ValidateIconCollect(this));
		}
	}
}
