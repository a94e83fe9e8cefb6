using ParkingGame.Traffic_v2;
using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Records where a pedestrian walked and puts it back there while the game is rewound. Its
	/// buffer is emptied whenever the pedestrians are spawned anew.
	/// </summary>
	public class PedestrianStateRecorder : IntervalFrameRecorder<RigidbodyStateRecord>
	{
		private RigidbodyState pedestrianState;
		private PedestrianBehaviour pedestrian;
		private Rigidbody body;

		public override IObjectState ObjectState { get { return pedestrianState; } }

		public override RigidbodyStateRecord[] Records { get { return pedestrianState != null ? pedestrianState.records : null; } }

		protected override void Awake()
		{
			InitVariables();
			if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
			{
				base.Awake();
			}
		}

		/// <summary>
		/// Finds the pedestrian and its body again.
		/// </summary>
		public void InitVariables()
		{
			pedestrian = GetComponentInChildren<PedestrianBehaviour>(true);
			body = GetComponent<Rigidbody>();
		}

		/// <summary>
		/// Forgets every frame recorded so far.
		/// </summary>
		public void RestartClear()
		{
			InitObject(BufferLengthSeconds);
		}

		public override void InitObject(float bufferLengthSeconds)
		{
			base.InitObject(bufferLengthSeconds);
			pedestrianState = new RigidbodyState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
		}

		public override void RecordFrame(float time)
		{
			if (pedestrian != null)
			{
				base.RecordFrame(time);
			}
		}

		protected override void SetObjectState(RigidbodyStateRecord record, RigidbodyStateRecord recordNext, float interpolationProgress)
		{
			Transform target = pedestrian != null ? pedestrian.transform : transform;
			if (recordNext != null)
			{
				target.position = Vector3.Lerp(record.position, recordNext.position, interpolationProgress);
				target.rotation = Quaternion.Slerp(record.rotation, recordNext.rotation, interpolationProgress);
			}
			else
			{
				target.position = record.position;
				target.rotation = record.rotation;
			}
		}

		protected override void SetRecordValue(float time, ref RigidbodyStateRecord record)
		{
			Transform target = pedestrian != null ? pedestrian.transform : transform;
			record.SetRecordValue(time, target, body);
		}
	}
}
