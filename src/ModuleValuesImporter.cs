using UnityEngine;

/// <summary>
/// Marks the object that GUIBehaviour activates at start.
/// </summary>
public class ModuleValuesImporter : MonoBehaviour
{
}
