/*
 * On Awake, caps the frame rate at 30 and, when checkForTestSlowDevice is set, pulls the camera's
 * far clip plane in to 1200.
 */
using UnityEngine;

public class CameraQualitySettings : MonoBehaviour
{
	public bool checkForTestSlowDevice;

	private void Awake()
	{
		if (IsDevideSlow())
		{
			base.gameObject.GetComponent<Camera>().farClipPlane = 1200f;
		}
		Application.targetFrameRate = 30;
	}

	private bool IsDevideSlow()
	{
		return checkForTestSlowDevice;
	}
}
