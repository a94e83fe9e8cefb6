/*
 * Serializable record of one level's state, best score, star count and best completion time.
 */
using System;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	[Serializable]
	public class LevelScoreData
	{
		public LevelState LevelState { get; set; }

		public int ScoreBest { get; set; }
		public int StarCount { get; set; }
		public float TimeBest { get; set; }
	}
}
