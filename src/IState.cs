using UnityEngine;

public class IState<T> {
    /// <summary>
    /// Machine owns the state
    /// </summary>
    protected StateMachine<T> machine;

    /// <summary>
    /// Contextual type specified by arbitrary type passed in setup
    /// </summary>
    protected T context;

    /// <summary>
    /// The machine calls this before the state is used. onInitialized runs only after both machine
    /// and context are set.
    /// </summary>
    internal void SetMachineAndContext(StateMachine<T> machine, T context) {
        this.machine = machine;
        this.context = context;

        onInitialized();
    }

    public virtual void onInitialized() { }	// State is linked to a machine and context

    public virtual void Begin() { }				// State is active

    public virtual void Reason() { }			// Evaluate state parameters

    public virtual void UpdateInState(float deltaTime) { }			// Behavior to execute while state is active

    public virtual void End() { }				// State is no longer active
}

public class IStateEffect<T> :IState<T>
{
    /// <summary>
    /// Shortest and longest time the state stays alive by default, in seconds; stateDuration is
    /// the time it stays this run.
    /// </summary>
    protected float stateDurationMin;
    protected float stateDurationMax;
    protected float stateDuration;

    /// <summary>
    /// This constructor leaves every duration at zero.
    /// </summary>
    public IStateEffect()
    {

    }

    /// <summary>
    /// The key must exist in effectDuration. Only stateDuration is set here, not the min and max.
    /// </summary>
    public IStateEffect(string state)
    {
        this.stateDuration = GameModel.Instance.effectDuration[state];
    }
}
