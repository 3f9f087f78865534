/*
 * Turns a Spine-animated object into a button: Start runs the base Init, and mouse press and
 * release invoke touchEvent and releaseEvent unless disableTouch has been called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleSpineButtonBehaviour : SpineAnimationBehaviour {
	public UnityEvent touchEvent;
	public UnityEvent releaseEvent;
	private bool IsTouchable = true;
	public void setOnTouch(UnityEngine.Events.UnityAction action)
	{
		this.touchEvent.AddListener (action);
	}

	void Start()
	{
		this.Init ();

	}

	void OnMouseDown()
	{
		if (this.IsTouchable)
			this.touchEvent.Invoke ();
	}

	void OnMouseUp()
	{
		if (this.IsTouchable)
			this.releaseEvent.Invoke ();
	}
	
	public void disableTouch()
	{
		this.IsTouchable = false;
	}
	public void enableTouch()
	{
		this.IsTouchable = true;
	}
}
