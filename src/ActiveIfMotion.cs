/*
 * Mirrors the motion manager's isActive flag onto a list of GameObjects. It polls the flag every
 * frame and activates or deactivates the whole list only when the flag differs from the last value
 * it applied.
 */
using UnityEngine;

public class ActiveIfMotion : MonoBehaviour
{
    [SerializeField, Tooltip("Gameobjects to (dis)activates when the Motion changes its activation status")]
    private System.Collections.Generic.List<GameObject> _goToEnableIfMotion = new System.Collections.Generic.List<GameObject>();
    private bool _previouslyActive;
    void Awake()
    {
        // _previouslyActive starts false, so every listed object is switched off here until the
        // manager reports active.
        MotionActivationChanged(_previouslyActive);
    }

    private void Update()
    {
        if (SolviraDevelopment.PlatformPackage.MotionVR.MotionVR_Manager.instance.isActive != _previouslyActive)
        {
            MotionActivationChanged(SolviraDevelopment.PlatformPackage.MotionVR.MotionVR_Manager.instance.isActive);
        }
    }

    private void MotionActivationChanged(bool newValue)
    {
        _previouslyActive = newValue;
        foreach (GameObject go in _goToEnableIfMotion)
        {
            go.SetActive(newValue);
        }
    }
}
