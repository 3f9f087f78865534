using System;

/// <summary>
/// The cat eats from the bowl it went to (MeowBehaviour.food), one fish a second: its stomach
/// and experience grow, until it is full or the bowl is empty or gone.
/// </summary>
public class MeowEatState : IState<MeowBehaviour>
{
	private const float SECONDS_PER_FISH = 1f;
	private float timer;

	public override void Begin()
	{
		context.meowState = MeowState.Eating;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Eat1.ToString(), true);
		timer = 0f;
	}

	public override void UpdateInState(float deltaTime)
	{
		timer += deltaTime;
		if (timer < SECONDS_PER_FISH)
		{
			return;
		}

		timer = 0f;
		FishBowlBehavior bowl = context.food != null ? context.food.GetComponent<FishBowlBehavior>() : null;
		if (bowl == null || !bowl.canEat || bowl.prop.NumOfFood <= 0 || context.IsFullStomach())
		{
			context.food = null;
			machine.ChangeState<MeowStandState>();
			context.ShowHeartFlyEffect();
			return;
		}

		bowl.prop.NumOfFood--;
		MeowProperties meow = context.meowProperties;
		meow.stomach++;
		meow.exp++;
		if (!meow.startDigest.HasValue)
		{
			meow.startDigest = DateTime.Now;
		}
		context.ShowEatEffect();
		context.CheckLevelUp();
		context.RefreshStatus();
		context.SaveCatData();
	}
}
