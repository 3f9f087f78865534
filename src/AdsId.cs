/// <summary>
/// Rewarded-video placements; the name is the placement id passed to the ads service.
/// </summary>
public enum AdsId
{
	moreFood,
	moreMission,
	moreTurn,
	moreCoins,
	moreDiamonds
}
