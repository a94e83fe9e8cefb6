using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// Editor helper for laying out routes: each TGroup below it is a route, the TPoint objects
	/// below a group are its points in order; the routes are drawn as lines between the points.
	/// </summary>
	[ExecuteInEditMode]
	public class ControlPointPlotterEditor<TGroup, TPoint> : MonoBehaviour where TGroup : Component where TPoint : Component
	{
		public Color lineColor = Color.yellow;

		private void OnDrawGizmos()
		{
			foreach (TGroup group in GetComponentsInChildren<TGroup>())
			{
				TPoint[] points = group.GetComponentsInChildren<TPoint>();
				for (int i = 1; i < points.Length; i++)
				{
					Debug.DrawLine(points[i - 1].transform.position, points[i].transform.position, lineColor);
				}
			}
		}
	}
}
