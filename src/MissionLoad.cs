/// <summary>
/// One row of the regular mission sheet as it stands in the JSON ("Sheet1" array), every cell a
/// string. MissionData parses it into a MissionItems; cells a row leaves out stay empty.
/// </summary>
[System.Serializable]
public class MissionLoad
{
	public string id = string.Empty;
	public string level = string.Empty;
	public string missionType = string.Empty;
	public string totalProcess = string.Empty;
	public string rewardCoins = string.Empty;
	public string rewardDiamonds = string.Empty;
	public string rewardFish = string.Empty;
	public string rewardStars = string.Empty;
	public string tookPhotoType = string.Empty;
	public string requireSharePhoto = string.Empty;
	public string toyType = string.Empty;
	public string unboxType = string.Empty;
	public string gardenType = string.Empty;
	public string requireClothes = string.Empty;
	public string requireLike = string.Empty;
}
