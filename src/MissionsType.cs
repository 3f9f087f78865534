/// <summary>
/// Kind of a mission row; MissionData maps the sheet's "missionType" text onto it ("Tap Cat",
/// "Earn coins", ...). None is what unknown text gives and matches no listener.
/// </summary>
public enum MissionsType
{
	None = 0,
	TapCat,
	Fishing,
	Unbox,
	FeedCats,
	Toy,
	EarnCoins,
	Dress,
	TookPhotos,
	UnlockGarden,
	LevelUp,
	Collect,
	Like
}
