using Settings;

/// <summary>
/// A button of the game mode menu: chooses the level pack (the difficulty) the level list shows,
/// then opens the level list.
/// </summary>
public class SelectGameDifficultyCommand : ButtonCommand
{
    public GameDifficulty gameDifficulty;
    public string levelsMenuName = "Levels";

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        GameSettings.Instance.levelSettings.GameDifficulty = gameDifficulty;
        MenuManager.Instance.OpenMenu(levelsMenuName, true);
    }
}
