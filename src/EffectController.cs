using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the puzzle's combo effects, one pool per effect class; a retrieved effect comes from the
/// pool (inactive: the caller activates it) or new from its prefab under prefabs/puzzle/effect/.
/// </summary>
public class EffectController : MonoSingleton<EffectController>
{
	private const string PATH = "prefabs/puzzle/effect/";

	private readonly Dictionary<Type, Stack<EffectBehaviour>> pools = new Dictionary<Type, Stack<EffectBehaviour>>();

	public EffectActive53Behaviour retrieveEffectActive53FromPool() { return Take<EffectActive53Behaviour>("active53"); }
	public EffectActive54Behaviour retrieveEffectActive54FromPool() { return Take<EffectActive54Behaviour>("active54"); }
	public EffectActive55Behaviour retrieveEffectActive55FromPool() { return Take<EffectActive55Behaviour>("active55"); }
	public EffectFusion53Behaviour retrieveEffectFusion53FromPool() { return Take<EffectFusion53Behaviour>("fusion53"); }
	public EffectFusion54Behaviour retrieveEffectFusion54FromPool() { return Take<EffectFusion54Behaviour>("fusion54"); }
	public EffectFusion55Behaviour retrieveEffectFusion55FromPool() { return Take<EffectFusion55Behaviour>("fusion55"); }
	public EffectFusion5NBehaviour retrieveEffectFusion5NFromPool() { return Take<EffectFusion5NBehaviour>("fusion5N"); }

	public void returnEffectActive53ToPool(EffectActive53Behaviour effect) { Put(effect); }
	public void returnEffectActive54ToPool(EffectActive54Behaviour effect) { Put(effect); }
	public void returnEffectActive55ToPool(EffectActive55Behaviour effect) { Put(effect); }
	public void returnEffectFusion53ToPool(EffectFusion53Behaviour effect) { Put(effect); }
	public void returnEffectFusion55ToPool(EffectFusion55Behaviour effect) { Put(effect); }

	private T Take<T>(string name) where T : EffectBehaviour
	{
		Stack<EffectBehaviour> pool;
		if (pools.TryGetValue(typeof(T), out pool))
		{
			while (pool.Count > 0)
			{
				EffectBehaviour effect = pool.Pop();
				if (effect != null)
				{
					return (T)effect;
				}
			}
		}
		return ((GameObject)Instantiate(Resources.Load(PATH + name))).GetComponent<T>();
	}

	// Pooled by the effect's own class, so a 5N fusion returned as a 55 comes back as a 5N.
	private void Put(EffectBehaviour effect)
	{
		Stack<EffectBehaviour> pool;
		if (!pools.TryGetValue(effect.GetType(), out pool))
		{
			pool = new Stack<EffectBehaviour>();
			pools[effect.GetType()] = pool;
		}
		if (pool.Contains(effect))
		{
			return;
		}
		effect.transform.SetParent(transform, false);
		if (effect.isInited)
		{
			effect.setAlpha(1f);
		}
		effect.gameObject.SetActive(false);
		pool.Push(effect);
	}
}
