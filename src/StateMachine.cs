using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finite state machine over a context (a cat). States are added once, one per type, and linked
/// to the machine and context; ChangeState ends the current state and begins the new one (asking
/// for the state already running changes nothing). Update lets the current state reason, then
/// update. A state entered with a duration lasts that many seconds, then the machine goes back to
/// its resting state: the first state added after the initial one.
/// </summary>
public class StateMachine<T>
{
	protected T context;

	private Dictionary<Type, IState<T>> states = new Dictionary<Type, IState<T>>();
	private IState<T> restingState;
	private float stateDuration = -1f;

	public event Action onStateChanged;

	public IState<T> currentState { get; private set; }
	public IState<T> previousState { get; private set; }
	public float elapsedTimeInState { get; private set; }

	public StateMachine(T context, IState<T> initialState)
	{
		this.context = context;
		initialState.SetMachineAndContext(this, context);
		states[initialState.GetType()] = initialState;
		currentState = initialState;
		currentState.Begin();
	}

	public void AddState(IState<T> state)
	{
		state.SetMachineAndContext(this, context);
		states[state.GetType()] = state;
		if (restingState == null)
		{
			restingState = state;
		}
	}

	public R GetState<R>() where R : IState<T>
	{
		IState<T> state;
		return states.TryGetValue(typeof(R), out state) ? (R)state : default(R);
	}

	public bool IsInState<R>() where R : IState<T>
	{
		return currentState is R;
	}

	public void Update(float deltaTime)
	{
		elapsedTimeInState += deltaTime;
		currentState.Reason();
		currentState.UpdateInState(deltaTime);

		if (stateDuration >= 0f && elapsedTimeInState >= stateDuration && restingState != null)
		{
			stateDuration = -1f;
			Enter(restingState);
		}
	}

	public R ChangeState<R>() where R : IState<T>
	{
		IState<T> next;
		if (!states.TryGetValue(typeof(R), out next))
		{
			throw new InvalidOperationException(GetType().Name + ": state " + typeof(R).Name + " was never added (AddState)");
		}

		stateDuration = -1f;
		Enter(next);
		return (R)next;
	}

	/// <summary>
	/// Enters R for duration seconds; afterwards the machine returns to its resting state unless
	/// another state was entered meanwhile.
	/// </summary>
	public R ChangeState<R>(float duration) where R : IState<T>
	{
		R state = ChangeState<R>();
		stateDuration = duration;
		return state;
	}

	private void Enter(IState<T> next)
	{
		if (currentState == next)
		{
			return;
		}

		currentState.End();
		previousState = currentState;
		currentState = next;
		elapsedTimeInState = 0f;
		currentState.Begin();

		if (onStateChanged != null)
		{
			onStateChanged();
		}
	}
}
