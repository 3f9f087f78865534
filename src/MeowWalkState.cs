/// <summary>
/// The cat walks to a random spot of its garden and stands there, or stands when its time is up.
/// </summary>
public class MeowWalkState : MeowActionState
{
	public MeowWalkState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Walk;
		context.DisableBody();
		context.EnableSteeringForPoint();
		context.setAnim(MeowAnimation.Walk1.ToString(), true);
		context.SetSteeringPoint(context.walkSpeed, 0.2f, context.garden.RandomPoint(), () => machine.ChangeState<MeowStandState>());
	}

	public override void End()
	{
		context.SteeringForPointStop();
	}
}
