using ParkingGame.Scoring;
using UnityEngine;

/// <summary>
/// The level list of the menu: one LevelButton for each level of the chosen mode, numbered from 1
/// and named after its level.
/// </summary>
public class LevelListManager : BaseLevelListManager<LevelButton>
{
    protected override GameObject CreateElement(string name, LevelButton button, LevelScoreData data)
    {
        button.name = name;
        button.SetLevel(name, listElements.IndexOf(button) + 1, data);
        return button.gameObject;
    }
}
