/*
 * Base handler that runs HandlePressed when a Button raises ButtonUp. For GameObjectAnimation
 * buttons, presses that come within one animation time of the last accepted press are dropped.
 */
using UnityEngine;

public class ButtonCommand : MonoBehaviour
{
	public Button button;

	private float actionTime;

	protected virtual void Awake()
	{
		if (button == null)
		{
			button = GetComponent<Button>();
		}
		if (button == null)
		{
			button = GetComponentInChildren<Button>();
		}
		// A Button must be assigned, or found on this object or a child, before this subscription.
		button.ButtonUp += HandleButtonUp;
	}

	protected virtual void OnDestroy()
	{
		if (button != null)
		{
			button.ButtonUp -= HandleButtonUp;
		}
	}

	protected virtual void HandleButtonUp(Button button)
	{
		if (button.buttonAnimationType == Button.ButtonAnimationType.GameObjectAnimation && button.gameObjectAnimation != null)
		{
			// With animationTime 0.3, releases at 10.0 s and 10.2 s differ by 0.2, so the second
			// is dropped; actionTime changes only when a press is accepted.
			if (Time.realtimeSinceStartup - actionTime > button.gameObjectAnimation.animationTime)
			{
				actionTime = Time.realtimeSinceStartup;
				HandlePressed(button);
			}
		}
		else
		{
			HandlePressed(button);
		}
	}

	protected virtual void HandlePressed(Button button)
	{
		Debug.Log("killer--ButtonCommand--HandlePressed");
		// Only when the parent is named Shop_Currency does the base handler do more than log.
		if (base.gameObject.transform.parent != null && base.gameObject.transform.parent.name.Equals("Shop_Currency"))
		{
			MyAdvertisementManager.OnShowInnerAds(10);
		}
	}
}
