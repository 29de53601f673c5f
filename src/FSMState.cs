using System;

/// <summary>
/// One state of a FiniteStateMachine. The machine sets entity when the state is registered;
/// Enter runs on switching in, Execute once per machine Update while current, Exit on switching
/// out.
/// </summary>
[Serializable]
public abstract class FSMState<TEntity, TState> {
    /// <summary>
    /// Owner of the machine. Not serialized, so a cloned creature gets its own owner from its own
    /// machine rather than the prefab's.
    /// </summary>
    [NonSerialized]
    public TEntity entity;

    public abstract TState StateID { get; }

    public virtual void Enter() { }

    public virtual void Execute() { }

    public virtual void Exit() { }
}
