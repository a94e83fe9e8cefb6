using System.Collections.Generic;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// A traffic line: a lane cars follow or a pavement pedestrians walk, as a row of points, with
	/// the lines it leads on to. A lane that ends at a crossroad names the crossing and the side it
	/// arrives at; the lines leading away name the side they leave from. The line registers with
	/// the TrafficManager, which numbers it (groupId) and has it cache its points in world space.
	/// </summary>
	public class TrafficLineGroup : MonoBehaviour
	{
		public PointType pointType;
		public List<TrafficPointData> points = new List<TrafficPointData>();
		public List<GroupConnection> connections = new List<GroupConnection>();

		/// <summary>
		/// Speed limit on the line, in km/h.
		/// </summary>
		public float maxAllowedSpeed = 50f;

		public TrafficCrossing endCrossing;
		public CrossroadSide incomingSide;
		public CrossroadSide outgoingSide;

		/// <summary>
		/// Cost of the line in a path search.
		/// </summary>
		public float AStarCost { get; set; }

		/// <summary>
		/// Cars or pedestrians on the line now.
		/// </summary>
		public int ObjectsOnGroup { get; set; }

		/// <summary>
		/// Set once the line's spawn points were collected.
		/// </summary>
		public bool CachedForOptional { get; set; }

		public int GroupId { get; private set; }

		private void Awake()
		{
			if (TrafficManager.Instance != null)
			{
				TrafficManager.Instance.RegisterGroup(this);
			}
		}

		private void OnDestroy()
		{
			if (TrafficManager.Instance != null)
			{
				TrafficManager.Instance.UnregisterGroup(this);
			}
		}

		/// <summary>
		/// Numbers the line and works out its points' world positions, headings and lengths.
		/// </summary>
		public void CachePoints(int groupId, TrafficCrossing previousCrossing)
		{
			GroupId = groupId;
			for (int i = 0; i < points.Count; i++)
			{
				TrafficPointData point = points[i];
				point.groupId = groupId;
				point.cachedGlobalPosition = transform.TransformPoint(point.position);
				point.newGroup = i == 0 && previousCrossing != null;
				point.crossing = i == 0 ? previousCrossing : null;
			}

			for (int i = 0; i < points.Count; i++)
			{
				TrafficPointData point = points[i];
				Vector3 heading;
				if (i + 1 < points.Count)
				{
					heading = points[i + 1].cachedGlobalPosition - point.cachedGlobalPosition;
				}
				else if (i > 0)
				{
					heading = point.cachedGlobalPosition - points[i - 1].cachedGlobalPosition;
				}
				else
				{
					heading = transform.forward;
				}
				heading.y = 0f;
				point.cachedGlobalRotation = heading.sqrMagnitude > 0f ? Quaternion.LookRotation(heading).eulerAngles : transform.eulerAngles;
				point.transitionLength = i > 0 ? Vector3.Distance(points[i - 1].cachedGlobalPosition, point.cachedGlobalPosition) : 0f;
			}
		}
	}
}
