/// <summary>
/// Button command that runs the base press handling and then asks the game state recorder to start
/// rewinding.
/// </summary>
public class StartRewindCommand : ButtonCommand
{
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		GameStateRecorder.Instance.StartRewind();
	}
}
