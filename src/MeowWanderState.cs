using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cat strolls along a curve through three random spots of its garden, then stands.
/// </summary>
public class MeowWanderState : MeowActionState
{
	public MeowWanderState(string action) : base(action)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.Wander;
		context.DisableBody();
		context.EnableSteeringForPath();
		context.setAnim(MeowAnimation.Walk1.ToString(), true);
		List<Vector3> points = new List<Vector3> { context.transform.position };
		for (int i = 0; i < 3; i++)
		{
			points.Add(context.garden.RandomPoint());
		}
		context.SetSteeringPath(context.walkSpeed, 0.3f, true, points, () => machine.ChangeState<MeowStandState>());
	}

	public override void End()
	{
		context.steeringForPathSimplified.OnArrival = null;
		context.DisableSteering();
	}
}
