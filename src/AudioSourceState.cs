/*
 * Serializable, fixed-size buffer of audio records, pre-filled so that no slot is null.
 */
using System;


[Serializable]
public class AudioSourceState : IObjectState
{
	public AudioSourceStateRecord[] records;

	public AudioSourceState(int recordsBufferSize) {
		 records = new AudioSourceStateRecord[recordsBufferSize];
		for (int i = 0; i < recordsBufferSize; i++)
			 records[i] = new AudioSourceStateRecord();

	}
}
