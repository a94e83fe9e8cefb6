/*
 * Implements the ad provider interfaces without showing any ad: calls report success, and the
 * completion events are raised at the end of the current frame. ShowAd leads to EndOfAdEvent and
 * HideBanner to BannerHideEvent, each through a coroutine, while banner visibility is kept only as
 * a flag. More games is reported unavailable and an interstitial is always reported cached.
 */
using UnityEngine;
using System.Collections;

public class EmptyAdProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider, ICachedInterstitial
{
    private bool isBannerShowed = false;
    private bool isProviderEnable = true;
    private bool isBannerEnable = true;

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
            FalseBackFromBackgroundEvent();
    }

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
        if (BannerIsNotShownEvent != null)
            BannerIsNotShownEvent();
    }

    private void OnClickOnBanner()
    {
        if (ClickOnBannerEvent != null)
            ClickOnBannerEvent("Empty");
    }

    public event AdAction FalseBackFromBackgroundEvent;
    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;
    public event AdActionString ClickOnBannerEvent;

    public void Initialize(Transform parent, string[] ids)
    {
        // The ids are ignored, and a null parent leaves the object where it is.
        if (parent != null)
            transform.parent = parent;
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    public bool ShowAd(string variant)
    {
        // The coroutine is started by name, so this string must keep matching the method name.
        StartCoroutine("WaitBeforeEndOfAd");
        if (PM.Utils.PMLogger.DEBUG)
            PM.Utils.PMLogger.Log("SHOW EMPTY AD HELL YEAH");
        // True is returned before EndOfAdEvent fires, so listeners added right after this call in
        // the same frame still receive it.
        return true;
    }

    public bool ShowMoreGames(string variant)
    {
        // Reports more games as unavailable and raises no event.
        return false;
    }

    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
        isBannerShowed = true;
        return true;
    }

    public bool ShowBanner(BannerPosition bannerPosition)
    {
        isBannerShowed = true;
        return true;
    }

    public bool HideBanner()
    {
        StartCoroutine(WaitBeforeEndOfBanner());
        // The flag clears at once, while BannerHideEvent waits for the end of the frame.
        isBannerShowed = false;
        return true;
    }

    IEnumerator WaitBeforeEndOfAd()
    {
		yield return new WaitForEndOfFrame();
		OnEndOfAd();
    }

    IEnumerator WaitBeforeEndOfBanner()
    {
		yield return new WaitForEndOfFrame();
		OnBannerHide();
    }

    public bool IsAdShowed
    {
        // Never reports an ad as showing, even right after ShowAd.
        get { return false; }
    }

    public bool IsBannerShowed
    {
        get { return isBannerShowed; }
    }

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    public bool IsBannerEnable
    {
        get { return isBannerEnable; }
        set { isBannerEnable = value; }
    }

    #region ICachedInterstitial implementation

    public void CacheInterstitial(string variant)
    {
    }

    /// <summary>
    /// Always true, so callers never wait on CacheInterstitial, which does nothing.
    /// </summary>
    public bool IsInterstitialCached()
    {
        return true;
    }

    #endregion
}
