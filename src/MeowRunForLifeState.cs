/// <summary>
/// The cat flees a chaser (MeowBehaviour.ChaseAnother picks its run animation), as long as a run
/// away lasts.
/// </summary>
public class MeowRunForLifeState : MeowRunAwayState
{
	public MeowRunForLifeState() : base(ActionConfig.RUN_AWAY.ToString())
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.RunForLife;
	}
}
