/*
 * Animation-event helper that returns an effect to the pool selected by index, or hides it.
 */
using UnityEngine;

public class ReturnPoolAnimEvent : MonoBehaviour
{
    public EffectPool.effectsIndex index;

    /// <summary>
    /// If the component has a parent, the parent is returned or hidden, so it can sit on a child of
    /// the pooled object.
    /// </summary>
    public void ReturnToPool()
    {
        if (transform.parent != null)
        {
            EffectPool.Instance.returnToPool(transform.parent.gameObject, index);
        }
        else
        {
            EffectPool.Instance.returnToPool(gameObject, index);
        }
    }

    public void Hide()
    {
        if (transform.parent != null)
        {
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }
}
