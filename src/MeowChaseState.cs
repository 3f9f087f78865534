/// <summary>
/// The cat chases another (MeowBehaviour.ChaseAnother sets whom it follows), then pants.
/// </summary>
public class MeowChaseState : MeowActionState
{
	public MeowChaseState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Chase;
		context.DisableBody();
		context.EnableSteeringForFollow();
		context.setAnim(MeowAnimation.Run1_1.ToString(), true);
		context.ShowDustEffect();
		context.PlayFootStepSound();
	}

	public override void End()
	{
		context.DisableSteering();
	}

	protected override void TimeUp()
	{
		context.removeFindAction();
		machine.ChangeState<MeowExhaustState>();
	}
}
