using UnityEngine;

using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	/// <summary>
	/// Score for levels played against the clock: the points are the share of the time limit still
	/// left at the end (TimeScoreMax when no time was used). Stars follow the target time as in
	/// LevelScore: 3 within the target time, 2 within twice of it, else 1.
	/// </summary>
	public class ReverseTimeScore : IScore
	{
		public bool isHighscore { get; set; }

		public bool isFirst { get; set; }

		public bool AllStars
		{
			get
			{
				return StarCount == 3;
			}
		}

		public int finalScore { get; set; }

		public int StarCount { get; private set; }

		public float ScoredTime { get; private set; }

		public void CalculatePoints()
		{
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

		public int CalculateStarsCount()
		{
			float usedTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			float bestTime = GameManager.Instance.BestTime;

			if (usedTime <= bestTime)
			{
				return 3;
			}
			if (usedTime <= bestTime * 2f)
			{
				return 2;
			}
			return 1;
		}

		public float CalculateStarsLimit()
		{
			float usedTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			float bestTime = GameManager.Instance.BestTime;

			if (bestTime <= 0f)
			{
				return 1f;
			}
			// The share of the current star's time band that is still left, e.g. 15 s used of a
			// 30 s target gives 0.5.
			if (usedTime <= bestTime)
			{
				return (bestTime - usedTime) / bestTime;
			}
			if (usedTime <= bestTime * 2f)
			{
				return (bestTime * 2f - usedTime) / bestTime;
			}
			return 1f;
		}

		public int CalculateTimeScore()
		{
			float timeLimit = GameManager.Instance.TimeLimit;
			if (timeLimit <= 0f)
			{
				return 0;
			}
			float timeLeft = Mathf.Max(0f, timeLimit - (GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime));
			return Mathf.RoundToInt(LevelScoreValues.TimeScoreMax * timeLeft / timeLimit);
		}
	}
}
