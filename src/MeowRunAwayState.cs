/// <summary>
/// The cat runs off from spot to spot of its garden (from a stronger cat, or as a rabbit under
/// the carrot), then pants.
/// </summary>
public class MeowRunAwayState : MeowActionState
{
	public MeowRunAwayState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.RunAway;
		context.DisableBody();
		context.EnableSteeringForPoint();
		context.setAnim(MeowAnimation.Run1_1.ToString(), true);
		context.ShowDustEffect();
		context.PlayFootStepSound();
		RunOn();
	}

	private void RunOn()
	{
		context.SetSteeringPoint(context.runSpeed, 0.5f, context.garden.RandomPoint(), RunOn);
	}

	public override void End()
	{
		context.SteeringForPointStop();
	}

	protected override void TimeUp()
	{
		context.removeFindAction();
		machine.ChangeState<MeowExhaustState>();
	}
}
