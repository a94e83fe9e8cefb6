/// <summary>
/// What GameStateRecorder drives in every recorder: set up the buffer, take frames, and show the
/// object as it was at a time while rewinding.
/// </summary>
public interface IStateRecorder
{
	void InitObject(float bufferLengthSeconds);

	void RecordFrame(float time);

	void StartRewind(float time);

	void StopRewind(float time);

	/// <summary>
	/// Puts the object into its recorded state at the time, between the frames around it.
	/// </summary>
	void ApplyState(float time);

	/// <summary>
	/// The time of the oldest frame held, or -1 when none is.
	/// </summary>
	float OldestRecordTime { get; }
}
