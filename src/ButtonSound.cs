/*
 * Plays the inherited sound on each ButtonDown of a Button on the same object.
 */
using UnityEngine;

public class ButtonSound : ObjectSound
{
	private Button button;

	protected void Awake()
	{
		button = GetComponent<Button>();
		if (button != null)
		{
			button.ButtonDown += HandleButtonDown;
		}
	}

	private void HandleButtonDown(Button button)
	{
		Play();
	}
}
