/*
 * Records a PortScriptAnimations' gate values at fixed intervals and plays them back during
 * rewind. Setup is delayed until GameStateRecorder exists. base.Awake runs only if recording is
 * enabled, so with recording off, recordedAnimation stays null and RecordFrame stores nothing.
 * During rewind, SetObjectState passes the stored values and, when there is a next record, its
 * values plus the progress between them.
 */
using UnityEngine;
using System.Collections;
using PortCustoms;

	public class PortScriptAnimationStateRecorder : IntervalFrameRecorder<PortScriptAnimationRecord>
	{
		private PortScriptAnimationState portScriptAnimationState;
		private PortScriptAnimations recordedAnimation;

		private float startingValue;
		private float currentValue;
		private float desiredValue;
		private bool isAnimating;
		private bool isPlayingCloseAnimation;

		private float nextStartingValue;
		private float nextCurValue;
		private float nextDesiredValue;
		private bool nextIsAnimating;
		private bool nextIsPlayingCloseAnimation;

		public override IObjectState ObjectState {
			get { return portScriptAnimationState; }
		}

		public override PortScriptAnimationRecord[] Records {
			get { return portScriptAnimationState.records; }
		}

		protected override void Awake()
		{
			// The coroutine is started by name, so it has to keep the name WaitForGameManager.
			StartCoroutine("WaitForGameManager");
		}

		private IEnumerator WaitForGameManager()
		{
			// Waits one frame at a time until the recorder singleton exists.
			while(GameStateRecorder.Instance == null)
				yield return new WaitForEndOfFrame();
			GameManager_Instance_LevelLoaded();
		}

		private void GameManager_Instance_LevelLoaded()
		{
			if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
			{
				recordedAnimation = GetComponent<PortScriptAnimations>();
				base.Awake();
			}
		}

		public override void InitObject(float bufferLengthSeconds)
		{
			base.InitObject(bufferLengthSeconds);
			// Buffer length is seconds divided by interval, rounded up; 10 s at a 0.25 s interval
			// gives 40 records.
			portScriptAnimationState = new PortScriptAnimationState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
		}

		public override void RecordFrame(float time)
		{
			if (recordedAnimation != null)
			{
				base.RecordFrame(time);
			}
		}

		public override void StartRewind(float time)
		{
			base.StartRewind(time);
		}

		public override void StopRewind(float time)
		{
			// Hands control back to the animation so it resumes from the restored values.
			recordedAnimation.PlayAnimationAfterRewind();
		}

		protected override void SetObjectState(PortScriptAnimationRecord record, PortScriptAnimationRecord recordNext, float interpolationProgress)
		{
			startingValue = record.startingValue;
			currentValue = record.currentValue;
			desiredValue = record.desiredValue;
			isAnimating = record.isAnimating;
			isPlayingCloseAnimation = record.isPlayingCloseAnimation;
			// With a following record, both ends go to SetValues so it can blend them by
			// interpolationProgress; otherwise only the current values are applied.
			if(recordNext != null)
			{
				nextStartingValue = recordNext.startingValue;
				nextCurValue = recordNext.currentValue;
				nextDesiredValue = recordNext.desiredValue;
				nextIsAnimating = recordNext.isAnimating;
				nextIsPlayingCloseAnimation = recordNext.isPlayingCloseAnimation;
				recordedAnimation.SetValues(startingValue,currentValue,desiredValue,
				                            recordNext.startingValue, recordNext.currentValue, recordNext.desiredValue,
				                            isAnimating, isPlayingCloseAnimation, 
				                            interpolationProgress);
			}else{
				recordedAnimation.SetValues(startingValue,currentValue,desiredValue,
				                            isAnimating, isPlayingCloseAnimation, interpolationProgress);
			}
		}

		protected override void SetRecordValue(float time, ref PortScriptAnimationRecord record)
		{
			record.SetRecordValue(time, recordedAnimation);
		}
	}
