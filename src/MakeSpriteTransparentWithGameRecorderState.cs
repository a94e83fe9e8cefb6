/*
 * Fades sprites in or out with a GameObjectAnimation as the game state recorder changes state. It
 * plays forward when the recorder enters stateTransparent and reverses for every other state. It
 * subscribes only when a recorder exists with recording enabled, so otherwise the sprites are left
 * as they are.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class MakeSpriteTransparentWithGameRecorderState : MonoBehaviour
{
	public GameStateRecorder.RecorderState stateTransparent;
	public GameObjectAnimation gameObjectAnimation;
	public exSprite[] sprites;

	private void Start ()
	{
		if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled) {
			InitGameObjectAnimation ();
			GameStateRecorder.Instance.StateChanged += HandleStateChanged;
		}
	}

	private void InitGameObjectAnimation ()
	{
		if (gameObjectAnimation == null) {
			gameObjectAnimation = gameObject.GetComponent<GameObjectAnimation> ();
		}

		// With no sprites assigned, every exSprite in the children is collected, including
		// inactive ones.
		if (sprites == null || sprites.Length == 0) {
			sprites = GetComponentsInChildren<exSprite> (true);
		}
		gameObjectAnimation.sprites = sprites;
		// Start values are captured after the sprite list is set, so the animation works from
		// these sprites.
		gameObjectAnimation.InitStartValues ();
	}

	void OnDestroy ()
	{
		if (GameStateRecorder.Instance != null) {
			GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
		}
	}

	private void HandleStateChanged (GameStateRecorder.RecorderState state)
	{
		SetState (state);
	}

	private void SetState ()
	{
		if (GameStateRecorder.Instance != null) {
			// Applies the recorder's current state without waiting for a change event.
			SetState (GameStateRecorder.Instance.State);
		}
	}

	private void SetState (GameStateRecorder.RecorderState elementState)
	{
		if (elementState == stateTransparent) {
			// A disabled or inactive object jumps straight to the end frame instead of animating.
			if (enabled && gameObject.activeInHierarchy) {
				gameObjectAnimation.Play ();
			} else {
				gameObjectAnimation.SetLastFrame ();
			}
		} else {
			if (enabled && gameObject.activeInHierarchy) {
				gameObjectAnimation.PlayReverse ();
			} else {
				gameObjectAnimation.SetLastFrameReversed ();
			}
		}
	}
}
