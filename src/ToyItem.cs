using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class ToyItem : MonoBehaviour
{
    #region references
    protected SpineAnimationBehaviour anim;
    #endregion

    #region properties
    protected Quaternion noRotation = Quaternion.Euler(0, 0, 0);
    protected string app = "_Appear";
    protected string dis = "_Disappear";
    protected string idl = "_Idle";
    #endregion
    #region methods
    /// <summary>
    /// The Spine component must be on this object. Sorting uses the bottom edge: y = 2 with scale 1
    /// gives (10 - 1.5) * 100 = 850.
    /// </summary>
    protected virtual void Start()
    {
       
        anim = gameObject.GetComponent<SpineAnimationBehaviour>();
        anim.Init();
        anim.changeSortingOrder((int)((10 - (transform.position.y - transform.localScale.y * 0.5f)) * 100));
    }

    /// <summary>
    /// Trigger something when the cat invokes it and play animation on the next frame
    /// </summary>
    /// <param name="context"></param>
    protected virtual void toyItemEffect(MeowBehaviour context)
    {
        context.removeFindAction();
	}

    protected void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "cat")
        {
            toyItemEffect(col.gameObject.GetComponent<MeowBehaviour>());
        }
    }

    #region animations
    /// <summary>
    /// Appear and stay 
    /// </summary>
    public virtual void playAppearAnim()
    {
    }

    /// <summary>
    /// Idle for a duration
    /// </summary>
    public virtual void playDurationAnim()
    {

    }

    /// <summary>
    /// Leaving an stage and back to its sleeping pose
    /// </summary>
    protected virtual void playDissapearAnim()
    {
     
    }

    /// <summary>
    /// Polls once per frame until the Spine animation ends, then runs the action through
    /// AppManager.SafeCall.
    /// </summary>
    protected IEnumerator WaitTillEndAnim(Action action)
    {
        while (!anim.IsEndOfAnimation())
        {
            yield return null;
        }

        AppManager.SafeCall(action);
    }
    #endregion
    #endregion
}
