/*
 * Turns interstitial video callbacks into C# events. Each public method logs a fixed message when
 * PMLogger.DEBUG is set. It then raises its matching parameterless event if any handler is
 * attached. The string argument is ignored by every method, so callers learn only which outcome
 * happened.
 */
using UnityEngine;
using PM.Utils;

public class CrossPromoInterstitialVideoAdsManager : MonoBehaviour 
{
    /// <summary>
    /// None of these events carries the error text passed to the methods below. A subscriber that
    /// needs failure details cannot get them here.
    /// </summary>
    public event AdAction CrossPromoAdsManagerInterstitialVideoClickEvent;
    public event AdAction CrossPromoAdsManagerInterstitialVideoSuccessEvent;
    public event AdAction CrossPromoAdsManagerInterstitialVideoCloseEvent;
    public event AdAction CrossPromoAdsManagerInterstitialVideoFailEvent;
    public event AdAction CrossPromoAdsManagerInterstitialVideoCanceledEvent;
    
    //-------------------------------------- CrossPromoAds Interstitial Interface ---------------------------------------
    public void InterstitialVideoClicked(string error)
	{
		if(PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoAdsManager : CrossPromoAds Interstitial Video Click");	
		}
		// Invoking a delegate with no handlers attached would throw NullReferenceException, so
		// each method checks for null before raising. The same guard repeats in all five methods.
		if(CrossPromoAdsManagerInterstitialVideoClickEvent != null)
		{
            CrossPromoAdsManagerInterstitialVideoClickEvent();
		}
	}
	
	public void InterstitialVideoSuccess(string error)
	{
		if(PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoAdsManager : CrossPromoAds Interstitial Video Success");	
		}
		if(CrossPromoAdsManagerInterstitialVideoSuccessEvent != null)
		{
            CrossPromoAdsManagerInterstitialVideoSuccessEvent();
		}
	}
	
	public void InterstitialVideoClose(string error)
	{
		if(PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoAdsManager : CrossPromoAds Interstitial Video Close");	
		}
		if(CrossPromoAdsManagerInterstitialVideoCloseEvent != null)
		{
            CrossPromoAdsManagerInterstitialVideoCloseEvent();
		}
	}
	
	/// <summary>
	/// The error string is neither logged nor forwarded. A failure reaches subscribers only as a
	/// bare event.
	/// </summary>
	public void InterstitialVideoFail(string error)
	{
		if(PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoAdsManager : CrossPromoAds Interstitial Video Fail");	
		}
		if(CrossPromoAdsManagerInterstitialVideoFailEvent != null)
		{
            CrossPromoAdsManagerInterstitialVideoFailEvent();
		}
	}
	
	public void InterstitialVideoCanceled(string error)
	{
		if(PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoAdsManager : CrossPromoAds Interstitial Video Canceled");	
		}
		if(CrossPromoAdsManagerInterstitialVideoCanceledEvent != null)
		{
            CrossPromoAdsManagerInterstitialVideoCanceledEvent();
		}
	}
}
