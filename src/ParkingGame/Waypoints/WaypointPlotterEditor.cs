/*
 * Binds the control-point plotter base type to the waypoint group and waypoint editor components.
 */
using UnityEngine;

namespace ParkingGame.Waypoints
{
	public class WaypointPlotterEditor : ControlPointPlotterEditor<WaypointGroupEditor, WaypointEditor>
	{
	}
}
