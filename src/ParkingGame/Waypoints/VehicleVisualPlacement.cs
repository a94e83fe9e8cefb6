using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The outlines of a parking spot, fitted to the loaded vehicle: the cab outline takes the
	/// cab's length and width, each trailer outline the size of its trailer and its place behind
	/// the cab; outlines for trailers the vehicle does not have are hidden. pointerArrow shows the
	/// way into the spot.
	/// </summary>
	public class VehicleVisualPlacement : MonoBehaviour
	{
		public GameObject vehiclePlacement;
		public GameObject cabOutline;
		public GameObject[] trailerOutlines = new GameObject[0];
		public GameObject pointerArrow;

		private bool subscribed;

		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded += FitToVehicle;
				subscribed = true;
				if (GameManager.Instance.VehicleSize != null)
				{
					FitToVehicle();
				}
			}
		}

		private void OnDestroy()
		{
			if (subscribed && GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= FitToVehicle;
			}
		}

		private void FitToVehicle()
		{
			VehicleSize size = GameManager.Instance.VehicleSize;
			if (size == null)
			{
				return;
			}

			if (cabOutline != null)
			{
				Fit(cabOutline.transform, size.cabBounds, size.cabBounds.center);
			}

			int trailerCount = size.trailersBounds != null ? size.trailersBounds.Length : 0;
			for (int i = 0; trailerOutlines != null && i < trailerOutlines.Length; i++)
			{
				if (trailerOutlines[i] == null)
				{
					continue;
				}
				bool used = i < trailerCount;
				trailerOutlines[i].SetActive(used);
				if (used)
				{
					Fit(trailerOutlines[i].transform, size.trailersBounds[i], size.trailersBounds[i].center);
				}
			}
		}

		private void Fit(Transform outline, Bounds bounds, Vector3 center)
		{
			Vector3 scale = outline.localScale;
			scale.x = bounds.size.x;
			scale.z = bounds.size.z;
			outline.localScale = scale;
			Vector3 position = outline.localPosition;
			position.x = center.x;
			position.z = center.z;
			outline.localPosition = position;
		}
	}
}
