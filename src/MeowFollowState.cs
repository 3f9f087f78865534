/// <summary>
/// The cat walks after a busy cat (MeowBehaviour._FollowAnother sets whom) until that one is
/// free, or gives up when its time is up.
/// </summary>
public class MeowFollowState : MeowActionState
{
	public MeowFollowState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Follow;
		context.DisableBody();
		context.EnableSteeringForFollow();
		context.setAnim(MeowAnimation.Walk1.ToString(), true);
	}

	public override void End()
	{
		context.DisableSteering();
	}

	protected override void TimeUp()
	{
		context.removeFindAction();
		base.TimeUp();
	}
}
