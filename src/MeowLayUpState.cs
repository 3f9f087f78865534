/// <summary>
/// The cat lies down when tapped and shows its love; once its love for the master is used up
/// (loveMaster 0 or less) it turns away instead (MeowState.Ignore).
/// </summary>
public class MeowLayUpState : MeowActionState
{
	public MeowLayUpState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.DisableSteering();
		context.DisableBody();
		if (context.meowProperties.loveMaster <= 0)
		{
			context.meowState = MeowState.Ignore;
			context.setAnim(MeowAnimation.Ignore1.ToString(), true);
			context.ShowIgnoreEffect();
			return;
		}

		context.meowState = MeowState.LayUp;
		context.setAnim(MeowAnimation.LayUp1.ToString(), true);
		if (context.GetLoveMaster() == LoveMaster.Enjoy)
		{
			context.ShowHeartBalloonEffect();
		}
		else
		{
			context.ShowHeartFlyEffect();
		}
	}
}
