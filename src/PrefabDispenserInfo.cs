using UnityEngine;

/// <summary>
/// A prefab that PrefabDispenser may place, with its weight and the ranges its placement is drawn
/// from.
/// </summary>
[System.Serializable]
public class PrefabDispenserInfo
{
    public GameObject Prefab;
    public float ProbabilityOfSpawn = 1;
    public Vector3 MinPosition;
    public Vector3 MaxPosition;
    /// <summary>Euler angles.</summary>
    public Vector3 MinRotation;
    public Vector3 MaxRotation;
    public Vector3 MinScale = Vector3.one;
    public Vector3 MaxScale = Vector3.one;
}
