/*
 * Turns two on-screen buttons into a steering input. Pressing left sets the target to -1 and
 * pressing right sets it to 1. Releasing or cancelling either one sets it to 0. Update copies the
 * target into the inherited Value only when the two differ.
 */
using System;
using UnityEngine;

public class ButtonSteer : InputControll
{
	[Serializable]
	public class Buttons
	{
		public Button buttonLeft;

		public Button buttonRight;
	}

	public Buttons buttons;

	private float targetValue;

	private void Start()
	{
		// Both buttons must be assigned before Start, since this method, unlike OnDestroy, does no
		// null checks.
		buttons.buttonLeft.ButtonDown += HandleButtonLeftDown;
		buttons.buttonLeft.ButtonUp += HandleButtonUp;
		buttons.buttonLeft.ButtonCancel += HandleButtonUp;
		buttons.buttonRight.ButtonDown += HandleButtonRightDown;
		buttons.buttonRight.ButtonUp += HandleButtonUp;
		buttons.buttonRight.ButtonCancel += HandleButtonUp;
	}

	private void OnDestroy()
	{
		if (buttons != null)
		{
			if (buttons.buttonLeft != null)
			{
				buttons.buttonLeft.ButtonDown -= HandleButtonLeftDown;
				buttons.buttonLeft.ButtonUp -= HandleButtonUp;
				buttons.buttonLeft.ButtonCancel -= HandleButtonUp;
			}
			if (buttons.buttonRight != null)
			{
				buttons.buttonRight.ButtonDown -= HandleButtonRightDown;
				buttons.buttonRight.ButtonUp -= HandleButtonUp;
				buttons.buttonRight.ButtonCancel -= HandleButtonUp;
			}
		}
	}

	private void Update()
	{
		if (Value != targetValue)
		{
			Value = targetValue;
		}
	}

	private void HandleButtonLeftDown(Button button)
	{
		SetValue(-1);
	}

	private void HandleButtonRightDown(Button button)
	{
		SetValue(1);
	}

	/// <summary>
	/// Releasing either button sets 0 even while the other is held. Holding right, then pressing
	/// and releasing left, leaves 0, not 1.
	/// </summary>
	private void HandleButtonUp(Button button)
	{
		SetValue(0);
	}

	private void SetValue(int val)
	{
		targetValue = val;
	}
}
