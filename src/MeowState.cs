/// <summary>
/// What a cat is doing now; each Meow*State sets it in Begin, and the rest of the game reads it.
/// </summary>
public enum MeowState
{
	Init,
	Stand,
	Walk,
	Wander,
	Sit,
	LayUp,
	Ignore,
	Sleep,
	Exhaust,
	Starving,
	Eating,
	MoveToTarget,
	RunToTarget,
	RunAway,
	RunForLife,
	RunAround,
	Chase,
	ChaseMouse,
	Follow,
	Dare,
	Waiting,
	Talk,
	Pause,
	Dance,
	ChangeCloth,
	ChiliRun,
	UnderExotic,
	EatCandy,
	GiveGift,
	Dirty,
	Shower
}
