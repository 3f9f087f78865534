/// <summary>
/// A hungry-ish cat (status Sleep) naps for a while with sleep marks over it.
/// </summary>
public class MeowSleepState : MeowActionState
{
	public MeowSleepState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Sleep;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Sleep1.ToString(), true);
		context.ShowSleepEffect();
	}
}
