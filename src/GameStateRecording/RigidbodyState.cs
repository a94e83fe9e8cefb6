namespace GameStateRecording
{
	/// <summary>
	/// The preallocated frame buffer of one recorded body.
	/// </summary>
	public class RigidbodyState : IObjectState
	{
		public RigidbodyStateRecord[] records;

		public RigidbodyState(int recordsBufferSize)
		{
			records = new RigidbodyStateRecord[recordsBufferSize];
			for (int i = 0; i < recordsBufferSize; i++)
			{
				records[i] = new RigidbodyStateRecord();
			}
		}
	}
}
