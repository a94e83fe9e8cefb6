/*
 * Twitter provider for macOS that implements IProvider. Initialize only reparents the object and
 * logs. CanUserTweet returns false and the Tweet methods have empty bodies. The private helpers
 * wait for a download and locate a Twitter folder beside the application data.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using PM.Utils;


public class MacOSTwitterProvider : MonoBehaviour, IProvider
{
	private bool isProviderEnable = true;

	private void OnFalseBackFromBackground ()
	{	
		if (FalseBackFromBackgroundEvent != null) {
			FalseBackFromBackgroundEvent ();
		}
	}

	//logic events
	public event AdAction FalseBackFromBackgroundEvent;

	/// <summary>
	/// The ids are ignored; a null parent keeps the current parent.
	/// </summary>
	public void Initialize (Transform parent, string[] ids)
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("Start Twitter Initialization");
		}	

		if (parent != null) {
			transform.parent = parent;
		}

		if (PMLogger.DEBUG) {
			PMLogger.Log ("Finish Twitter Initialization");
		}
	}
		
	public bool IsProviderEnable {
		get {
			return isProviderEnable;
		}
		set {
			isProviderEnable = value;
		}
	}

	public bool CanUserTweet ()
	{
		return false;
	}

	public void Tweet (string status)
	{
		
	}

	public void Tweet (string status, string pathToImage)
	{
		
	}

	public void Tweet (string status, string pathToImage, string link)
	{	
	}

	public void TweetWithUrlGraphic (string status, string urlToImage, string link)
	{
		
	}

	private IEnumerator DownloadResource (string url, string status, string link)
	{
		WWW www = new WWW (url);

		if (PMLogger.DEBUG) {
			PMLogger.Log ("Twitter START DOWNLOAD graphics " + url);
		}

		// Run as a coroutine, this suspends until the WWW request finishes.
		yield return www;
	}

	private string GetResourcesDirectoryPath ()
	{
		// The folder sits in the parent of Application.dataPath, not inside it.
		DirectoryInfo parent = Directory.GetParent (Application.dataPath);
		string twitterDir = parent.FullName + "/Twitter";

		// The folder is created on first use, so the returned path always exists.
		if (!System.IO.Directory.Exists (twitterDir)) {
			System.IO.Directory.CreateDirectory (twitterDir);
		}

		return twitterDir;
	}
}
