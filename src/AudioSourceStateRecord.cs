/*
 * Snapshot of an AudioSource's volume and pitch at one frame time. FrameTime stays -1 until
 * SetRecordValue copies the values in.
 */
using UnityEngine;


public class AudioSourceStateRecord : IFrameRecord
{
	public float Volume;
	public float Pitch;

	public float FrameTime { get; set; }

	public AudioSourceStateRecord() {
		FrameTime = -1;
	}
	
	public AudioSourceStateRecord(float frameTime, AudioSource audioSource) : this() {
		SetRecordValue(frameTime, audioSource);
	}

	public void SetRecordValue(float frameTime, AudioSource audioSource) {
		FrameTime = frameTime;
		Volume = audioSource.volume;
        Pitch = audioSource.pitch;
	}
}
