using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// Marks the field holding a waypoint's place in its route, shown as such in the inspector.
	/// </summary>
	public class WaypointIndexAttribute : PropertyAttribute
	{
	}
}
