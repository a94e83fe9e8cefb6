/*
 * Snapshot of a PortScriptAnimations' gate values at one frame time, kept in the rewind buffer and
 * filled in place through SetRecordValue.
 */
using UnityEngine;
using PortCustoms;


	public class PortScriptAnimationRecord : IFrameRecord
	{
		public float startingValue;
		public float currentValue;
		public float desiredValue;
		public bool isAnimating;
		public bool isPlayingCloseAnimation;

		public PortScriptAnimationRecord()
		{
			// A fresh record starts with FrameTime -1, before any frame has been stored in it.
			FrameTime = -1f;
		}

		public PortScriptAnimationRecord(float frameTime, PortScriptAnimations recordedAnimation)
			:this()
		{
			SetRecordValue(frameTime, recordedAnimation);
		}

		public float FrameTime { get; set; }

		/// <summary>
		/// Overwrites this existing instance, so the preallocated buffer slots are reused rather
		/// than reallocated.
		/// </summary>
		public void SetRecordValue(float frameTime, PortScriptAnimations recordedAnimation)
		{
			FrameTime = frameTime;
			startingValue = recordedAnimation.startingValue;
			currentValue = recordedAnimation.currentValue;
			desiredValue = recordedAnimation.desiredValue;
			isAnimating = recordedAnimation.isAnimating;
			isPlayingCloseAnimation = recordedAnimation.isPlayingCloseAnimation;
		}
	}
