/*
 * Pooled heart-balloon effect built from two Spine layers that returns itself to the pool when the
 * balloon animation finishes.
 */
using UnityEngine;

public class EffectHeartBalloonBehaviour : MonoBehaviour
{
    [SerializeField] SpineAnimationBehaviour balloon;
    [SerializeField] SpineAnimationBehaviour heart;
    
    private void Awake()
    {
        Init();
    }

    void Init()
    {
        balloon.Init();
        heart.Init();
    }

    private void Start()
    {
      
    }

    /// <summary>
    /// Puts the heart above the cat and the balloon below it: a cat order of 500 gives the heart
    /// 503 and the balloon 497.
    /// </summary>
    void SetSortingOrder(int meowOrder)
    {
        heart.changeSortingOrder(meowOrder + 3);
        balloon.changeSortingOrder(meowOrder - 3);
	}

    public void SetUp(int meowOrder)
    {
        SetSortingOrder(meowOrder);
        balloon.resetAnimation(false);
        balloon.setAnim("Candy_Baloon_Bot",false);
        heart.resetAnimation(false);
        heart.setAnim("Candy_Balloon_Top",false);
        // Assigning the handler with = replaces the one from an earlier SetUp, so a reused
        // instance returns to the pool only once per run.
        balloon.onCompleteAnim = () =>
        {
            ReturnToPool();
        };
	}

    void ReturnToPool()
    {
        EffectPool.Instance.returnToPool(gameObject,EffectPool.effectsIndex.heartBalloon);
    }
}
