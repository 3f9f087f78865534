/// <summary>
/// The cat jumps for joy in new clothes, then stands.
/// </summary>
public class MeowChangeClothState : MeowActionState
{
	public MeowChangeClothState() : base(null, 1.5f)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.ChangeCloth;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Jump1.ToString(), false);
		context.ShowHeartFlyEffect();
	}
}
