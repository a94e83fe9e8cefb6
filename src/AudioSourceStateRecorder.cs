/*
 * Records a sibling AudioSource's volume and pitch at fixed intervals into a preallocated buffer,
 * and can write a record back onto the source. When recording is disabled in Awake, audioSource
 * stays null, so RecordFrame records nothing.
 */
using UnityEngine;


public class AudioSourceStateRecorder : IntervalFrameRecorder<AudioSourceStateRecord>
{
	private AudioSourceState audioSourceState;
	public override IObjectState ObjectState { get { return audioSourceState; } }
	public override AudioSourceStateRecord[] Records { get { return audioSourceState.records; } }

	private AudioSource audioSource;

	protected override void Awake() {
		if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled) {
			audioSource = GetComponent<AudioSource>();
			base.Awake();	
		}
	}
	
	public override void InitObject(float bufferLengthSeconds) {
		base.InitObject(bufferLengthSeconds);
		// The slot count is rounded up. For example, a 10 s buffer with a 0.3 s interval gives 34
		// records.
		audioSourceState = new AudioSourceState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
	}

	public override void RecordFrame(float time) {
		if (audioSource != null) {
			base.RecordFrame(time);
		}
	}

	private float tmpVolume, tmpPitch;
	/// <summary>
	/// Applies the earlier record as it stands. recordNext and interpolationProgress are not used,
	/// so values step between records.
	/// </summary>
	protected override void SetObjectState(AudioSourceStateRecord record, AudioSourceStateRecord recordNext, float interpolationProgress) {
		tmpVolume = record.Volume;
        tmpPitch = record.Pitch;
		audioSource.volume = tmpVolume;
        audioSource.pitch = tmpPitch;
	}

	protected override void SetRecordValue(float time, ref AudioSourceStateRecord record) {
		record.SetRecordValue(time, audioSource);
	}
}
