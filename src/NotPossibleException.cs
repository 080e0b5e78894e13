using System;
using System.Runtime.Serialization;
using UnityEngine;


/// <summary>
/// Exception for something that may be expected, but cant be implemented directly.
/// </summary>
[Serializable]
public class NotPossibleException : Exception
{
	#region Constructors
	public NotPossibleException()
	{
	}

	public NotPossibleException(string message) : base(message)
	{
	}

	public NotPossibleException(string message, Exception inner) : base(message, inner)
	{
	}

	protected NotPossibleException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
	#endregion
}
