/*
 * Each Execute runs the current state and keeps the one it returns; null stops.
 */
using UnityEngine;

class StateHandler<T>
{
    public State<T> _currentState;


    public StateHandler(State<T> initialState)
    {
        _currentState = initialState;
    }

    public virtual void Execute()
    {
        if(_currentState != null)
        {
            _currentState = _currentState.Execute();
        }
    }

}
