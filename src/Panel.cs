using UnityEngine;

/// <summary>
/// A panel that slides in and out of the screen; state tells whether it is in.
/// </summary>
public class Panel : MonoBehaviour
{
	public enum State
	{
		APPEAR,
		DISAPPEAR,
	}

	public State state = State.DISAPPEAR;

	public virtual void appear()
	{
		state = State.APPEAR;
		gameObject.SetActive(true);
	}

	public virtual void disappear()
	{
		state = State.DISAPPEAR;
		gameObject.SetActive(false);
	}
}
