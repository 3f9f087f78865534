/// <summary>
/// The cat puffs up and dares another to come closer, then goes back to standing.
/// </summary>
public class MeowDareState : MeowActionState
{
	public MeowDareState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Dare;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Dare1.ToString(), true);
		context.ShowDareEffect();
	}

	protected override void TimeUp()
	{
		context.removeFindAction();
		base.TimeUp();
	}
}
