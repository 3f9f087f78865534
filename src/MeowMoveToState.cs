/// <summary>
/// The cat walks to a point (MeowBehaviour.MoveTo sets it and what happens on arrival).
/// </summary>
public class MeowMoveToState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.MoveToTarget;
		context.DisableBody();
		context.EnableSteeringForPoint();
		context.setAnim(MeowAnimation.Walk1.ToString(), true);
	}

	public override void End()
	{
		context.SteeringForPointStop();
	}
}
