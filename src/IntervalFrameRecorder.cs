using UnityEngine;

/// <summary>
/// Records an object's state every recordInterval seconds of game time into a ring buffer of
/// preallocated records that covers the recorder's buffer length, and plays it back while the
/// game is rewound. A subclass says how a record is taken (SetRecordValue) and how a state
/// between two records is applied (SetObjectState). Awake registers it with GameStateRecorder,
/// which sets the buffer up.
/// </summary>
public abstract class IntervalFrameRecorder<T> : MonoBehaviour, IStateRecorder where T : class, IFrameRecord
{
	public float recordInterval = 0.3f;

	private int nextIndex;
	private float lastRecordTime = float.MinValue;
	private bool registered;

	public abstract IObjectState ObjectState { get; }

	public abstract T[] Records { get; }

	public float BufferLengthSeconds { get; private set; }

	public bool IsRewinding { get; private set; }

	public float OldestRecordTime
	{
		get
		{
			float oldest = -1f;
			if (Records != null)
			{
				foreach (T record in Records)
				{
					if (record != null && record.FrameTime >= 0f && (oldest < 0f || record.FrameTime < oldest))
					{
						oldest = record.FrameTime;
					}
				}
			}
			return oldest;
		}
	}

	protected virtual void Awake()
	{
		if (GameStateRecorder.Instance != null && !registered)
		{
			registered = true;
			GameStateRecorder.Instance.RegisterRecorder(this);
		}
	}

	protected virtual void OnDestroy()
	{
		if (registered && GameStateRecorder.Instance != null)
		{
			GameStateRecorder.Instance.UnregisterRecorder(this);
		}
	}

	public virtual void InitObject(float bufferLengthSeconds)
	{
		BufferLengthSeconds = bufferLengthSeconds;
		nextIndex = 0;
		lastRecordTime = float.MinValue;
		IsRewinding = false;
	}

	/// <summary>
	/// Takes a frame when recordInterval has passed since the last one. If the time went back (a
	/// rewind), the frames after it are dropped first.
	/// </summary>
	public virtual void RecordFrame(float time)
	{
		T[] records = Records;
		if (records == null || records.Length == 0)
		{
			return;
		}
		if (time < lastRecordTime)
		{
			DropRecordsAfter(time);
		}
		if (time - lastRecordTime < recordInterval)
		{
			return;
		}

		T record = records[nextIndex];
		SetRecordValue(time, ref record);
		records[nextIndex] = record;
		nextIndex = (nextIndex + 1) % records.Length;
		lastRecordTime = time;
	}

	public virtual void StartRewind(float time)
	{
		IsRewinding = true;
	}

	/// <summary>
	/// Ends the playback at the time: the frames after it are dropped, recording goes on from it.
	/// </summary>
	public virtual void StopRewind(float time)
	{
		IsRewinding = false;
		DropRecordsAfter(time);
	}

	public void ApplyState(float time)
	{
		T[] records = Records;
		if (records == null)
		{
			return;
		}

		T before = null;
		T after = null;
		foreach (T record in records)
		{
			if (record == null || record.FrameTime < 0f)
			{
				continue;
			}
			if (record.FrameTime <= time)
			{
				if (before == null || record.FrameTime > before.FrameTime)
				{
					before = record;
				}
			}
			else if (after == null || record.FrameTime < after.FrameTime)
			{
				after = record;
			}
		}

		if (before == null)
		{
			// Earlier than every frame held: the oldest one is shown.
			if (after != null)
			{
				SetObjectState(after, null, 0f);
			}
			return;
		}

		if (after == null)
		{
			SetObjectState(before, null, 0f);
			return;
		}

		float progress = (time - before.FrameTime) / (after.FrameTime - before.FrameTime);
		SetObjectState(before, after, Mathf.Clamp01(progress));
	}

	private void DropRecordsAfter(float time)
	{
		T[] records = Records;
		if (records == null)
		{
			return;
		}

		float newest = float.MinValue;
		int newestIndex = -1;
		for (int i = 0; i < records.Length; i++)
		{
			if (records[i] == null)
			{
				continue;
			}
			if (records[i].FrameTime > time)
			{
				records[i].FrameTime = -1f;
			}
			else if (records[i].FrameTime >= 0f && records[i].FrameTime > newest)
			{
				newest = records[i].FrameTime;
				newestIndex = i;
			}
		}
		lastRecordTime = newestIndex >= 0 ? newest : float.MinValue;
		nextIndex = newestIndex >= 0 ? (newestIndex + 1) % records.Length : 0;
	}

	protected abstract void SetObjectState(T record, T recordNext, float interpolationProgress);

	protected abstract void SetRecordValue(float time, ref T record);
}
