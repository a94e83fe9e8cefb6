/*
 * Static helpers that find the camera by its name and switch it on or off from a shared request
 * counter. Each EnableValvitixCamera call is meant to be paired with a DisableValvitixCamera call.
 * UpdateCamera applies the counter again.
 */
using UnityEngine;
using PM.Utils;

/// <summary>
/// Reference-counts requests for the camera named "ValvitixCamera": it is enabled while the count
/// is above zero.
/// </summary>
public class PMCameraControler
{
    /// <summary>
    /// The counter is not clamped. Two Disable calls from 0 leave -2, so two Enable calls bring it
    /// back to 0 with the camera still off, and a third turns it on.
    /// </summary>
    private static int cameraSemafor = 0;

    /// <summary>
    /// The camera is cached after the first successful lookup. While it is null, every call
    /// searches again, for example when the camera is not in the scene yet.
    /// </summary>
    private static Camera valvitixCamera = null;

    public static void UpdateCamera()
    {
        if (valvitixCamera == null)
        {
            valvitixCamera = FindValvitixCamera();
        }

        if (valvitixCamera != null)
        {
            if (cameraSemafor > 0)
            {
                valvitixCamera.enabled = true;
            }
            else
            {
                valvitixCamera.enabled = false;
            }
        }
    }

    public static void EnableValvitixCamera()
    {
        if (valvitixCamera == null)
        {
            valvitixCamera = FindValvitixCamera();
        }
        cameraSemafor++;
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMCameraControler EnableValvitixCamera " + cameraSemafor, PMLogLevel.LOW);
        }
        if (cameraSemafor > 0 && valvitixCamera != null)
        {
            valvitixCamera.enabled = true;
        }
    }

    public static void DisableValvitixCamera()
    {
        if (valvitixCamera == null)
        {
            valvitixCamera = FindValvitixCamera();
        }
        cameraSemafor--;
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMCameraControler DisableValvitixCamera " + cameraSemafor, PMLogLevel.LOW);
        }
        if (cameraSemafor <= 0 && valvitixCamera != null)
        {
            valvitixCamera.enabled = false;
        }
    }

    private static Camera FindValvitixCamera()
    {
        // Camera.allCameras lists only enabled cameras, so a disabled camera can be found again
        // only through the cache. If several cameras share the name, the last one wins.
        var cameras = Camera.allCameras;
        Camera resultCamera = null;
        for (var c = 0; c!=cameras.Length; c++)
        {
            if (cameras[c].name == "ValvitixCamera")
            {
                resultCamera = cameras[c];
            }
        }
        return resultCamera;
    }
}
