using System;
using UnityEngine;

/// <summary>
/// Singleton of a behaviour (managers and screens derive from it). Instance is the one registered
/// in Awake, else the live one in the scene, else a new GameObject named after T holding it. A T
/// that is not a Component (a plain class) gets one shared object from its parameterless
/// constructor. A second copy destroys itself in Awake, unless the first was only made on demand,
/// which then gives way to the scene's own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : class
{
	protected static T _instance;

	private static bool madeOnDemand;

	public static T Instance
	{
		get
		{
			if (IsAlive(_instance))
				return _instance;

			if (!typeof(Component).IsAssignableFrom(typeof(T)))
			{
				_instance = (T)Activator.CreateInstance(typeof(T), true);
				return _instance;
			}

			_instance = FindObjectOfType(typeof(T)) as T;
			if (!IsAlive(_instance))
			{
				GameObject holder = new GameObject(typeof(T).Name);
				_instance = holder.AddComponent(typeof(T)) as T;
				madeOnDemand = true;
			}
			return _instance;
		}
	}

	// Unity's null: a destroyed object compares equal to null.
	protected static bool IsAlive(T value)
	{
		UnityEngine.Object obj = value as UnityEngine.Object;
		return obj is null ? value != null : obj != null;
	}

	protected virtual void Awake()
	{
		T self = this as T;
		if (!IsAlive(_instance) || ReferenceEquals(_instance, self))
		{
			_instance = self;
			return;
		}

		if (madeOnDemand)
		{
			Debug.Log(typeof(T).Name + ": the scene's copy replaces the one made on demand");
			Destroy((_instance as Component).gameObject);
			_instance = self;
			madeOnDemand = false;
			return;
		}

		Debug.Log(typeof(T).Name + ": a second copy is destroyed");
		Destroy(gameObject);
	}

	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(_instance, this as T))
		{
			_instance = null;
			madeOnDemand = false;
		}
	}
}
