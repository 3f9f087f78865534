/// <summary>
/// A cat on candy jumps, floats or flips (one of the candy animations) for the candy's time.
/// </summary>
public class MeowUnderCandyEffectState : MeowActionState
{
	private static readonly MeowAnimation[] CandyAnims = { MeowAnimation.Candy_Jump, MeowAnimation.Candy_Balloon, MeowAnimation.Candy_Backslip };

	public MeowUnderCandyEffectState() : base(null, GameModel.Instance.effectDuration[EffectConfig.CANDY.ToString()])
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.EatCandy;
		context.removeFindAction();
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(GameUtils.RandomInArray(CandyAnims).ToString(), true);
	}
}
