using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// What the traffic knows of a car moving in it: where it is, whether it brakes, whether it
	/// waits at or drives through a crossroad and which way it turns there. frontStopOffset is the
	/// distance from the car's position to its front, where it keeps its stopping gap.
	/// </summary>
	public class TrafficClientBase : MonoBehaviour
	{
		public float frontStopOffset = 2.5f;

		public bool Braking { get; set; }

		public Vector3 CarPosition { get; set; }

		public Transform CarTransform { get; private set; }

		public bool WaitingOnCrossroad { get; set; }

		public bool OnCrossroad { get; set; }

		public Direction CarTurnDirection { get; set; }

		protected virtual void Awake()
		{
			CarTransform = transform;
			CarPosition = transform.position;
			CarTurnDirection = Direction.None;
		}
	}
}
