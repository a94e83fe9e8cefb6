using System.Collections;
using UnityEngine;

/// <summary>
/// Sizes the plugin manager's overlay camera "ValvitixCamera" to the screen: one world unit is one
/// screen pixel, so overlays can be placed and scaled in pixels.
/// </summary>
public class ValvitixCameraScript : MonoBehaviour
{
	private const string cameraName = "ValvitixCamera";

	private static ValvitixCameraScript instance;

	private void Awake()
	{
		instance = this;
		RecalculateCameraSizeNow();
	}

	/// <summary>
	/// Waits a frame first, because a new resolution only shows in Screen after the frame ends.
	/// </summary>
	public static void RecalculateCameraSize()
	{
		CoroutineHost.HostCoroutine(RecalculateAfterFrame());
	}

	public static void RecalculateCameraSizeNow()
	{
		Camera valvitixCamera = FindValvitixCamera();
		if (valvitixCamera != null)
		{
			valvitixCamera.orthographic = true;
			valvitixCamera.orthographicSize = Screen.height / 2f;
		}
	}

	private static IEnumerator RecalculateAfterFrame()
	{
		yield return null;
		RecalculateCameraSizeNow();
	}

	private static Camera FindValvitixCamera()
	{
		if (instance != null && instance.GetComponent<Camera>() != null)
		{
			return instance.GetComponent<Camera>();
		}
		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; i++)
		{
			if (cameras[i].name == cameraName)
			{
				return cameras[i];
			}
		}
		return null;
	}
}
