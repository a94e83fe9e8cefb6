using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Leads a traffic car along the traffic lines: point after point on its line, then on to one
	/// of the lines the line connects to, chosen at random at a crossroad. A car whose light is red
	/// waits at the crossing; a car at the end of the road is taken off the road.
	/// </summary>
	public class TrafficRouteWrapper : RouteWrapperBase
	{
		private TrafficLineGroup currentGroup;
		private int pointIndex;
		private bool waitingForStart;

		public override TrafficPointData GetCurrentPoint()
		{
			return currentGroup != null && pointIndex < currentGroup.points.Count ? currentGroup.points[pointIndex] : null;
		}

		public override TrafficPointData GetNextPoint()
		{
			if (HasNextPoint())
			{
				pointIndex++;
				return currentGroup.points[pointIndex];
			}

			List<GroupConnection> next = GetNextGroups();
			if (next == null || next.Count == 0)
			{
				return GetCurrentPoint();
			}

			if (nextCrossroadDirection < 0 || nextCrossroadDirection >= next.Count)
			{
				nextCrossroadDirection = GetNextCrossroadDirection(next);
			}
			TrafficCrossing crossing = currentGroup.endCrossing;
			EnterGroup(next[nextCrossroadDirection].group);
			currentGroupOnPath++;

			if (crossing != null)
			{
				lastCrossing = crossing;
				crossing.AddCarToCrossRoad(car);
			}
			else
			{
				nextCrossroadDirection = -1;
			}
			return currentGroup.points[pointIndex];
		}

		public override void InitRoute(TrafficPointData pointData, TrafficLineGroup group = null)
		{
			if (group == null && TrafficManager.Instance != null && pointData != null && pointData.groupId >= 0 && pointData.groupId < TrafficManager.Instance.trafficGroups.Count)
			{
				group = TrafficManager.Instance.trafficGroups[pointData.groupId];
			}
			LeaveGroup();
			lastCrossing = null;
			nextCrossroadDirection = -1;
			currentGroupOnPath = 0;
			EnterGroup(group);
			pointIndex = group != null ? Mathf.Max(0, group.points.IndexOf(pointData)) : 0;
		}

		public override bool HasNextPoint()
		{
			return currentGroup != null && pointIndex + 1 < currentGroup.points.Count;
		}

		public override void NoticeRoadEnd()
		{
			if (TrafficManager.Instance != null)
			{
				TrafficManager.Instance.DisableVehicle(car, true);
			}
		}

		public override void OnDisableVehicle()
		{
			if (lastCrossing != null)
			{
				lastCrossing.RemoveCarFromCrossRoad(car);
				lastCrossing = null;
			}
			if (currentGroup != null && currentGroup.endCrossing != null)
			{
				currentGroup.endCrossing.RemoveCarFromCrossRoad(car);
			}
			LeaveGroup();
			nextCrossroadDirection = -1;
			StopWaitingForStart();
		}

		/// <summary>
		/// The car waits for the player: it is let go when the game starts.
		/// </summary>
		public override void SetTriggeredStartEvent()
		{
			if (GameManager.Instance == null)
			{
				car.Triggered = true;
				return;
			}
			if (GameManager.Instance.IsGameStarted)
			{
				car.Triggered = true;
				return;
			}
			if (!waitingForStart)
			{
				waitingForStart = true;
				GameManager.Instance.GameStarted += HandleGameStarted;
			}
		}

		public override Direction GetCrossroadDirection(CrossroadSide nextSide)
		{
			if (currentGroup == null || currentGroup.endCrossing == null)
			{
				return Direction.Straight;
			}
			switch (((int)nextSide - (int)currentGroup.incomingSide + 4) % 4)
			{
				case 2:
					return Direction.Straight;
				case 3:
					return Direction.Right;
				default:
					return Direction.Left;
			}
		}

		/// <summary>
		/// A random way on; it is also taken as the car's choice at the coming crossroad.
		/// </summary>
		public override int GetNextCrossroadDirection(List<GroupConnection> list)
		{
			if (list == null || list.Count == 0)
			{
				return -1;
			}
			nextCrossroadDirection = Random.Range(0, list.Count);
			return nextCrossroadDirection;
		}

		public override List<GroupConnection> GetNextGroups()
		{
			return currentGroup != null ? currentGroup.connections : null;
		}

		public override bool HasNextGroup()
		{
			return currentGroup != null && currentGroup.connections != null && currentGroup.connections.Count > 0;
		}

		/// <summary>
		/// Green when the line does not end at a crossing or its light is green; on red the car
		/// is put in the crossing's queue.
		/// </summary>
		public override bool HasGreenLight()
		{
			if (currentGroup == null || currentGroup.endCrossing == null)
			{
				return true;
			}
			if (currentGroup.endCrossing.IsGreen(currentGroup.incomingSide))
			{
				return true;
			}
			currentGroup.endCrossing.AddWaitingCar(car, currentGroup.incomingSide);
			return false;
		}

		private void OnDestroy()
		{
			StopWaitingForStart();
		}

		private void EnterGroup(TrafficLineGroup group)
		{
			LeaveGroup();
			currentGroup = group;
			pointIndex = 0;
			if (currentGroup != null)
			{
				currentGroup.ObjectsOnGroup++;
				currentGroupObject = currentGroup.gameObject;
			}
		}

		private void LeaveGroup()
		{
			if (currentGroup != null)
			{
				currentGroup.ObjectsOnGroup = Mathf.Max(0, currentGroup.ObjectsOnGroup - 1);
			}
			currentGroup = null;
			currentGroupObject = null;
		}

		private void HandleGameStarted()
		{
			StopWaitingForStart();
			car.Triggered = true;
		}

		private void StopWaitingForStart()
		{
			if (waitingForStart && GameManager.Instance != null)
			{
				GameManager.Instance.GameStarted -= HandleGameStarted;
			}
			waitingForStart = false;
		}
	}
}
