using UnityEngine;

/// <summary>
/// A text on a GUI element: writes to the ex2D sprite font on the object, or to its TextMesh.
/// </summary>
public class Label : MonoBehaviour
{
	public exSpriteFont spriteFont;

	private string text = "";

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? "";
			if (spriteFont == null)
			{
				spriteFont = GetComponent<exSpriteFont>();
			}
			if (spriteFont != null)
			{
				spriteFont.text = text;
				return;
			}
			TextMesh textMesh = GetComponent<TextMesh>();
			if (textMesh != null)
			{
				textMesh.text = text;
			}
		}
	}
}
