/*
 * Empty component with no members that also runs in edit mode.
 */
using UnityEngine;

namespace ParkingGame.Waypoints
{
	[ExecuteInEditMode]
	public class WaypointGroupEditor : MonoBehaviour
	{
	}
}
