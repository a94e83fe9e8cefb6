using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Keeps a GUI object over a point of the world: every frame the target (plus the offset for
	/// the cabin or the outside camera) is projected through the world camera and placed at the
	/// same spot of the GUI camera, guiCamDepthOffset in front of it. With scaleWithDistance the
	/// object shrinks as the point gets farther away; it hides while the point is behind the
	/// camera.
	/// </summary>
	public class TranslatePosition : MonoBehaviour
	{
		public Camera guiCam;
		public Camera worldCam;
		public Transform worldTarget;
		public Vector3 targetOffsetCabCam;
		public Vector3 targetOffsetOutsideCam;
		public bool scaleWithDistance;
		public float guiCamDepthOffset;
		public float referenceDistance = 20f;

		private Vector3 initialScale;

		private void Start()
		{
			initialScale = transform.localScale;
		}

		private void LateUpdate()
		{
			if (guiCam == null || worldCam == null || worldTarget == null)
			{
				return;
			}

			bool cabin = CameraSettingsManager.Instance != null && CameraSettingsManager.Instance.CurrentCamType == CameraType.Cabin;
			Vector3 worldPoint = worldTarget.position + (cabin ? targetOffsetCabCam : targetOffsetOutsideCam);
			Vector3 viewportPoint = worldCam.WorldToViewportPoint(worldPoint);
			bool inFront = viewportPoint.z > 0f;

			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(inFront);
			}
			if (!inFront)
			{
				return;
			}

			transform.position = guiCam.ViewportToWorldPoint(new Vector3(viewportPoint.x, viewportPoint.y, guiCamDepthOffset));

			if (scaleWithDistance)
			{
				float distance = Vector3.Distance(worldCam.transform.position, worldPoint);
				float scale = distance > 0f ? Mathf.Clamp(referenceDistance / distance, 0.2f, 1f) : 1f;
				transform.localScale = initialScale * scale;
			}
		}
	}
}
