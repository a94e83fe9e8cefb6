/*
 * Turns this object every frame to face the car camera's position. Frames where the camera manager
 * or its car camera is not set are skipped.
 */
using ParkingGame.Cameras;
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    #region Fields	

    private Vector3 cameraPosition;

    #endregion

    #region Methods

    void Start()
    {
    }

    void Update()
    {
        if (CameraSettingsManager.Instance != null && CameraSettingsManager.Instance.CarCamera != null) {
            cameraPosition = CameraSettingsManager.Instance.CarCamera.transform.position;
            transform.LookAt(cameraPosition);
        }
    }

    #endregion
}
