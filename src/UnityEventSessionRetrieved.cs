/*
 * Declares non-generic UnityEvent types, one passing retrieved sessions and one passing an int on
 * failure, so Unity can serialize them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class UnityEventSessionsRetrieved : UnityEvent<List<Session>>
{
    public UnityEventSessionsRetrieved() : base()
    {
        // noop
    }
}

[Serializable]
public class UnityEventSessionsRetrievedFailed : UnityEvent<int>
{
    public UnityEventSessionsRetrievedFailed() : base()
    {
        // noop
    }
}
