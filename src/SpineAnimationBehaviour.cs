/*
 * Wraps a SkeletonAnimation and its MeshRenderer with calls to play, queue, pause, recolor and
 * sort Spine animations. Init must run first: it finds both components and creates the event table
 * that other members use. The state's start, end, complete and event callbacks are hooked once,
 * either in Init or, if the state did not exist yet, in resetAnimation. These callbacks keep
 * isEndOfAnimation current, run onCompleteAnim and dispatch named Spine events to eventAction.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Spine;
using Spine.Unity;

public class SpineAnimationBehaviour : MonoBehaviour {
	[HideInInspector] public Spine.Unity.SkeletonAnimation skeletonAnimation;
	MeshRenderer meshRenderer;
	/// <summary>
	/// Cleared when an animation starts or on resetAnimation; set when one ends.
	/// </summary>
	bool isEndOfAnimation;
	[HideInInspector] public System.Action onCompleteAnim;
	public  bool isInited = false;
	public bool isAutoDisableSpine = false;

    /// <summary>
    /// Maps a Spine event's string form to the action to run; created in Init.
    /// </summary>
    Dictionary<string, UnityAction> eventAction;
	bool eventCallbackInited = false;
	public void changeSortingLayerName(string layername)
	{
		this.meshRenderer.sortingLayerName = layername;
	}

	public void changeSortingOrder(int order)
	{
		this.meshRenderer.sortingOrder = order;
	}

	public int getSortingOrder()
	{
		return this.meshRenderer.sortingOrder;
	}

	public void changeSortingLayer(string layername, int order)
	{
		this.meshRenderer.sortingLayerName = layername;
		this.meshRenderer.sortingOrder = order ;
	}

	void OnStartAnimation(Spine.AnimationState state, int trackIndex)
	{
		this.isEndOfAnimation = false;
	}

	/// <summary>
	/// Runs on every completion, so a looping animation calls onCompleteAnim once per loop.
	/// </summary>
	void OnCompleteAnimation(Spine.AnimationState state, int trackIndex, int loopCount)// loopCount Dùng khi set lặp đi lặp lại animation này
	{
		if (this.onCompleteAnim != null) {
			this.onCompleteAnim.Invoke ();	
		}
	}

	void OnEndAnimation(Spine.AnimationState state, int trackIndex)
	{
		this.isEndOfAnimation = true;

	}

	void OnEventAnimation(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (eventAction.ContainsKey (e.ToString ())) {
			eventAction [e.ToString ()].Invoke ();
		}
	}

    /// <summary>
    /// Dictionary.Add throws on a name already present, so call clearEventAction before registering
    /// a name again.
    /// </summary>
    public void setEventAction(string eventname, UnityAction action) {
        eventAction.Add(eventname, action);
    }

    public void clearEventAction() {
        eventAction.Clear();
    }

	public bool HaveEventAction() {
        return eventAction.Count > 0;
	}

    public bool IsEndOfAnimation()
    {
        return isEndOfAnimation;
    }

    public bool IsEndOfAnimation(string animname)
    {
        // An end from an earlier animation does not count once a different name is current.
        return isEndOfAnimation && animname == skeletonAnimation.AnimationName;
    }

    public string GetAnimName()
    {
        return skeletonAnimation.AnimationName;
    }

    public void setAnim(string animname, bool isLoop, float timeUpdate = 0.0f)
    {
	    // Setting the animation that is already current does not restart it; either way, the
	    // skeleton is advanced by timeUpdate seconds.
	    if (animname != GetAnimName())
	    {
		    skeletonAnimation.SetAnimation(animname, isLoop);    
	    }
        skeletonAnimation.Update(timeUpdate);
	}

    public void addAnim(string animname, bool isLoop)
    {
        skeletonAnimation.state.AddAnimation(0, animname, isLoop, 0.0f); // Thứ tự animation, không để quá 2 cái vì có thể gây tràn
    }

    public void setSkin(string skinname, bool isUpdateInitialSkin = false)
    {
        if (isUpdateInitialSkin)
        {
            skeletonAnimation.initialSkinName = skinname;
        }
        skeletonAnimation.skeleton.SetSkin(skinname);
    }

    public void updateAnimation(float time = 0.0f)
    {
        skeletonAnimation.Update(time);
    }

    public void resetAnimation(bool needReset = true)
    {
        skeletonAnimation.Update(0.0f);
        if (needReset)
        {
            skeletonAnimation.Reset();
        }

		// Hooks the callbacks here only if Init found no animation state, and only once.
		if (!eventCallbackInited && skeletonAnimation.state != null) {

			skeletonAnimation.state.Start += OnStartAnimation;
            skeletonAnimation.state.End += OnEndAnimation;
            skeletonAnimation.state.Complete += OnCompleteAnimation;
			skeletonAnimation.state.Event += OnEventAnimation;
			eventCallbackInited = true;
		}

        isEndOfAnimation = false;
    }

    public void pauseAnimation()
    {
        skeletonAnimation.timeScale = 0.0f;
    }

    public void resumeAnimation()
    {
        skeletonAnimation.timeScale = 1.0f;
    }

    public void setTimeScaleAnimation(float t)
    {
        skeletonAnimation.timeScale = t;
    }

    public void setAnimationSpeed(float speed)
    {
        // Unlike setTimeScaleAnimation, this also updates the skeleton at zero time.
        skeletonAnimation.timeScale = speed;
        skeletonAnimation.Update(0.0f);
    }

    public string getAnimationName()
    {
        return skeletonAnimation.AnimationName;
    }

    public void setAlpha(float a)
    {
        skeletonAnimation.skeleton.a = a;
    }

    public void setColor(float r, float g, float b)
    {
        skeletonAnimation.skeleton.r = r;
        skeletonAnimation.skeleton.g = g;
        skeletonAnimation.skeleton.b = b;
    }

    public void setColor(Color color) {
        skeletonAnimation.skeleton.SetColor(color);
    }

	public virtual void Init () {

        // Repeated calls do nothing, so the culler and the callbacks are added at most once.
        if (this.isInited) return;

        skeletonAnimation = this.transform.GetComponent<Spine.Unity.SkeletonAnimation> ();
		meshRenderer = this.transform.GetComponent<MeshRenderer> ();

        if (skeletonAnimation.state != null) {
		    skeletonAnimation.state.Start += OnStartAnimation;
		    skeletonAnimation.state.End += OnEndAnimation;
		    skeletonAnimation.state.Complete += OnCompleteAnimation;
		    skeletonAnimation.state.Event += OnEventAnimation;
		    eventCallbackInited = true;
        }

        eventAction = new Dictionary<string, UnityAction> ();


        if (isAutoDisableSpine)
        {
            this.transform.gameObject.AddComponent(typeof(SkeletonAnimationCuller));
        }

        this.isInited = true;
    }
}
