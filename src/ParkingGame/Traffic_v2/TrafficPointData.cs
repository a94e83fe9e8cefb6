using System;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// One point of a traffic line. position is local to the line; the line caches the world
	/// position, the heading toward the next point (euler angles) and the length of the way from
	/// the previous point. A curved transition bends through curvePoint1 (and curvePoint2 for a
	/// cubic curve). The first point after a crossroad has newGroup set and names the crossing.
	/// </summary>
	[Serializable]
	public class TrafficPointData
	{
		public Vector3 position;
		public Vector3 curvePoint1;
		public Vector3 curvePoint2;
		public TransitionType transitionType;

		[NonSerialized]
		public Vector3 cachedGlobalPosition;
		[NonSerialized]
		public Vector3 cachedGlobalRotation;
		[NonSerialized]
		public float transitionLength;
		[NonSerialized]
		public int groupId;
		[NonSerialized]
		public bool newGroup;
		[NonSerialized]
		public TrafficCrossing crossing;
	}
}
