using UnityEngine;

/// <summary>
/// A cat lured by an exotic cat's aura (ExoticAura sets target to that cat) runs after it until
/// the aura lets it go.
/// </summary>
public class MeowUnderExoticState : IState<MeowBehaviour>
{
	public override void Begin()
	{
		context.meowState = MeowState.UnderExotic;
		context.ShowUnderExotic();
		Follow(MeowAnimation.Run1_1);
	}

	/// <summary>
	/// Drops any search for company (it would pull the cat elsewhere) and runs after target.
	/// </summary>
	protected void Follow(MeowAnimation anim)
	{
		Transform lure = context.target;
		context.removeFindAction();
		context.target = lure;
		context.DisableBody();
		context.EnableSteeringForFollow();
		context.SetSteeringFollow(context.runSpeed, lure, null, 1.5f);
		context.setAnim(anim.ToString(), true);
		context.ShowDustEffect();
	}

	protected virtual bool IsLured
	{
		get { return context.underExoticEffect; }
	}

	public override void UpdateInState(float deltaTime)
	{
		if (!IsLured || context.target == null)
		{
			machine.ChangeState<MeowStandState>();
		}
	}

	public override void End()
	{
		context.DisableSteering();
		context.target = null;
	}
}
