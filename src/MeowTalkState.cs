/// <summary>
/// Two cats talk face to face (MeowBehaviour.TalkToAnother shows the bubbles), then stand.
/// </summary>
public class MeowTalkState : MeowActionState
{
	public MeowTalkState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Talk;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Talk1.ToString(), true);
	}

	protected override void TimeUp()
	{
		context.isWinMeowGame = false;
		context.removeFindAction();
		base.TimeUp();
	}
}
