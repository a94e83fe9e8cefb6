using UnityEngine;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	public class LevelScore : IScore
	{

		/// <summary>
		/// This is a shared static value, so a change affects every LevelScore.
		/// </summary>
		public static float pointMultiplier = 100;

		/// <summary>
		/// True if it is the best score, false otherwise
		/// </summary>
		public bool isHighscore { get; set; }

		/// <summary>
		/// True it is the first score player has ever obtained, false otherwise.
		/// </summary>
		public bool isFirst { get; set; }

		/// <summary>
		/// Returns true if the player managed to solve the level with 3 stars.
		/// </summary>
		/// <returns>
		/// True if the player resolved the level with 3 stars, false otherwise.
		/// </returns>
		public bool AllStars
		{
			get
			{
				return StarCount == 3;
			}
		}

		/// <summary>
		/// Represents the score to be given to the player.
		/// </summary>
		public int finalScore { get; set; }

		/// <summary>
		/// Represents the number of stars.
		/// </summary>
		public int StarCount { get; private set; }

		/// <summary>
		/// Represents the completion time.
		/// </summary>
		public float ScoredTime { get; private set; }

		public bool isGold = false;
		public void CalculatePoints()
		{
			// Penalty time is added to the elapsed time before scoring, so penalties lower the
			// score.
			ScoredTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;

			if (GameManager.Instance.GameResult == GameResult.Success)
			{
				finalScore = CalculateTimeScore();
				StarCount = CalculateStarsCount();
			}
			else
			{
				finalScore = 0;
				StarCount = 0;
			}
		}

		public float CalculateStarsLimit()
		{
			int rating = CalculateTimeScore();

			float maxScore = LevelScoreValues.TimeScoreMax;
			float minScore = LevelScoreValues.TimeScoreMax * 0.5f;

			if (rating >= maxScore)
			{
				return (rating - maxScore) / maxScore;
			}
			else if (rating >= minScore)
			{
				return (rating - minScore) / (maxScore - minScore);
			}

			return 1f;
		}

		public int CalculateStarsCount()
		{
			int rating = CalculateTimeScore();

			float threeStarThreshold = LevelScoreValues.TimeScoreMax;
			float twoStarThreshold = LevelScoreValues.TimeScoreMax * 0.5f;

			// A rating of TimeScoreMax, meaning the player matched BestTime, earns 3 stars. Half
			// of it, meaning twice BestTime, earns 2. Any successful finish earns at least 1.
			if (rating >= threeStarThreshold)
			{
				return 3;
			}
			if (rating >= twoStarThreshold)
			{
				return 2;
			}
			return 1;
		}

		public int CalculateTimeScore()
		{
			float bestTime = GameManager.Instance.BestTime;
			float playerTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;

			float score = LevelScoreValues.TimeScoreMax;
			// The score scales by BestTime over the player's time. With BestTime 30 and a time of
			// 60, the score is half of TimeScoreMax, and beating BestTime pushes it above
			// TimeScoreMax.
			if (playerTime > 0.05f)
			{
				score *= bestTime / playerTime; 
			}
			else
			{
				// Times of 0.05 or less are divided by 0.1 instead, which avoids dividing by zero.
				score *= bestTime / 0.1f;
			}

			return Mathf.RoundToInt(score);
		}
	}
}
