/*
 * Makes a plain object clickable: mouse press and release invoke touchEvent and releaseEvent, both
 * skipped after disableTouch until enableTouch is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleSpriteButtonBehaviour : MonoBehaviour {
	public UnityEvent touchEvent;
	public UnityEvent releaseEvent;
	private bool IsTouchable = true;
	public void setOnTouch(UnityEngine.Events.UnityAction action)
	{
		this.touchEvent.AddListener (action);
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
