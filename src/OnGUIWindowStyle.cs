/*
 * Serializable window style whose constructor scales buttonRelativeSize by the screen size into
 * buttonSize, once, at construction; for example 0.15 by 0.1 on a 1920 by 1080 screen gives 288 by
 * 108 pixels.
 */
using UnityEngine;

[System.Serializable]
public class OnGUIWindowStyle
{
    [HideInInspector]
    public Vector2 buttonSize;
	public Vector2 buttonRelativeSize = new Vector2 (0.15f, 0.1f);

    public OnGUIWindowStyle()
    {
        buttonSize = new Vector2(buttonRelativeSize.x * Screen.width,
                                 buttonRelativeSize.y * Screen.height);
    }
}
