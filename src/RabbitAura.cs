using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aura of a cat turned rabbit by a carrot (the cat two levels up). Free cats of its garden that
/// come near chase it (MeowChaseMouseState) until the rabbit turns back and lets them go.
/// </summary>
public class RabbitAura : MonoBehaviour
{
	private List<MeowBehaviour> chasers = new List<MeowBehaviour>();

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag != "cat")
		{
			return;
		}

		Transform rabbit = transform.parent.parent;
		MeowBehaviour cat = col.GetComponent<MeowBehaviour>();
		MeowBehaviour owner = rabbit.GetComponent<MeowBehaviour>();
		if (cat == null || cat == owner || !cat.IsFree || cat.IsDirtyTime || cat.underCarrotEffect || cat.underChaseRabbitEffect)
		{
			return;
		}

		if (owner != null && owner.meowProperties.gardenIndex != cat.meowProperties.gardenIndex)
		{
			return;
		}

		cat.underChaseRabbitEffect = true;
		cat.target = rabbit;
		cat.GetStateMachine().ChangeState<MeowChaseMouseState>();
		chasers.Add(cat);
	}

	public void releaseCatsUnderChaseRabbit()
	{
		for (int i = 0; i < chasers.Count; i++)
		{
			if (chasers[i] != null)
			{
				chasers[i].underChaseRabbitEffect = false;
			}
		}
		chasers.Clear();
	}
}
