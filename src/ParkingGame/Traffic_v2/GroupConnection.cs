using System;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// A way on from the end of a traffic line to the next line.
	/// </summary>
	[Serializable]
	public class GroupConnection
	{
		public TrafficLineGroup group;
	}
}
