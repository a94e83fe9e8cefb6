/*
 * Adapts the ValvitixBanner singleton to the plugin manager's ad and banner interfaces. Initialize
 * makes sure a ValvitixBanner exists, loading a prefab under this object when none is found, and
 * subscribes to its end-of-fullscreen event; without that call no end event reaches the game.
 * ShowAd and ShowMoreGames open the same fullscreen view, and the isAdShow flag, set only by
 * ShowAd, decides which end event fires when it closes. Banner calls turn a BannerPosition into a
 * pixel rectangle for ValvitixBanner.
 */
using UnityEngine;

using PM.Utils;
using PM.Interface;

/// <summary>
/// Fullscreen and banner ads drawn by ValvitixBanner; its events reach the game only through the
/// AdAction events declared here.
/// </summary>
public class ValvitixAdsProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider
{
	/// <summary>
	/// Picture choice for ShowAd's fullscreen; if never set it holds the enum's zero value, AM.
	/// </summary>
	ValvitixBanner.InterestitialProvider _providerName;

	public ValvitixBanner.InterestitialProvider ProviderName {
		set { _providerName = value; }
		get { return _providerName; }
	}

	#region IAdsProvider Actions
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	#endregion

	#region IBannerProvider Actions
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	public event AdActionString ClickOnBannerEvent;
	#endregion

	// Use this for initialization
	public void Initialize(Transform parent, string[] ids)
	{
		if (PMLogger.DEBUG) PMLogger.Log("Start Valvitix Ads Initialization");
		
		// Attach to parent if needed
		if (parent != null)
		{
			this.transform.parent = parent;
		}

		// Create Valvitix scene
		if (ValvitixBanner.Instance == null)
		{
			// The prefab is expected to contain a ValvitixBanner, since InitEventHandlers uses
			// ValvitixBanner.Instance right after this and would fail on null.
			GameObject bannerObject = (GameObject)Instantiate(Resources.Load("PluginManager/ValvitixBannerAll"));
			bannerObject.transform.parent = this.transform;
		}
		
		// Each call adds another subscription, so calling Initialize twice raises the end events
		// twice per close.
		InitEventHandlers();
		
		if (PMLogger.DEBUG) PMLogger.Log("Finish Valvitix Ads Initialization");
	}
	
	public void Initialize(string[] ids)
	{
		Initialize(null, ids);
	}
	
	#region Ad Delegates
	
	/// <summary>
	/// These raisers check for null so that an event with no subscribers is skipped instead of
	/// throwing.
	/// </summary>
	private void OnAdFail()
	{
		if (AdFailEvent != null) 
			AdFailEvent();
	}
	
	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null) 
			EndOfAdEvent();
	}
	
	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null) 
			EndOfMoreGamesEvent();
	}
	
	private void OnBannerHide()
	{
		if (BannerHideEvent != null) 
			BannerHideEvent();
	}
	
	private void OnBannerNotShown()
	{
	}
	
	#endregion
	
	
	//--------------------------------------------------------------------
	#region private properties
	
	private void InitEventHandlers()
	{
		ValvitixBanner.Instance.EndOfFullscreenAdEvent += EndOfFullscreenAd;
	}
	
	/// <summary>
	/// Clears the flag before raising the event, so a handler that calls ShowAd again keeps its new
	/// true value.
	/// </summary>
	void EndOfFullscreenAd()
	{
		if (PMLogger.DEBUG) PMLogger.Log("Valvitix Banners end of fullscreen");
		bool wasAd = isAdShow;
		isAdShow = false;
		if (wasAd)
			OnEndOfAd();
		else
			OnEndOfMoreGames();
	}
	
	void OnClickOnBanner()
	{
	}
	#endregion

	public bool ShowAd(string variant)
	{
		// The provider applies only to this one ShowFullScreen call and is reset right after, so
		// ShowMoreGames, which sets none, gets the rotating picture counter.
		ValvitixBanner.Instance.interestitialProvider = ProviderName;
		ValvitixBanner.Instance.ShowFullScreen ();
		ValvitixBanner.Instance.interestitialProvider = ValvitixBanner.InterestitialProvider.whatever;

		// Set here and cleared when the fullscreen ad ends.
		isAdShow = true;
		return true;
	}
	
	public bool ShowMoreGames(string variant)
	{
		ValvitixBanner.Instance.ShowFullScreen ();
		return true;
	}

	public bool ShowBanner(BannerPosition bannerPosition)
	{
		// Only the three bottom positions move the banner down; every other position uses top 0.
		bool isBottom = bannerPosition == BannerPosition.bottom_center || bannerPosition == BannerPosition.bottom_left || bannerPosition == BannerPosition.bottom_right;

		// Offsets are in points of a 1024x768 iPad or 480x320 iPhone screen, e.g. a 728x90 iPad
		// banner at bottom landscape sits at 768-90=678.
		if (PluginManager.GetLocalParameter("isLandscape") == "true")
		{
			// Any device type other than the two iPads falls back to the 320x50 iPhone banner.
			if (ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD2 || ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD3)
				ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition (20f, isBottom ? 678 : 0, 728f, 90f);
			else
				ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition (80f, isBottom ? 270 : 0, 320f, 50f);
		}
		else
		{
			// Portrait swaps the reference sides, so the bottoms are 1024-90=934 for iPad and
			// 480-50=430 for iPhone; iPhone landscape above uses 320-50=270.
			if (ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD2 || ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD3)
				ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition (20f, isBottom ? 934 : 0, 728f, 90f);
			else
				ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition (0f, isBottom ? 430 : 0, 320f, 50f);
		}
	
		return true;
	}
	
	public bool HideBanner()
	{
		ValvitixBanner.Instance.HideSmallBanner();
		
		// BannerHideEvent is raised right after hiding, whatever the banner's state was.
		OnBannerHide();
		
		return true;
	}

	bool isAdShow = false;
	bool isProviderEnable = true;
	bool isBannerEnable = true;

	/// <summary>
	/// True from ShowAd until ValvitixBanner reports the fullscreen closed.
	/// </summary>
	public bool IsAdShowed { get { return isAdShow; } }
	public bool IsBannerShowed { get { return false; } }

	public bool IsProviderEnable { get { return isProviderEnable; } set { isProviderEnable = value; } }
	public bool IsBannerEnable { get { return isBannerEnable; } set { isBannerEnable = value; } }
}
