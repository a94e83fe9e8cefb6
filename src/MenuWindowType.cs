/// <summary>
/// The two kinds of window a menu can be: normal or popup.
/// </summary>
public enum MenuWindowType
{
	Normal,
	PopupWindow
}
