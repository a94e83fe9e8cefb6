using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Records where a body (the player's vehicle, a trailer) was and how it moved, and puts it
	/// back there while the game is rewound: the pose between two frames is interpolated and the
	/// motion of the frame reached is given back when the rewind ends.
	/// </summary>
	public class RigidbodyStateRecorder : IntervalFrameRecorder<RigidbodyStateRecord>
	{
		private RigidbodyState rigidbodyState;
		private Rigidbody body;
		private RigidbodyStateRecord lastApplied;

		public override IObjectState ObjectState { get { return rigidbodyState; } }

		public override RigidbodyStateRecord[] Records { get { return rigidbodyState != null ? rigidbodyState.records : null; } }

		protected override void Awake()
		{
			recordInterval = 0.1f;
			body = GetComponent<Rigidbody>();
			base.Awake();
		}

		public override void InitObject(float bufferLengthSeconds)
		{
			base.InitObject(bufferLengthSeconds);
			rigidbodyState = new RigidbodyState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
		}

		public override void StopRewind(float time)
		{
			base.StopRewind(time);
			if (body != null && lastApplied != null)
			{
				body.velocity = lastApplied.velocity;
				body.angularVelocity = lastApplied.angularVelocity;
			}
			lastApplied = null;
		}

		protected override void SetObjectState(RigidbodyStateRecord record, RigidbodyStateRecord recordNext, float interpolationProgress)
		{
			lastApplied = record;
			if (recordNext != null)
			{
				transform.position = Vector3.Lerp(record.position, recordNext.position, interpolationProgress);
				transform.rotation = Quaternion.Slerp(record.rotation, recordNext.rotation, interpolationProgress);
			}
			else
			{
				transform.position = record.position;
				transform.rotation = record.rotation;
			}
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}

		protected override void SetRecordValue(float time, ref RigidbodyStateRecord record)
		{
			record.SetRecordValue(time, transform, body);
		}
	}
}
