/*
 * Edit-mode component that only stores a base name string, defaulting to Waypoint.
 */
using UnityEngine;

namespace ParkingGame.Waypoints
{
	[ExecuteInEditMode]
	public class WaypointEditor: MonoBehaviour
	{
		public string baseName = "Waypoint";
	}
}
