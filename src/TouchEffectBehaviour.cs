/*
 * Touch effect that calls nearby cats to the touched point. Awake initialises the Spine animation.
 * When a cat's trigger enters while the cat is walking, wandering, standing or running to a
 * target, the cat heads to this spot and switches to stand on arrival. Cats in any other state are
 * ignored.
 */
using UnityEngine;

public class TouchEffectBehaviour : MonoBehaviour
{
    #region reference
    public SpineAnimationBehaviour spine;
    #endregion

    private void Awake()
    {
        spine.Init();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("cat"))
        {
            MeowBehaviour meow = collision.GetComponent<MeowBehaviour>();
            if (meow.meowState == MeowState.Walk || meow.meowState == MeowState.Wander || meow.meowState == MeowState.Stand || meow.meowState == MeowState.RunToTarget)
            {
                // Confident cats walk over with MoveTo, Affectionate cats run with 1.6 as the last
                // argument, and every other cat runs with 2.3.
                if (meow.GetLoveMaster() == LoveMaster.Confident)
                {
                    meow.MoveTo(transform.position,
                    () =>
                    {
                        meow.GetStateMachine().ChangeState<MeowStandState>();
                    },1f,0);
                }
                else if ( meow.GetLoveMaster() == LoveMaster.Affectionate)
                {
                    meow.RunTo(transform.position,
                    () =>
                    {
                        meow.GetStateMachine().ChangeState<MeowStandState>();
                    }, 1f, 1.6f);
                }
                else
                {
                    meow.RunTo(transform.position,
                    () =>
                    {
                        meow.GetStateMachine().ChangeState<MeowStandState>();
                    }, 1f, 2.3f);
                }
            }
        }
    }
}
