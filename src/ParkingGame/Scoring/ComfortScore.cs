using UnityEngine;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Computes the player's score for CoDrive levels.
	/// </summary>
	/// <remarks>
	/// Used for testing purposes.
	/// </remarks>
	public class ComfortScore : IScore
	{

		/// <summary>
		/// True if it is the best score, false otherwise.
		/// </summary>
		public bool isHighscore { get; set; }

		/// <summary>
		/// True if it is the first scores player has ever obtained, false otherwise.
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
				// Three is the highest count that CalculateStarsCount returns.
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
		public int StarCount { get; set; }

		/// <summary>
		/// Represents the completion time.
		/// </summary>
		public float ScoredTime { get; set; }

		public void CalculatePoints()
		{
			// Time is recorded even on failure, while score and stars are zeroed.
			ScoredTime = GameManager.Instance.ElapsedTime;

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

		public int CalculateStarsCount()
		{
			// Stars are measured against the fraction of the minPoints to maxPoints range still
			// held. With min 0 and max 1000, 800 points or more gives 3 stars and 500 to 799 gives
			// 2.
			float range =(ComfortPoints.Instance.maxPoints - ComfortPoints.Instance.minPoints);
			float oneStar = ComfortPoints.Instance.minPoints;
			float points = ComfortPoints.Instance.currentPoints - ComfortPoints.Instance.minPoints;
			if(points >= 0.8f * range) return 3;
			if(points >= 0.5f * range) return 2;
			// The 1-star test compares points measured above the floor with minPoints itself. With
			// minPoints 0, any positive remainder earns 1 star.
			if(points > oneStar) return 1;
			return 0;
		}

		public float CalculateStarsLimit()
		{
			float fullRange = ComfortPoints.Instance.maxPoints - ComfortPoints.Instance.minPoints;
			float points = ComfortPoints.Instance.currentPoints - ComfortPoints.Instance.minPoints;

			if (points >= 0.8f * fullRange) return 1;
			if (points >= 0.5f * fullRange) return (points - 0.5f * fullRange) / (0.3f * fullRange);
			return points / (0.5f * fullRange);

		}

		public int CalculateTimeScore()
		{
			Debug.Log((int)ComfortPoints.Instance.currentPoints);
			// The score is the comfort points truncated toward zero, so 799.9 becomes 799.
			return (int)ComfortPoints.Instance.currentPoints;
		}
	}
}
