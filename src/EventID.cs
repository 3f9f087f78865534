/// <summary>
/// Events posted through EventDispatcher (mission progress and rewards).
/// </summary>
public enum EventID
{
	OnLevelUp,
	OnDressYourCat,
	OnEarnCoins,
	OnFeedCats,
	OnFising,
	OnTapCat,
	OnTookPhoto,
	OnToy,
	OnUnbox,
	OnUnlockGadern,
	OnCollect,
	OnLikeSocial,
	OnDiamondReward,
	OnFishReward,
	OnCoinReward,
	OnStarReward,
	OnClaimFinish,
	OnClaimFinishSpecial,
	OnResetNewMission,
}
