using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A bus stop on the route. When it is the active waypoint and the bus stands still in it, the
	/// arrival is rated (on time before the comfort points' NextBusStopTime, late after it), the
	/// doors open and the bus-stop cutscene plays. targetTime is the time allowed to get here from
	/// the previous stop.
	/// </summary>
	public class BusStop : Waypoint
	{
		public float targetTime = 60f;
		public float stopVelocity = 0.22f;

		private bool vehicleInside;
		private bool arrived;

		/// <summary>
		/// Counts this stop as served, so the route moves on to the next stop.
		/// </summary>
		public void ActivateNextBusStop()
		{
			base.VisitWaypoint();
		}

		/// <summary>
		/// Starts the clock for the next stop: it should be reached within its target time.
		/// </summary>
		public void ResetTargeTime()
		{
			if (ComfortPoints.Instance == null || GameManager.Instance == null)
			{
				return;
			}
			BusStop next = WaypointManager.Instance != null ? WaypointManager.Instance.ActiveWaypoint as BusStop : null;
			float time = next != null ? next.targetTime : targetTime;
			ComfortPoints.Instance.NextBusStopTime = GameManager.Instance.ElapsedTime + time;
		}

		public override void VisitWaypoint()
		{
			vehicleInside = true;
		}

		public override void ResetObjectState()
		{
			base.ResetObjectState();
			vehicleInside = false;
			arrived = false;
		}

		private void OnTriggerExit(Collider collider)
		{
			if (collider.gameObject.layer == vehicleLayer)
			{
				vehicleInside = false;
			}
		}

		private void Update()
		{
			if (arrived || !vehicleInside || IsVisited || GameManager.Instance == null || !GameManager.Instance.IsGameStarted)
			{
				return;
			}
			if (WaypointManager.Instance == null || WaypointManager.Instance.ActiveWaypoint != this || ComfortPoints.Instance == null)
			{
				return;
			}
			if (GameManager.Instance.Vehicle == null || GameManager.Instance.Vehicle.Velocity >= stopVelocity)
			{
				return;
			}

			arrived = true;
			if (GameManager.Instance.ElapsedTime <= ComfortPoints.Instance.NextBusStopTime || ComfortPoints.Instance.NextBusStopTime <= 0f)
			{
				ComfortPoints.Instance.IncreasePoints(ComfortPoints.ComfortPointsType.Waypoint);
			}
			else
			{
				ComfortPoints.Instance.DecreasePoints(ComfortPoints.ComfortPointsType.Waypoint);
			}
			if (ComfortPoints.Instance.ChangeDoorButton != null)
			{
				ComfortPoints.Instance.ChangeDoorButton.DoorsOpened = true;
			}
			ComfortPoints.Instance.StartBussStopCutscene();
		}
	}
}
