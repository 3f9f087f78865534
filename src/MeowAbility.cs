/// <summary>
/// How often a cat looks for company, from its retarget time (MeowBehaviour.GetMeowAbility).
/// </summary>
public enum MeowAbility
{
	Busy,
	Active,
	Lazy
}
