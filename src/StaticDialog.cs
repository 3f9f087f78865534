using UnityEngine;

/// <summary>
/// A dialog of which one is open at a time: Instance is the open one; the dialog clears it when
/// it goes away.
/// </summary>
public class StaticDialog<T> : Dialog where T : StaticDialog<T>
{
	public static T Instance;

	protected override void Awake()
	{
		base.Awake();
		Instance = (T)this;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
