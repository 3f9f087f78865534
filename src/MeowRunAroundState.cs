/// <summary>
/// A cat in dog form races around its garden while it looks for a victim; it stops when one is
/// found, the dog form ends, or its time is up.
/// </summary>
public class MeowRunAroundState : MeowActionState
{
	public MeowRunAroundState() : base(null, 5f)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.RunAround;
		context.DisableSteering();
		context.DisableLockConstraints();
		context.SetBodyVelocity(context.RandomSpeedMove(context.transform.position, context.garden.RandomPoint(), context.runSpeed, context.runSpeed * 1.5f));
		context.setAnim(MeowAnimation.Run1_1.ToString(), true);
		context.ShowDustEffect();
	}

	public override void UpdateInState(float deltaTime)
	{
		if (!context.underDogEffect || context.target != null)
		{
			TimeUp();
			return;
		}
		base.UpdateInState(deltaTime);
	}

	public override void End()
	{
		context.DisableBody();
		context.FreeAllConstraints();
	}
}
