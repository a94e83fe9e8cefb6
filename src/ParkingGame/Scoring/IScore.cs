namespace ParkingGame.Scoring
{
	/// <summary>
	/// The score of one run: points, stars and time, computed when the run ends (CalculatePoints)
	/// and, for the live star display, at any moment (CalculateStarsCount, CalculateStarsLimit).
	/// </summary>
	public interface IScore
	{
		bool isHighscore { get; set; }

		bool isFirst { get; set; }

		bool AllStars { get; }

		int finalScore { get; set; }

		int StarCount { get; }

		float ScoredTime { get; }

		void CalculatePoints();

		/// <summary>
		/// The stars the run would earn now.
		/// </summary>
		int CalculateStarsCount();

		/// <summary>
		/// How far the run still is from losing its current star: small values warn that the
		/// next star is about to go.
		/// </summary>
		float CalculateStarsLimit();

		int CalculateTimeScore();
	}
}
