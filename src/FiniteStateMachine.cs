using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one state object per id and runs the current one. Switching calls Exit on the old state
/// and Enter on the new; switching to the state already current does nothing.
/// </summary>
public class FiniteStateMachine<TEntity, TState> {
    private readonly TEntity _entity;
    private readonly Dictionary<TState, FSMState<TEntity, TState>> _states = new Dictionary<TState, FSMState<TEntity, TState>>();
    private FSMState<TEntity, TState> _currentState;

    public FiniteStateMachine(TEntity entity) {
        _entity = entity;
    }

    /// <summary>
    /// A second state with the same id replaces the first.
    /// </summary>
    public void RegisterState(FSMState<TEntity, TState> state) {
        state.entity = _entity;
        _states[state.StateID] = state;
    }

    /// <summary>
    /// An id with no registered state is logged and the current state is kept.
    /// </summary>
    public void ChangeState(TState stateID) {
        FSMState<TEntity, TState> state;
        if(!_states.TryGetValue(stateID, out state)) {
            Debug.LogWarning("FSM: state " + stateID + " is not registered");
            return;
        }
        ChangeState(state);
    }

    public void ChangeState(FSMState<TEntity, TState> newState) {
        if(newState == null || newState == _currentState) {
            return;
        }
        var oldState = _currentState;
        // The new state is current before Exit and Enter run, so a switch made from inside them
        // starts from the right state.
        _currentState = newState;
        if(oldState != null) {
            oldState.Exit();
        }
        if(_currentState == newState) {
            newState.Enter();
        }
    }

    /// <summary>
    /// The default id (the enum's first value) while no state is current.
    /// </summary>
    public TState GetCurrentState() {
        return _currentState == null ? default(TState) : _currentState.StateID;
    }

    public void Update() {
        if(_currentState != null) {
            _currentState.Execute();
        }
    }
}
