using UnityEngine;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Computes the score for Drift levels.
	/// </summary>
	/// <remarks>
	/// Implements the IScore interface.
	/// </remarks>
	public class DriftLevelScore : IScore
	{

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

		public void CalculatePoints()
		{
			// Penalty time counts toward the recorded time, but the score here depends only on
			// drift points.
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

			// Ratings at or above TimeScoreMax earn 3 stars, ratings from half of it earn 2, and
			// anything lower earns 1. A drift level therefore always awards at least 1 star on
			// success.
			if (rating >= maxScore)
			{
				return (rating - maxScore) / maxScore;
			}
			else if (rating >= minScore)
			{
				// Gives progress between the 2-star and 3-star thresholds. With a TimeScoreMax of
				// 1000, a rating of 750 gives 0.5.
				return (rating - minScore) / (maxScore - minScore);
			}

			return 1f;
		}

		public int CalculateStarsCount()
		{
			int rating = CalculateTimeScore();

			float threeStarThreshold = LevelScoreValues.TimeScoreMax;
			float twoStarThreshold = LevelScoreValues.TimeScoreMax * 0.5f;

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
			// The rating is the point total rounded to the nearest integer, so a total of 1000
			// sits exactly on the 3-star threshold.
			return Mathf.RoundToInt(PointsManager.Instance.GetTotalPoints());
		}
	}
}
