using System;
using System.Collections.Generic;

/// <summary>
/// A cat state that lasts a while: its breed's [min, max] seconds for the action
/// (GameModel.actionDurationByType, see ActionConfig), else the given seconds. Then TimeUp runs,
/// by default back to standing. SetDuration restarts it for another length.
/// </summary>
public abstract class MeowActionState : IStateEffect<MeowBehaviour>
{
	private readonly string action;
	private readonly float seconds;
	private float timer;

	protected MeowActionState(string action, float seconds = 3f)
	{
		this.action = action;
		this.seconds = seconds;
	}

	public override void Begin()
	{
		timer = 0f;
		object range;
		List<object> minMax;
		if (action == null || !context.actionDurationConfig.TryGetValue(action, out range))
		{
			stateDuration = seconds;
		}
		else if ((minMax = range as List<object>) != null)
		{
			stateDurationMin = Convert.ToSingle(minMax[0]);
			stateDurationMax = Convert.ToSingle(minMax[minMax.Count - 1]);
			stateDuration = UnityEngine.Random.Range(stateDurationMin, stateDurationMax);
		}
		else
		{
			stateDuration = Convert.ToSingle(range);
		}
	}

	public override void UpdateInState(float deltaTime)
	{
		timer += deltaTime;
		if (timer >= stateDuration)
		{
			TimeUp();
		}
	}

	public void SetDuration(float duration)
	{
		stateDuration = duration;
		timer = 0f;
	}

	protected virtual void TimeUp()
	{
		machine.ChangeState<MeowStandState>();
	}
}
