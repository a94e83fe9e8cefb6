using System.Runtime.InteropServices;
using UnityEngine;

public class PMWKTagsBinding : MonoBehaviour
{
    /// <summary>
    /// Entry points resolved at link time inside the native player build; they exist only where
    /// that native code is linked.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _PMLoadWebView(string url);


	[DllImport ("__Internal")]
	private static extern void _PMWKTagsLoad(string placement, string tag);

	[DllImport ("__Internal")]
	private static extern void _PMWKTagsShow(string placement);

	[DllImport ("__Internal")]
	private static extern bool _PMWKTagsIsReady(string placement);

    public static void LoadWebView(string url)
    {
			// Major OS version 9 and newer gets the in-app web view; older versions hand the URL
			// to the system.
			if (PM.Utils.PMNativeUtils.GetOSVersion () >= 9) {
				_PMLoadWebView (url);
			} else {
				Application.OpenURL (url);
			}
    }


	public static void LoadTag(string url, string type){
		if (PM.Utils.PMLogger.DEBUG) {
			PM.Utils.PMLogger.Log("PMWKTagsBinding LoadInterstitial: "+url+" : "+type);
		}

		_PMWKTagsLoad(url, type);
	}


	public static void ShowTag(string type){
		if (PM.Utils.PMLogger.DEBUG) {
			PM.Utils.PMLogger.Log("PMWKTagsBinding ShowTag: "+type);
		}
		_PMWKTagsShow(type);

	}
		public static bool IsTagReady(string placement){

			return _PMWKTagsIsReady(placement);
		}
}
