/// <summary>
/// One row of a special (event) mission sheet, every cell a string. requireCollect holds the collect
/// target or, for an unlock-garden row, the garden name; idAction names the action row run on claim.
/// </summary>
[System.Serializable]
public class SpecialMissionLoad
{
	public string id = string.Empty;
	public string missionType = string.Empty;
	public string totalRequire = string.Empty;
	public string rewardCoins = string.Empty;
	public string rewardDiamonds = string.Empty;
	public string rewardFish = string.Empty;
	public string rewardStars = string.Empty;
	public string idAction = string.Empty;
	public string requireCollect = string.Empty;
	public string requireClothes = string.Empty;
	public string tookPhotoType = string.Empty;
	public string requireSharePhoto = string.Empty;
	public string toyType = string.Empty;
}
