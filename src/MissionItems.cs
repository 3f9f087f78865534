using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A regular mission as MissionData parsed it from its sheet row. Only the fields of its own kind
/// are filled (toyType for Toy, clothesID for Dress, ...); the rest keep their defaults.
/// </summary>
public class MissionItems
{
	public int id;
	public int level;
	public MissionsType misionType = MissionsType.None;
	public int totalProcess;
	public int rewardCoins;
	public int rewardDiamonds;
	public int rewardFish;
	public int rewardsStars;

	public MissionValue.TookPhotoType tookPhotoType = MissionValue.TookPhotoType.None;
	public bool requireSharephoto;
	public MissionValue.ToyType toyType = MissionValue.ToyType.None;
	public MissionValue.UnboxType unboxType = MissionValue.UnboxType.None;
	public MissionValue.GardenType gardenType = MissionValue.GardenType.None;
	public MissionValue.LikeSocialType social = MissionValue.LikeSocialType.None;

	/// <summary>
	/// The sheet's whole clothes cell ("Head.hat01, Face.glasses01") and its parts.
	/// </summary>
	public string IdItems = string.Empty;
	public List<ClothesID> clothesID = new List<ClothesID>();

	/// <summary>
	/// Fallback text for the board; kinds with their own localized description ignore it.
	/// </summary>
	public string description = string.Empty;

	/// <summary>
	/// Index into MissionData's icon list, set by MissionData.ValidateIconMission.
	/// </summary>
	public int IconId;

	/// <summary>
	/// The board icon: the kind's icon index is worked out, then looked up in the scene's
	/// MissionData icon list. Null when there is no MissionData or the list has no such entry.
	/// </summary>
	public Sprite iconTitle
	{
		get
		{
			if (MissionData.Instance == null)
				return null;
			MissionData.Instance.ValidateIconMission(this);
			return IconAt(MissionData.Instance.IDIcon, IconId);
		}
	}

	public static Sprite IconAt(List<IDIcon> icons, int index)
	{
		if (icons == null || index < 0 || index >= icons.Count)
			return null;
		return icons[index].icon;
	}
}
