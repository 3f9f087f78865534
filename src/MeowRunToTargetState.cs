/// <summary>
/// The cat runs to a point (MeowBehaviour.RunTo sets it and what happens on arrival).
/// </summary>
public class MeowRunToTargetState : MeowMoveToState
{
	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.RunToTarget;
		context.setAnim(MeowAnimation.Run1_1.ToString(), true);
		context.ShowDustEffect();
		context.PlayFootStepSound();
	}
}
