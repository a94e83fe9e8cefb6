/*
 * Bundles the look of a message (color, outline flag and optional icon), with shared presets whose
 * field changes affect every later use.
 */
using UnityEngine;

public class MessageStyle
{
	public static MessageStyle Warning = new MessageStyle(Color.yellow, true, MessageIcon.Warning);
	public static MessageStyle Default = new MessageStyle();

	public Color color;
	public bool outline;
	public MessageIcon icon;
	
	public MessageStyle()
	{
		color = Color.white;
		outline = true;
		icon = MessageIcon.None;
	}
	
	public MessageStyle(Color color, bool outline, MessageIcon icon)
	{
		this.color = color;
		this.outline = outline;
		this.icon = icon;
	}
}
