/*
 * Pooled flying-heart effect that plays its Spine animation timeLoop times and then returns itself
 * to the pool.
 */
using UnityEngine;

public class EffectHeartFlyBehaviour : MonoBehaviour
{
    #region refs
    [SerializeField] SpineAnimationBehaviour heartAnim;
    #endregion
    #region props
    private int time;
    [SerializeField] int timeLoop = 3;
    #endregion
    private void Awake()
    {
        heartAnim.Init();
    }

    void Start()
    {
        
    }
    public void SetUp(int meowOrder)
    {
        // The count must be reset on each SetUp because pooled instances are reused.
        time = 0;
        heartAnim.changeSortingOrder(meowOrder +3);
        heartAnim.resetAnimation(false);
        // Each completion adds one to time; with timeLoop 3, the third completion sends the object
        // back to the pool.
        heartAnim.onCompleteAnim = () =>
        {
            time++;
            if (time >= timeLoop)
            {
                ReturnToPool();
            }
        };
    }

    void ReturnToPool()
    {
        EffectPool.Instance.returnToPool(gameObject, EffectPool.effectsIndex.heartFly);
    }
}
