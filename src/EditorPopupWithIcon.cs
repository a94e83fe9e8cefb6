/*
 * Simulates in the editor a popup with an app icon, title, message and buttons, drawn with
 * immediate-mode GUI. Initialize must run before ShowPopup, because it creates the icon-URL map
 * and starts looking up each app's store info one app at a time. ShowPopup stores the text, starts
 * downloading the icon texture when a URL is known, and turns the popup on. OnGUI draws it every
 * frame until a button is clicked; the click hides the popup, drops the texture and raises
 * ClickButtonEvent with that button's text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EditorPopupWithIcon : MonoBehaviour, IPopupWithIcon 
{
	
	public event AdActionString ClickButtonEvent;
	
	Dictionary<string, string> iconsUrl;
	/// <summary>
	/// Counts icon lookups in flight: DownloadAllIcons raises it before each TryGetIcon and waits
	/// until TryGetIcon lowers it back to zero, so lookups run one after another.
	/// </summary>
	private int iconSemafor;
	
	private Texture tex;
	private bool popupActive = false;
	private string title;
	private string message;
	private string[] buttons;
	
	void OnClickButton(string button)
	{
		if(ClickButtonEvent != null) { ClickButtonEvent(button); }
	}

	public bool IsAppInstalled(string appId) 
	{
		return true;
	}
	
	public void Initialize(Transform parent, string[] apps)
	{
		if(parent != null) 
		{ 
			transform.parent = parent; 
		}
		
		iconsUrl = new Dictionary<string, string>();
		StartCoroutine(DownloadAllIcons(apps));
	}
	
	public void ShowPopup(string appId, string title, string message, string[] buttons)
	{
		this.title = title;
		this.message = message;
		this.buttons = buttons;
		// Failed lookups and info without artwork both map to null, so no download starts and the
		// popup shows without an icon.
		if(iconsUrl.ContainsKey(appId) && iconsUrl[appId] != null) 
		{ 
			StartCoroutine(TryGetIconTex(iconsUrl[appId])); 
		}
		popupActive = true;
	}
	
	private System.Collections.IEnumerator DownloadAllIcons(string[] apps) 
	{
		iconSemafor = 0;
		for(int i = 0; i < apps.Length; i++)
		{
			iconSemafor++;
			if(PM.Utils.PMLogger.DEBUG)
			{
				PM.Utils.PMLogger.Log("next appId=" + apps[i] + " with i=" + i);
			}
			StartCoroutine(TryGetIcon(apps[i]));
			// When the time scale is zero, scaled-time waits would not finish, so it waits one
			// frame at a time instead.
			while(iconSemafor > 0) 
			{
				if(Time.timeScale > 0.0f) 
				{
					yield return new WaitForSeconds(1.0f); 
				}
				else 
				{
					yield return new WaitForEndOfFrame(); 
				}
			}
		}
	}
	
	private System.Collections.IEnumerator TryGetIcon(string appId) 
	{
		WWW popupRequest = new WWW("http://ax.itunes.apple.com/WebObjects/MZStoreServices.woa/wa/wsLookup?id=" + appId);
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("XY Download app info=" + appId);
		}
		yield return popupRequest;
		if(popupRequest.isDone && string.IsNullOrEmpty(popupRequest.error))
		{
			string info = popupRequest.text;
			if(!iconsUrl.ContainsKey(appId))
			{
				iconsUrl.Add(appId, GetUrlFromAppInfo(info));
			}
		}
		else 
		{
			iconsUrl.Add(appId, null);
			Debug.LogWarning("WARNING problem with connections to get itunes info about app " + appId);
		}
		iconSemafor--;	
	}

	private string GetUrlFromAppInfo(string appInfo) //"artworkUrl60":"http://a210.phobos.apple.com/us/r30/Purple/26/bc/14/dj.epjmukfi.61.png"
	{
		string artworkUrlKey = "artworkUrl60\":\"";
		int startIndex = appInfo.IndexOf(artworkUrlKey);
		string result = null;
		if(startIndex == -1) { return result; }
		// If the text holds the key followed by X and a closing quote, startIndex lands on X's
		// first character and endIndex on that quote, so the result is X; with no key the result
		// is null.
		startIndex = startIndex + artworkUrlKey.Length;
		int endIndex = appInfo.IndexOf('"', startIndex);
		result = appInfo.Substring(startIndex, endIndex-startIndex);
		return result;
	}
	
	private System.Collections.IEnumerator TryGetIconTex(string url) 
	{
		WWW popupRequest = new WWW(url);
		yield return popupRequest;
		if(popupRequest.isDone && string.IsNullOrEmpty(popupRequest.error))
		{
			tex = popupRequest.texture;
		}
	}

	void OnGUI() 
	{
		if(popupActive) 
		{
			GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.05f, 
			                 Screen.width * 0.5f, Screen.height * 0.75f), title);
			
			GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.35f, 
			                 Screen.width * 0.4f, Screen.height * 0.1f), message);
			
			if(tex != null) 
			{ 
				GUI.DrawTexture(new Rect(Screen.width * 0.3f, Screen.height * 0.06f,
				                         Screen.width * 0.4f, Screen.height * 0.18f), tex); 
			}
			
			// Buttons share 40% of the screen width: with two buttons, each is 0.2 wide, and the
			// second starts at 0.5 of the width.
			float width = 0.4f / buttons.Length;
			
			for(int i = 0; i != buttons.Length; i++) 
			{
				if(GUI.Button(new Rect(Screen.width * (0.3f + i * width), Screen.height * 0.5f, 
			                                   Screen.width * width, Screen.height * 0.1f), buttons[i])) 
				{
					popupActive = false;
					tex = null;
					OnClickButton(buttons[i]);
				}
			}
		}
	}
}
