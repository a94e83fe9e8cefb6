namespace ParkingGame.Gameplay
{
	/// <summary>
	/// How a level is played; scores are saved only for Default.
	/// </summary>
	public enum GameplayType
	{
		Default,
		Single,
		AsyncMultiplayer,
		AsyncMultiplayerTournament
	}
}
