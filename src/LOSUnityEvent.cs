using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Unity event specialized for a float FrameData.
/// </summary>
[Serializable]
public class UnityEventFloat : UnityEvent<float>
{ }

/// <summary>
/// Unity event specialized for an integer FrameData.
/// </summary>
[Serializable]
public class UnityEventInt : UnityEvent<int>
{ }

/// <summary>
/// Unity event specialized for a boolean FrameData.
/// </summary>
[Serializable]
public class UnityEventBool : UnityEvent<bool>
{ }

/// <summary>
/// Unity event specialized for a GameObject FrameData.
/// </summary>
[Serializable]
public class UnityEventGameObject : UnityEvent<GameObject>
{ }

/// <summary>
/// Unity event specialized for a Vector2 FrameData
/// </summary>
[Serializable]
public class UnityEventVector2 : UnityEvent<Vector2>
{ }

/// <summary>
/// Unity event specialized for a Vector3 FrameData
/// </summary>
[Serializable]
public class UnityEventVector3 : UnityEvent<Vector3>
{ }

/// <summary>
/// Unity event specialized for a ReadOnlyCollection containing LOS.Result FrameData.
/// </summary>
[Serializable]
public class UnityEventReadOnlyResults : UnityEvent<ReadOnlyCollection<LOS.Result>>
{ }

/// <summary>
/// Unity event specialized for a dictionary containing a key associated to an angle and it's value to a related capability in meter.
/// </summary>
[Serializable]
public class UnityEventPatientCapability : UnityEvent<Dictionary<int, float> >
{ }
