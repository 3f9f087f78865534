/// <summary>
/// After a chase or a run the cat pants for a while.
/// </summary>
public class MeowExhaustState : MeowActionState
{
	public MeowExhaustState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Exhaust;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Exhausted1.ToString(), true);
	}
}
