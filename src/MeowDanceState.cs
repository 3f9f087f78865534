/// <summary>
/// The cat dances: after a bath, or while fireworks light the night (SetDanceForFireWork).
/// </summary>
public class MeowDanceState : MeowActionState
{
	public MeowDanceState() : base(null, 3.4f)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Dance;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Dance1_1.ToString(), true);
	}

	public void SetDanceForFireWork(float time)
	{
		SetDuration(time);
	}
}
