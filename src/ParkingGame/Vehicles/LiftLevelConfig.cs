using System;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// The rides one lift makes in a level, in order; after the last it starts over.
	/// </summary>
	[Serializable]
	public class LiftLevelConfig
	{
		public LiftIdentifier liftIdentifier;
		public LiftLevelSequence[] sequenceOfLift = new LiftLevelSequence[0];
	}
}
