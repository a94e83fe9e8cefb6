/*
 * Drives a HUD element's GameObjectAnimation from story and game events. The start of a dialog
 * snaps it to its last frame, and the end of a dialog plays it in reverse. The end-game animation
 * plays it forward, and the end of the game stops and rewinds it when placeOnScreenAtEndGame is
 * set. Story subscriptions are made in Awake and removed in OnDestroy, while game subscriptions
 * follow OnEnable and OnDisable, so a disabled element ignores game events but still hears story
 * events.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Story;

public class HUDElementAnimationController : MonoBehaviour
{
    public GameObjectAnimation gameObjectAnimation;
    public GUIMember[] guiMembers;
    public bool placeOnScreenAtEndGame = true;

    void Awake()
    {
        if (StoryManager.Instance != null)
        {
            StoryManager.Instance.DialogStarted += HandleDialogStarted;
            // The end of a dialog comes from the mission description's close event when that
            // object exists, and from StoryManager.DialogFinished otherwise; OnDestroy removes the
            // handler from both, since removing a handler that was never added does nothing.
            if (StoryMissionDecription.Instance != null)
                StoryMissionDecription.Instance.MissionDescriptionClosed+=HandleDialogFinished;
            else
                StoryManager.Instance.DialogFinished += HandleDialogFinished;
        }
    }

    void Start()
    {
        if (gameObjectAnimation == null)
        {
            gameObjectAnimation = GetComponent<GameObjectAnimation>();
        }

        // Rewinding puts the element in its starting pose before any event arrives.
        gameObjectAnimation.Rewind();

        for (int i = 0; i < guiMembers.Length; i++)
        {
            if (guiMembers[i] != null)
            {
                guiMembers[i].Initialize();
            }
        }
    }

    private void HandleDialogFinished()
    {
        if (gameObject.activeInHierarchy)
            gameObjectAnimation.PlayReverse();
    }

    private void HandleDialogStarted()
    {
        if (gameObject.activeInHierarchy)
            gameObjectAnimation.SetLastFrame();
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;


        if (GameManager.Instance != null)
            GameManager.Instance.GameFinished -= HandleGameFinished;

        if (StoryManager.Instance != null)
        {
            StoryManager.Instance.DialogStarted -= HandleDialogStarted;
            StoryManager.Instance.DialogFinished -= HandleDialogFinished;
        }
        if (StoryMissionDecription.Instance != null)
            StoryMissionDecription.Instance.MissionDescriptionClosed -= HandleDialogFinished;
    }

    void OnEnable()
    {
        // No null check here, so GameManager.Instance must exist whenever the element is enabled.
        GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;
        GameManager.Instance.GameFinished += HandleGameFinished;
    }

    void OnDisable()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;

        if (GameManager.Instance != null)
            GameManager.Instance.GameFinished -= HandleGameFinished;
    }

    private void HandleAnimationStarted()
    {
        if (gameObjectAnimation != null)
        {
            gameObjectAnimation.Play();
        }
    }

    private void HandleGameFinished()
    {
        if (gameObjectAnimation != null && placeOnScreenAtEndGame)
        {
            gameObjectAnimation.Stop();
            gameObjectAnimation.Rewind();
        }
    }
}
