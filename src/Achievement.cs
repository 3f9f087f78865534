/// <summary>
/// Play Games achievements; AchievementController maps each to its achievement id.
/// </summary>
public enum Achievement
{
	CAT_LOVER,
	EXPLORER,
	COSPLAYER,
	UNBOXING_MASTER,
	UNBOXING_Boost,
	FISHER_MAN,
	CAT_TAPPER,
	CAT_MOMMY,
	CAT_PHOTOGRAPHER,
	CAT_ADDICT,
	CAT_FRENZY
}
