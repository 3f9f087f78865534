/// <summary>
/// A cat that caught sight of a rabbit (RabbitAura sets target to it) chases it until the rabbit
/// turns back into a cat.
/// </summary>
public class MeowChaseMouseState : MeowUnderExoticState
{
	public override void Begin()
	{
		context.meowState = MeowState.ChaseMouse;
		Follow(MeowAnimation.Run1_2);
	}

	protected override bool IsLured
	{
		get { return context.underChaseRabbitEffect; }
	}
}
