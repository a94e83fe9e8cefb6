using System;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>
/// Records the run and rewinds it. While recording, every registered recorder takes frames at
/// the game's elapsed time (the vehicle and its trailers get a recorder when they load). A rewind
/// plays the recording backwards over rewindDuration real seconds, from now (or the end limit set
/// before) back by rewindSeconds, then puts the game clock to that time and records on from it.
/// </summary>
public class GameStateRecorder : MonoBehaviour
{
	public enum RecorderState
	{
		Recording,
		Rewinding
	}

	private static GameStateRecorder instance;

	public static GameStateRecorder Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(GameStateRecorder)) as GameStateRecorder;
			}
			return instance;
		}
	}

	public bool recordingEnabled = true;
	public float bufferLengthSeconds = 10f;
	public float rewindSeconds = 3f;
	public float rewindDuration = 1.5f;

	/// <summary>
	/// How far before a crash the recording is cut when the crash is handled with a delay.
	/// </summary>
	public float forcedTimeRewind = 1f;

	public event Action<RecorderState> StateChanged;

	private readonly List<IStateRecorder> recorders = new List<IStateRecorder>();
	private RecorderState state = RecorderState.Recording;
	private float timeEndLimit = float.MaxValue;
	private float firstRecordTime = -1f;
	private float lastRecordTime = -1f;
	private float rewindFrom;
	private float rewindTo;
	private float rewindStartRealTime;
	private bool subscribed;

	public bool RecordingEnabled
	{
		get
		{
			return recordingEnabled;
		}
		set
		{
			recordingEnabled = value;
		}
	}

	/// <summary>
	/// While set, the player may rewind on demand (the rewind button is offered).
	/// </summary>
	public bool RewindOnDemandActive { get; set; }

	public RecorderState State
	{
		get
		{
			return state;
		}
		private set
		{
			if (state != value)
			{
				state = value;
				if (StateChanged != null)
				{
					StateChanged(value);
				}
			}
		}
	}

	/// <summary>
	/// True once the run has been recorded for longer than one frame interval.
	/// </summary>
	public bool HasRecording
	{
		get
		{
			return RecordingEnabled && firstRecordTime >= 0f && lastRecordTime > firstRecordTime;
		}
	}

	public void RegisterRecorder(IStateRecorder recorder)
	{
		if (!recorders.Contains(recorder))
		{
			recorders.Add(recorder);
			recorder.InitObject(bufferLengthSeconds);
		}
	}

	public void UnregisterRecorder(IStateRecorder recorder)
	{
		recorders.Remove(recorder);
	}

	/// <summary>
	/// The recording counts only up to the time: a rewind starts from there.
	/// </summary>
	public void SetTimeEndLimit(float time)
	{
		timeEndLimit = time;
	}

	public void StartRewind()
	{
		if (!HasRecording || State == RecorderState.Rewinding || GameManager.Instance == null)
		{
			return;
		}

		rewindFrom = Mathf.Min(GameManager.Instance.ElapsedTime, timeEndLimit, lastRecordTime);
		float oldest = rewindFrom;
		foreach (IStateRecorder recorder in recorders)
		{
			float recorderOldest = recorder.OldestRecordTime;
			if (recorderOldest >= 0f && recorderOldest < oldest)
			{
				oldest = recorderOldest;
			}
		}
		rewindTo = Mathf.Max(oldest, firstRecordTime, rewindFrom - rewindSeconds);
		rewindStartRealTime = Time.realtimeSinceStartup;

		GameManager.Instance.PauseLevel(true, false);
		foreach (IStateRecorder recorder in recorders.ToArray())
		{
			recorder.StartRewind(rewindFrom);
		}
		State = RecorderState.Rewinding;
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void Start()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded += ResetRecording;
			GameManager.Instance.GameRestart += ResetRecording;
			GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
			subscribed = true;
			if (GameManager.Instance.Vehicle != null)
			{
				HandleVehicleLoaded();
			}
		}
	}

	private void OnDestroy()
	{
		if (subscribed && GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= ResetRecording;
			GameManager.Instance.GameRestart -= ResetRecording;
			GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
		}
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		GameManager gameManager = GameManager.Instance;
		if (gameManager == null)
		{
			return;
		}

		if (State == RecorderState.Rewinding)
		{
			float progress = rewindDuration > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - rewindStartRealTime) / rewindDuration) : 1f;
			float time = Mathf.Lerp(rewindFrom, rewindTo, progress);
			foreach (IStateRecorder recorder in recorders.ToArray())
			{
				recorder.ApplyState(time);
			}
			if (progress >= 1f)
			{
				FinishRewind();
			}
			return;
		}

		if (RecordingEnabled && gameManager.IsGameStarted && gameManager.GameState == GameState.Playing)
		{
			float time = gameManager.ElapsedTime;
			if (firstRecordTime < 0f)
			{
				firstRecordTime = time;
			}
			lastRecordTime = time;
			foreach (IStateRecorder recorder in recorders.ToArray())
			{
				recorder.RecordFrame(time);
			}
		}
	}

	private void FinishRewind()
	{
		foreach (IStateRecorder recorder in recorders.ToArray())
		{
			recorder.StopRewind(rewindTo);
		}
		GameManager.Instance.ElapsedTime = rewindTo;
		lastRecordTime = rewindTo;
		timeEndLimit = float.MaxValue;
		GameManager.Instance.PauseLevel(false, false);
		State = RecorderState.Recording;
	}

	private void ResetRecording()
	{
		firstRecordTime = -1f;
		lastRecordTime = -1f;
		timeEndLimit = float.MaxValue;
		RewindOnDemandActive = false;
		foreach (IStateRecorder recorder in recorders.ToArray())
		{
			recorder.InitObject(bufferLengthSeconds);
		}
		State = RecorderState.Recording;
	}

	private void HandleVehicleLoaded()
	{
		if (!RecordingEnabled)
		{
			return;
		}

		Vehicle vehicle = GameManager.Instance.Vehicle;
		if (vehicle != null && vehicle.GetComponent<GameStateRecording.RigidbodyStateRecorder>() == null)
		{
			vehicle.gameObject.AddComponent<GameStateRecording.RigidbodyStateRecorder>();
		}
		if (GameManager.Instance.Trailers != null)
		{
			foreach (Trailer trailer in GameManager.Instance.Trailers)
			{
				if (trailer.GetComponent<GameStateRecording.RigidbodyStateRecorder>() == null)
				{
					trailer.gameObject.AddComponent<GameStateRecording.RigidbodyStateRecorder>();
				}
			}
		}
	}
}
