/// <summary>
/// A cat's condition, from a full stomach down to begging; the order matters (MeowBehaviour
/// compares with &lt;=). Low, Sleep and BegForFood name the stomach thresholds of statusByType.
/// </summary>
public enum MeowStatus
{
	High,
	Low,
	Sleep,
	BegForFood,
	Dirty
}
