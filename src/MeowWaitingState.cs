/// <summary>
/// The cat stays put while another comes over to it (or it waits for another to be free); it
/// gives up when its time is up.
/// </summary>
public class MeowWaitingState : MeowActionState
{
	public MeowWaitingState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Waiting;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Idle1.ToString(), true);
	}

	protected override void TimeUp()
	{
		context.removeFindAction();
		base.TimeUp();
	}
}
