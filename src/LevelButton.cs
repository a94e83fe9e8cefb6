using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

/// <summary>
/// A button of the level list: it shows its level's number, lock and stars, and a press on an
/// unlocked level loads that level in the game scene.
/// </summary>
public class LevelButton : Button, ILevelButton
{
    public Label numberLabel;
    public GameObject lockObject;
    public GameObject[] stars;

    public string LevelName { get; private set; }

    public LevelState LevelState { get; private set; }

    ObserverCollider ILevelButton.observerCollider
    {
        // A pooled button that was never shown has not run Awake yet.
        get { return observerCollider != null ? observerCollider : GetComponent<ObserverCollider>(); }
    }

    protected override void Awake()
    {
        base.Awake();
        ButtonUp += HandleButtonUp;
    }

    public void SetLevel(string levelName, int levelNumber, LevelScoreData data)
    {
        LevelName = levelName;
        LevelState = data.LevelState;
        if (numberLabel != null)
        {
            numberLabel.Text = levelNumber.ToString();
        }
        if (lockObject != null)
        {
            lockObject.SetActive(LevelState == LevelState.Locked);
        }
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < data.StarCount);
        }
    }

    /// <summary>
    /// A locked level does not load.
    /// </summary>
    private void HandleButtonUp(Button button)
    {
        if (LevelState != LevelState.Locked)
        {
            LoadLevel();
        }
    }

    public void LoadLevel()
    {
        GameSettings.Instance.levelSettings.LevelName = LevelName;
        MenuManager.Instance.OpenMenu("Loading", false);
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
    }
}
