/*
 * Records and replays InGameLift state for rewinding. Each record stores a frame time, the lift's
 * local Y, floor, sequence index and triggered flag. InGameLiftState preallocates a buffer of
 * records sized from the buffer length and the record interval. The recorder waits until a
 * GameStateRecorder exists; only when recording is enabled does it bind to the InGameLift on the
 * same object and run the base setup. During a rewind it calls PrepareForRewind, applies records
 * through SetValues with Y interpolated, and calls PlayAnimationAfterRewind when the rewind stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Record and helper classes for automatic state recording and rewinding of InGameLift

public class InGameLiftRecord : IFrameRecord
{
    public float currentY;
    public int currentFloor;
    public int currentSequenceNumber;
    public bool currentTriggered;

    public InGameLiftRecord()
    {
        // FrameTime stays -1 until SetRecordValue stores a real time.
        this.FrameTime = -1;
    }

    public InGameLiftRecord(float frameTime, InGameLift recordedAnimation)
        : this()
    {
        SetRecordValue(frameTime, recordedAnimation);
    }

    public float FrameTime
    {
        get;
        set;
    }

    public void SetRecordValue(float frameTime, InGameLift recordedAnimation)
    {
        FrameTime = frameTime;
        // Reads local Y, matching what SetValues writes back.
        currentY = recordedAnimation.myTransform.localPosition.y;
        currentFloor = recordedAnimation.currentFloor;
        currentSequenceNumber = recordedAnimation.currentSequenceNumber;
        currentTriggered = recordedAnimation.triggered;
    }
}


public class InGameLiftState : IObjectState
{
    public InGameLiftRecord[] records;
    public InGameLiftState(int recordsBufferSize)
    {
        // Every slot is filled up front, so the buffer holds no nulls.
        records = new InGameLiftRecord[recordsBufferSize];
        for (int i = 0; i < recordsBufferSize; ++i)
        {
            records[i] = new InGameLiftRecord();
        }
    }
}

public class InGameLiftStateRecorder : IntervalFrameRecorder<InGameLiftRecord>
{
    private InGameLiftState inGameLiftState;
    private InGameLift recordedAnimation;

	// Debug values
	public float currentY;
	public int currentFloor;
	public int currentSequenceNumber;
	public bool currentTriggered;
	
	public float nextCurrentY;
	public int nextCurrentFloor;
	public int nextCurrentSequenceNumber;
	public bool nextCurrentTriggered;
	
    public override IObjectState ObjectState
    {
        get { return inGameLiftState; }
    }

    public override InGameLiftRecord[] Records
    {
        get { return inGameLiftState.records; }
    }

    protected override void Awake()
    {
        // The base Awake is deferred; it runs only through GameManager_Instance_LevelLoaded.
        StartCoroutine("WaitForGameManager");
    }

    IEnumerator WaitForGameManager()
    {
        while (GameStateRecorder.Instance == null)
        {
            // Polls once per end of frame until the recorder singleton exists.
            yield return new WaitForEndOfFrame();
        }
        GameManager_Instance_LevelLoaded();
    }

    void GameManager_Instance_LevelLoaded()
    {
        // When recording is off, base.Awake is not called and recordedAnimation stays null, so
        // RecordFrame records nothing.
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            recordedAnimation = gameObject.GetComponent<InGameLift>();
            base.Awake();
        }
    }

    public override void InitObject(float bufferLengthSeconds)
    {
        base.InitObject(bufferLengthSeconds);
        // The slot count is rounded up: a 10 s buffer at a 0.3 s interval gives 34 records.
        inGameLiftState = new InGameLiftState(Mathf.CeilToInt(this.BufferLengthSeconds / recordInterval));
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
        if (recordedAnimation != null)
        {
            recordedAnimation.PrepareForRewind();
        }
    }

    public override void StopRewind(float time)
    {
        recordedAnimation.PlayAnimationAfterRewind();
    }

    protected override void SetObjectState(InGameLiftRecord record, InGameLiftRecord recordNext, float interpolationProgress)
    {
        currentY = record.currentY;
        currentFloor = record.currentFloor;
        currentSequenceNumber = record.currentSequenceNumber;
        currentTriggered = record.currentTriggered;
        if (recordNext != null)
        {
            nextCurrentY = recordNext.currentY;
            nextCurrentFloor = recordNext.currentFloor;
            nextCurrentSequenceNumber = recordNext.currentSequenceNumber;
            nextCurrentTriggered = recordNext.currentTriggered;
            // Only Y is interpolated; the floor, sequence index and triggered flag come from the
            // earlier record. For example, Y values 2 and 4 at progress 0.25 give 2.5.
            recordedAnimation.SetValues(Mathf.Lerp(currentY, nextCurrentY, interpolationProgress), currentFloor, currentSequenceNumber, currentTriggered);
        } else
        {
            recordedAnimation.SetValues(currentY, currentFloor, currentSequenceNumber, currentTriggered);
        }
    }

    protected override void SetRecordValue(float time, ref InGameLiftRecord record)
    {
        record.SetRecordValue(time, recordedAnimation);
    }
}
