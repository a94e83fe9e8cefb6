/*
 * Phases of a run; GameFinishMonitor finishes a run only during Playing.
 */
namespace ParkingGame.Gameplay
{
	public enum GameState
	{
		LoadingLevel,
		WaitingForPlayer,
		WaitingForGameState,
		Playing,
		CheckingContinue,
		EndGameAnimation,
		EndGameStory,
		EndGameScreen,
		RestartingLevel
	}
}
