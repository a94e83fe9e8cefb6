/*
 * Shows a popup for an app with a title, message and buttons, checks whether apps are installed,
 * and raises an event on button clicks.
 */
using UnityEngine;

public interface IPopupWithIcon
{
	event AdActionString ClickButtonEvent;

	bool IsAppInstalled(string appId);

	void Initialize(Transform parent, string[] apps);

	void ShowPopup(string appId, string title, string message, string[] buttons);
}
