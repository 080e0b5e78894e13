using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Setup a level's initial variables/conditions depending on its scene name & settings. Needs to be attached to one
/// gameobject on the first level loaded.
/// </summary>
[ExecuteInEditMode]
public class LevelInitialiaser : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Is this level a vr level?")]
    private bool _VRLevel = false;
    
    [SerializeField]
    [Tooltip("Is this level a the menu?")]
    private bool _menu = false;
    
    [SerializeField]
    [Tooltip("What is the distance the bee should be able to go from the center at maximum.")]
    private float _distanceFromCenter = 3;
    
    void Awake()
    {
       // Set in Awake so other components reading Variables in Start already see this level's
       // values.
       SetVariables();
    }

    private void Start()
    {
        CanvasInitialisation.EnsureCanvasIsUpdated(true);
    }

    private void OnValidate()
    {
        SetVariables();
    }

    private void SetVariables()
    {
        Variables.VRMode = _VRLevel;
        Variables.DistanceFromCenter = _distanceFromCenter;
        Variables.Menu = _menu;
        // The updater may not exist yet in edit mode or early in loading, hence the null check.
        if (Variables.updater != null)
        {
            Variables.updater.FreeModeChanged();
        }
    }
}
