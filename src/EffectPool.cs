using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the cats' effect objects (smoke, hearts, talk bubbles, potion auras...). An effect is
/// made from its prefab, Resources prefabs/effects/&lt;effectsIndex name&gt; (a bare object when there
/// is none), handed out active, and parked inactive under the pool when returned.
/// </summary>
public class EffectPool : MonoSingleton<EffectPool>
{
	public const string PREFAB_PATH = "prefabs/effects/";

	public enum effectsIndex
	{
		smoke,
		chilli,
		exotic,
		underExotic,
		Rabbit,
		spring,
		flower,
		heartFly,
		heartBalloon,
		eat,
		notice,
		ignore,
		dirtyCat,
		groomService,
		BathService,
		beg,
		dare,
		dust,
		springDust,
		fallDust,
		winterDust,
		talkAlone,
		talkText,
		talkTextLeft,
		sleep,
	}

	private Dictionary<effectsIndex, List<GameObject>> pooled = new Dictionary<effectsIndex, List<GameObject>>();

	public GameObject getFromPool(effectsIndex index)
	{
		List<GameObject> free = FreeList(index);
		free.RemoveAll(o => o == null);
		GameObject effect;
		if (free.Count > 0)
		{
			effect = free[0];
			free.RemoveAt(0);
			effect.transform.SetParent(null);
			effect.transform.position = Vector3.zero;
			effect.transform.rotation = Quaternion.identity;
		}
		else
		{
			GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + index);
			effect = prefab != null ? Instantiate(prefab) : new GameObject();
			effect.name = index.ToString();
		}

		effect.SetActive(true);
		return effect;
	}

	public void returnToPool(GameObject effect, effectsIndex index)
	{
		if (effect == null)
		{
			return;
		}

		effect.SetActive(false);
		effect.transform.SetParent(transform);
		List<GameObject> free = FreeList(index);
		if (!free.Contains(effect))
		{
			free.Add(effect);
		}
	}

	private List<GameObject> FreeList(effectsIndex index)
	{
		List<GameObject> free;
		if (!pooled.TryGetValue(index, out free))
		{
			free = new List<GameObject>();
			pooled.Add(index, free);
		}
		return free;
	}
}
