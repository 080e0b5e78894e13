/*
 * Recenters a seated VR view by turning and moving the camera rig so that the tracked camera's yaw
 * and horizontal offset are cancelled while its height stays. Recentering runs at start and on the
 * C key or joystick button 7, each time from a coroutine at the end of the frame. A static
 * instance is set by the first component to wake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetView : MonoBehaviour
{
    public static ResetView instance;
    
    [SerializeField] private Transform steamCamera;
    [SerializeField] private Transform cameraRig;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second component destroys only itself, not its GameObject.
            Destroy(this);
        }
    }

    void Start()
    {
        Recenter();
    }

    public void Recenter()
    {
        StartCoroutine(CallRecenter());
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown("joystick button 7"))
        {
            StartCoroutine(CallRecenter());
        }
    }

    public IEnumerator CallRecenter()
    {
        yield return new WaitForEndOfFrame();
        ResetSeatedPos();
    }

    void ResetSeatedPos()
    {
        if(steamCamera != null && cameraRig != null)
        {
            float rotationOffset = steamCamera.rotation.eulerAngles.y;
            // Turning the rig by the negative camera yaw cancels it; a camera yaw of 30° rotates
            // the rig by -30°.
            cameraRig.Rotate(0f, -rotationOffset, 0f);

            // Offset
            Vector3 positionOffset = steamCamera.position - cameraRig.position;
            float currentHeightFromGround = steamCamera.position.y;
            // The rig goes to the negated camera offset plus the camera height: an offset of (1,
            // 1.2, 2) with the camera at height 1.2 gives (-1, 0, -2).
            cameraRig.position = -positionOffset + (Vector3.up*currentHeightFromGround);
            Debug.Log("Seat recentered!");
        }
        else
        {
            Debug.Log("Error: SteamVR objects not found!");
        }
    }

}
