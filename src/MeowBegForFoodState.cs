/// <summary>
/// A starving cat begs where it stands until a bowl draws it (MeowBehaviour.OnTriggerStay2D) or
/// its status is no longer BegForFood.
/// </summary>
public class MeowBegForFoodState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.Starving;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Beg1.ToString(), true);
		context.ShowBegForFoodEffect();
	}

	public override void UpdateInState(float deltaTime)
	{
		if (context.status != MeowStatus.BegForFood)
		{
			machine.ChangeState<MeowStandState>();
		}
	}
}
