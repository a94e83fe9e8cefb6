using System;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Level clock settings: the multiplier from a level's target time to its limit, the clock's
	/// direction, what a time-out does and the seconds a continue adds.
	/// </summary>
	[Serializable]
	public class TimeSettings
	{
		public float TimeLimitMultiplier = 1.5f;
		public TimeFlow TimeFlow = TimeFlow.Decrease;
		public TimeoutBehaviour TimeoutBehaviour = TimeoutBehaviour.EndGame;
		public float ContinueTimeIncrease = 15f;
	}
}
