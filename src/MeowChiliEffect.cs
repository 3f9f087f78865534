/// <summary>
/// A cat that ate chili dashes across its garden, bouncing off the garden's edges
/// (MeowBehaviour.OnCollisionEnter2D), until the chili wears off (MeowBehaviour.EatChili).
/// </summary>
public class MeowChiliEffect : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.ChiliRun;
		context.DisableSteering();
		context.DisableLockConstraints();
		context.SetBodyVelocity(context.RandomSpeedMove(context.transform.position, context.garden.RandomPoint(), context.runSpeed, context.runSpeed * 2f));
		context.setAnim(MeowAnimation.Run1_2.ToString(), true);
		context.ShowDustEffect();
		context.PlayChilliRepeatSound();
	}

	public override void End()
	{
		context.DisableBody();
		context.FreeAllConstraints();
	}
}
