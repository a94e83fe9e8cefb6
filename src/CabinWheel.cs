/*
 * While the cabin camera is active, turns the wheel model about its local z axis to follow the
 * car's steering, easing with SmoothDamp.
 */
using UnityEngine;

public class CabinWheel : MonoBehaviour
{
	private CarController _carController;

	private Vector3 rotation;

	private float _zVelo;

	public float maxAngle = 180f;

	public bool inverse;

	public float smooth = 0.5f;

	public float backSmooth = 0.1f;

	private void Awake()
	{
		rotation.x = base.transform.localEulerAngles.x;
		rotation.y = base.transform.localEulerAngles.y;
		_carController = GetComponentInParent<CarController>();
	}

	private void Update()
	{
		if (ParkingGame.Cameras.CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin)
		{
			// Maps steering -1..1 onto -maxAngle..maxAngle. With maxAngle 180, inverse false and
			// steering 0.5: (-0.5+1)/2 = 0.25, which gives -90.
			float targetAngle = Mathf.Lerp((0f - maxAngle) * 1f, maxAngle, (_carController.steering * (inverse ? 1 : (-1)) + 1f) / 2f);
			float smoothTime = smooth;
			// When the target lies toward or past center from the wheel's current side, the return
			// uses backSmooth.
			if ((rotation.z > 0f && rotation.z > targetAngle) || (rotation.z < 0f && rotation.z < targetAngle))
			{
				smoothTime = backSmooth;
			}
			rotation.z = Mathf.SmoothDamp(rotation.z, targetAngle, ref _zVelo, smoothTime);
			if (!float.IsNaN(rotation.z))
			{
				base.transform.localEulerAngles = rotation;
			}
		}
	}
}
