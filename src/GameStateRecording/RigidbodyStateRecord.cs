using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Pose and motion of a body at one frame, and whether its object was active.
	/// </summary>
	public class RigidbodyStateRecord : IFrameRecord
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool active;

		public float FrameTime { get; set; }

		public RigidbodyStateRecord()
		{
			FrameTime = -1f;
		}

		public void SetRecordValue(float frameTime, Transform target, Rigidbody body)
		{
			FrameTime = frameTime;
			position = target.position;
			rotation = target.rotation;
			active = target.gameObject.activeSelf;
			if (body != null)
			{
				velocity = body.velocity;
				angularVelocity = body.angularVelocity;
			}
			else
			{
				velocity = Vector3.zero;
				angularVelocity = Vector3.zero;
			}
		}
	}
}
