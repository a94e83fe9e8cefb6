using System;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// The game's rules: clock, scoring, the order in which modes follow each other and whether a
	/// crash ends the run at once.
	/// </summary>
	[Serializable]
	public class GameConfig
	{
		public TimeSettings TimeSettings = new TimeSettings();
		public ScoringMode ScoringMode = ScoringMode.Time;
		public GameMode[] GameModeOrder = (GameMode[])Enum.GetValues(typeof(GameMode));
		public bool EndGameAtCrash = false;
	}
}
