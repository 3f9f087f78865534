/*
 * Base cat effect whose End destroys the game object it sits on.
 */
using UnityEngine;

public class CatEffectAnimator : MonoBehaviour, CatEffect
{
    public virtual void End()
    {
        Destroy(gameObject);
    }
}
