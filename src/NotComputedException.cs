using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

/// <summary>
/// Locally thrown excpetion when an expression was not yet computed while being required.
/// </summary>
[Serializable]
public class NotComputedException : Exception
{
    public NotComputedException() { }

    public NotComputedException(string message)
        : base(message) { }

    public NotComputedException(string message, Exception inner)
        : base(message, inner) { }

    /// <summary>
    /// Serialization constructor required by the Serializable pattern for exceptions.
    /// </summary>
    protected NotComputedException(
        SerializationInfo info,
        StreamingContext context)
        : base(info, context) { }
}
