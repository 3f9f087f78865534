/// <summary>
/// Keys of a breed's action durations in GameModel.actionDurationByType: [min, max] seconds a
/// state lasts (RE_TARGET: the pause between two searches for company).
/// </summary>
public enum ActionConfig
{
	STAND,
	WALK,
	LAYUP,
	SLEEP,
	EXHAUST,
	RUN_AWAY,
	CHASE,
	DARE,
	WAITING,
	TALK,
	WANDER,
	FOLLOW,
	RE_TARGET
}
