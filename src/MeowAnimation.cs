/// <summary>
/// Names of a cat's skeleton animations (SpineAnimationBehaviour.setAnim takes the name).
/// </summary>
public enum MeowAnimation
{
	Idle1,
	Walk1,
	Run1_1,
	Run1_2,
	Run1_6,
	Run1_7,
	LayUp1,
	Ignore1,
	Sleep1,
	Exhausted1,
	Eat1,
	Beg1,
	Dare1,
	Talk1,
	Dance1_1,
	Jump1,
	Dirty1,
	Candy_Jump,
	Candy_Balloon,
	Candy_Backslip
}
