/*
 * Spine-based effect that initialises its animation on Start and destroys itself once the
 * animation has finished.
 */
using UnityEngine;
using Spine.Unity;

public class CatEffectSpine : SpineAnimationBehaviour, CatEffect
{
	public void End()
	{
		Destroy(gameObject);
	}

	protected virtual void Start()
    {
        Init();
	}

    protected virtual void Update()
    {
		if (IsEndOfAnimation())
		{
			End();
		}
	}
}
