/// <summary>
/// The cat is groomed or bathed (MeowBehaviour.ShowShowerEffect); when the service is done it is
/// clean and dances.
/// </summary>
public class MeowShowerState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.Shower;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Idle1.ToString(), true);
		context.ShowShowerEffect();
	}
}
