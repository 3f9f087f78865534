/// <summary>
/// The state a cat is built in; its Start sends it standing.
/// </summary>
public class MeowInitState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.Init;
	}
}
