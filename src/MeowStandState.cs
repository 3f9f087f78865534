/// <summary>
/// The cat stands idle (the machine's resting state), then walks or wanders off.
/// </summary>
public class MeowStandState : MeowActionState
{
	public MeowStandState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Stand;
		context.DisableSteering();
		context.DisableBody();
		context.UnlockFlip();
		context.setAnim(MeowAnimation.Idle1.ToString(), true);
	}

	protected override void TimeUp()
	{
		if (GameUtils.randomPercent(30f))
		{
			machine.ChangeState<MeowWanderState>();
		}
		else
		{
			machine.ChangeState<MeowWalkState>();
		}
	}
}
