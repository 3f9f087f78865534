using UnityEngine;

/// <summary>
/// Base of the puzzle's combo effects (Spine animations the EffectController pools): Awake sets the
/// animation up, Update drives the effect, free puts it away when it is done.
/// </summary>
public class EffectBehaviour : SpineAnimationBehaviour
{
	public virtual void Awake()
	{
		Init();
	}

	protected virtual void Update()
	{
	}

	protected virtual void free()
	{
		gameObject.SetActive(false);
	}
}
