/*
 * Draws a two-button modal popup with Unity's immediate-mode GUI and reports the outcome through
 * events. Initialize sizes the layout once from the current screen. ShowPMPopup stores the texts
 * and raises DisableAllTouchesEvent. OnGUI then draws the box, label and buttons every frame until
 * one is pressed. A press raises EnableAllTouchesEvent, hides the popup and passes the chosen
 * button's text to ClickButtonEvent.
 */
using UnityEngine;
using PM.Utils;

public class PMPopup : MonoBehaviour
{

	public event AdAction DisableAllTouchesEvent;
	public event AdAction EnableAllTouchesEvent;
	public event AdActionString ClickButtonEvent;
		
	/// <summary>
	/// Gates all drawing in OnGUI; StartPMPopup sets it and a press on either button clears it.
	/// </summary>
	private bool usePMPopup;

	private bool bigPopup;
	private GUISkin popupSkin;
	private Rect box;
	private Rect label;
	private Rect icon;
	/// <summary>
	/// Holds two rects, for the left and right buttons; button texts past the second are never
	/// drawn.
	/// </summary>
	private Rect[] buttonRects;
	
	struct PopupParams
	{
		public string title;
		public string message;
		public string[] buttons;
	}
	
	private PopupParams popupParams;
	
	private void OnDisableAllTouches()
	{
		if ( DisableAllTouchesEvent != null )
			DisableAllTouchesEvent();
	}
	
	private void OnEnableAllTouches()
	{
		if ( EnableAllTouchesEvent != null )
			EnableAllTouchesEvent();
	}
	
	private void OnClickButton(string button)
	{
		if ( ClickButtonEvent != null )
			ClickButtonEvent(button);
	}
	
	public virtual void Initialize(Transform parent)
	{
		if ( parent != null )
			transform.parent = parent;
		
		// Layout is computed from the Screen size at this call only, so Initialize must run before
		// the first ShowPMPopup.
		PrepareParameters();
	}
	
	public virtual void ShowPMPopup(string title, string message, string[] buttons)
	{
		StartPMPopup(title, message, buttons);
	}
	
	/// <summary>
	/// The buttons array needs at least two entries, because OnGUI reads indexes 0 and 1 on every
	/// frame while the popup is shown.
	/// </summary>
	protected void StartPMPopup(string title, string message, string[] buttons)
	{
		popupParams.title = title;
		popupParams.message = message;
		popupParams.buttons = buttons;
		
		usePMPopup = true;
		
		OnDisableAllTouches();
	}
	
	protected void PrepareParameters()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ACHTUNG PreparePMPopupParameters");
		
		// A screen gets the 600x300 popup and the retina skin only when both sides exceed 1000
		// pixels; 1920x1000 stays small because its height is not above 1000.
		if ( Screen.width > 1000 && Screen.height > 1000 )
		{
			bigPopup = true;
		}
		else
		{
			bigPopup = false;
		}
		
		float popupWidth;
		float popupHeight;
		
		if ( bigPopup )
		{
			popupWidth = 600;
			popupHeight = 300;
			
			popupSkin = Resources.Load("PluginManager/NativeIOS7Skin/NativeIOS7Skin_retina") as GUISkin;
		}
		else
		{
			popupWidth = 300;
			popupHeight = 150;
			
			popupSkin = Resources.Load("PluginManager/NativeIOS7Skin/NativeIOS7Skin") as GUISkin;
		}
		
		PreparePopupRects(popupWidth, popupHeight);
	}
	
	private void PreparePopupRects(float width, float height)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ACHTUNG PreparePopupRects");

		float centerX = Screen.width / 2;
		float centerY = Screen.height / 2;
		
		box = new Rect(
			centerX - width/2,
			centerY - height/2,
			width,
			height);
		
		// Worked example for the 300x150 popup on an 800x600 screen: box is (250,225,300,150) and
		// space is 3. Both buttons sit at y 327 with width 145.5 and height 45, the left at x 253
		// and the right at x 401.5. The label is (253,255,297,66).
		float space = width * 0.01f;
		
		buttonRects = new Rect[2];
		buttonRects[0] = new Rect(
			box.x + 1 * space,
			box.y + height*0.7f - space,
			width*0.5f - 1.5f * space,
			height*0.3f);
			
		buttonRects[1] = new Rect(
			centerX + space/2,
			box.y + height*0.7f - space,
			width*0.5f - 1.5f * space,
			height*0.3f);
		
		float labelHeight = buttonRects[0].y - box.y - height*0.2f - 2f * space;

		label = new Rect(
			box.x + 1*space,
			box.y + height*0.2f,
			width - 1*space,
			labelHeight);
	}
	
    private void OnGUI()
    {
    	if ( usePMPopup )
    	{
	        GUI.skin = popupSkin;
	        
	        GUI.Box(box, popupParams.title);
	        
	        GUI.Label(label, popupParams.message);
	        
	        if ( GUI.Button(buttonRects[0], popupParams.buttons[0]) )
	        {
	        	OnEnableAllTouches();
	        	// Cleared before the click event fires, so a handler that opens a new popup keeps
	        	// it visible.
	        	usePMPopup = false;
	        	OnClickButton(popupParams.buttons[0]);
	        }
	        
	        if ( GUI.Button(buttonRects[1], popupParams.buttons[1]) )
	        {
	        	OnEnableAllTouches();
	        	usePMPopup = false;
	        	OnClickButton(popupParams.buttons[1]);
	        }
	        
	        // Restores the default skin so that other OnGUI code is not drawn with the popup skin.
	        GUI.skin = null;
	    }
    }
    
}
