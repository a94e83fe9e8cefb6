/*
 * Turns touch callbacks from the required ObserverCollider into ButtonDown, ButtonUp and
 * ButtonCancel events, and keeps a visual pressed look in step with them. Touch down sets
 * buttonState to Down, animates and raises ButtonDown. Touch up, or the P key while held, sets Up,
 * animates back and raises ButtonUp. Cancel resets the look without raising ButtonUp.
 * buttonAnimationType picks the look: playing and rewinding a GameObjectAnimation, or swapping
 * which of two state objects is active. Down and up are ignored while Package.isShow is true.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ObserverCollider))]
public class Button : GUIMember
{
	[Serializable]
	public class StateObjects
	{
		public GameObject stateUp;

		public GameObject stateDown;
	}

	public enum ButtonAnimationType
	{
		GameObjectAnimation,
		GameObjectEnabling,
		None
	}

	public enum ButtonState
	{
		Up,
		Down
	}

	public ButtonAnimationType buttonAnimationType;

	public GameObjectAnimation gameObjectAnimation;

	public StateObjects buttonStates;

	public ButtonState buttonState;

	protected bool wasStarted;

	public event Action<Button> ButtonUp;

	protected virtual void OnButtonUp()
	{
		// Unlike ButtonDown, ButtonUp is also held back while this component is disabled.
		if (!Package.isShow && this.ButtonUp != null && base.enabled)
		{
			this.ButtonUp(this);
		}
	}

	public event Action<Button> ButtonDown;

	protected virtual void OnButtonDown()
	{
		if (!Package.isShow && this.ButtonDown != null)
		{
			this.ButtonDown(this);
		}
	}

	public event Action<Button> ButtonCancel;

	protected virtual void OnButtonCancel()
	{
		if (this.ButtonCancel != null)
		{
			this.ButtonCancel(this);
		}
	}

	protected override void Start()
	{
		// When About.isOpen is true, Start returns before base.Start and before subscribing, and
		// wasStarted stays false.
		if (About.isOpen)
		{
			return;
		}
		base.Start();
		switch (buttonAnimationType)
		{
		case ButtonAnimationType.GameObjectAnimation:
			if (gameObjectAnimation != null)
			{
				// Lets a release that arrives during the press animation rewind it once the
				// animation finishes. OnDestroy removes this handler.
				gameObjectAnimation.AnimationFinished += HandleAnimationFinished;
			}
			break;
		case ButtonAnimationType.GameObjectEnabling:
			EnableState(isButtonDown: false);
			break;
		}
		wasStarted = true;
	}

	protected override void OnEnable()
	{
		// Each enable resets the look to unpressed, but buttonState is left as it was.
		AnimateCancel();
		base.OnEnable();
		if (buttonAnimationType == ButtonAnimationType.GameObjectEnabling)
		{
			EnableState(isButtonDown: false);
		}
	}

	private void OnDestroy()
	{
		if (gameObjectAnimation != null)
		{
			gameObjectAnimation.AnimationFinished -= HandleAnimationFinished;
		}
	}

	public override void HandleColliderTouchDown(ObserverTouch touch)
	{
		if (Package.isShow)
		{
			return;
		}
		base.HandleColliderTouchDown(touch);
		buttonState = ButtonState.Down;
		// Only the animation needs an active object; ButtonDown is raised either way.
		if (base.gameObject.activeInHierarchy)
		{
			AnimateDown();
		}
		OnButtonDown();
	}

	public override void HandleColliderTouchCancel(ObserverTouch touch)
	{
		// There is no Package.isShow check and no base call here, so a cancel always resets the
		// button.
		buttonState = ButtonState.Up;
		AnimateCancel();
		OnButtonCancel();
	}

	public override void HandleColliderTouchUp(ObserverTouch touch)
	{
		if (Package.isShow)
		{
			return;
		}
		base.HandleColliderTouchUp(touch);
		buttonState = ButtonState.Up;
		AnimateUp();
		OnButtonUp();
	}

	private void Update()
	{
		// The P key acts as a release on a button that is currently held down.
		if (buttonState == ButtonState.Down && Input.GetKeyDown(KeyCode.P))
		{
			buttonState = ButtonState.Up;
			AnimateUp();
			OnButtonUp();
		}
	}

	protected virtual void AnimateDown()
	{
		switch (buttonAnimationType)
		{
		case ButtonAnimationType.GameObjectAnimation:
			// The play is skipped if it is already running, so a repeated down does not restart
			// it.
			if (gameObjectAnimation != null && !gameObjectAnimation.IsPlaying)
			{
				gameObjectAnimation.Play();
			}
			break;
		case ButtonAnimationType.GameObjectEnabling:
			EnableState(isButtonDown: true);
			break;
		}
	}

	protected virtual void AnimateUp()
	{
		switch (buttonAnimationType)
		{
		case ButtonAnimationType.GameObjectAnimation:
			// While the press animation is still playing it is not stopped here;
			// HandleAnimationFinished rewinds it when it ends, because buttonState is already Up.
			if (gameObjectAnimation != null && !gameObjectAnimation.IsPlaying)
			{
				gameObjectAnimation.Stop();
				gameObjectAnimation.Rewind();
			}
			break;
		case ButtonAnimationType.GameObjectEnabling:
			EnableState(isButtonDown: false);
			break;
		}
	}

	protected virtual void AnimateCancel()
	{
		switch (buttonAnimationType)
		{
		case ButtonAnimationType.GameObjectAnimation:
			// Unlike AnimateUp, this stops a running animation too, but only after the animation
			// reports StartValuesInitialized.
			if (gameObjectAnimation != null && gameObjectAnimation.StartValuesInitialized)
			{
				gameObjectAnimation.Stop();
				gameObjectAnimation.Rewind();
			}
			break;
		case ButtonAnimationType.GameObjectEnabling:
			EnableState(isButtonDown: false);
			break;
		}
	}

	private void HandleAnimationFinished(GameObjectAnimation obj)
	{
		// A button still held at the end of the animation keeps its pressed pose.
		if (buttonState == ButtonState.Up)
		{
			gameObjectAnimation.Rewind();
		}
	}

	private void EnableState(bool isButtonDown)
	{
		if (isButtonDown)
		{
			// The bool cast is false for a missing or destroyed object, so either state object may
			// be left unset.
			if ((bool)buttonStates.stateUp)
			{
				buttonStates.stateUp.SetActive(value: false);
			}
			if ((bool)buttonStates.stateDown)
			{
				buttonStates.stateDown.SetActive(value: true);
			}
		}
		else
		{
			if ((bool)buttonStates.stateUp)
			{
				buttonStates.stateUp.SetActive(value: true);
			}
			if ((bool)buttonStates.stateDown)
			{
				buttonStates.stateDown.SetActive(value: false);
			}
		}
	}
}
