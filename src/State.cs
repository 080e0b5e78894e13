/*
 * Base state holding an instance; Execute returns the next state, itself by default.
 */
using UnityEngine;

class State<T>
{
    public virtual State<T> Execute()
    {
        return this;
    }

    public T Instance { get; set; }

    public State(T instance = default)
    {
        Instance = instance;
    }
}
