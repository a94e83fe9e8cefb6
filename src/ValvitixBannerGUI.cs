/*
 * Draws a debug column of five immediate-mode GUI buttons, sized up on large screens.
 */
using UnityEngine;

public class ValvitixBannerGUI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI()
	{
		float top;
		float left;
		float buttonWidth;
		float buttonHeight;
		float step;
		
		top = 5;
		left = 5;
		// Buttons are 320x80 when either screen side is at least 960, else 160x40; with a step of
		// 90 the tops are 5, 95, 185, 275 and 365.
		buttonWidth = ((Screen.width>=960 || Screen.height>=960) ? 320 : 160);
		buttonHeight = ((Screen.width>=960 || Screen.height>=960) ? 80 : 40);
		step = buttonHeight+10;
		
		if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight),"ValvitixFullScreen"))
		{
		}
		if (GUI.Button(new Rect(left, top += step, buttonWidth, buttonHeight),"ValvitixSmallBanner"))
		{
		}
		if (GUI.Button(new Rect(left, top += step, buttonWidth, buttonHeight),"ValvitixShowPopUp"))
		{
		}
		if (GUI.Button(new Rect(left, top += step, buttonWidth, buttonHeight),"ShowSmallBannerWithSpecificPosition"))
		{
		}
		// The last button adds the step without storing it, since no button follows.
		if (GUI.Button(new Rect(left, top + step, buttonWidth, buttonHeight),"Sequence test (122333444455555)"))
		{
		}
	}
}
