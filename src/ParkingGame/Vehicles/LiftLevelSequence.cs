using System;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// One ride of a lift: from startingFloor to endFloor.
	/// </summary>
	[Serializable]
	public class LiftLevelSequence
	{
		public int startingFloor;
		public int endFloor;
	}
}
