/// <summary>
/// The cat is held still (GardenBehaviour.PauseAllMeow, the tutorial) until someone moves it on.
/// </summary>
public class MeowPauseState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.Pause;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Idle1.ToString(), true);
	}
}
