using UnityEngine;

/// <summary>
/// Closes the menu window the button sits in: a popup just closes, the current window steps the
/// history back.
/// </summary>
public class CloseMenuCommand : ButtonCommand
{
	public MenuWindow menu;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		if (menu == null)
		{
			menu = GetComponentInParent<MenuWindow>();
		}
		if (menu == null)
		{
			return;
		}
		if (menu.windowType == MenuWindowType.Normal && MenuManager.Instance.CurrentMenu == menu)
		{
			MenuManager.Instance.GoBack();
		}
		else
		{
			MenuManager.Instance.CloseMenu(menu);
		}
	}
}
