/// <summary>
/// A cat due for grooming or a bath sits dirty (MeowBehaviour.DirtyStart) until it is washed;
/// a tap on it offers the wash (DirtyCat).
/// </summary>
public class MeowDirtyState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.Dirty;
		context.removeFindAction();
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Dirty1.ToString(), true);
		context.ShowDirtyEffect();
	}

	public override void UpdateInState(float deltaTime)
	{
		if (!context.IsDirtyTime)
		{
			machine.ChangeState<MeowStandState>();
		}
	}
}
