/*
 * Keeps static more-games lists of app icons and banners; each list holds at most one entry per
 * app id.
 */
using System.Collections.Generic;
using System.Globalization;

public static class PMMGAppList
{
	public static List<PMMGAppInfo> mgAppList = new List<PMMGAppInfo>();
	public static List<PMMGAppInfo> mgBannerList = new List<PMMGAppInfo>();

	public static void ClearMGAppList()
	{
		mgAppList.Clear();
		mgBannerList.Clear();
	}

	// Icons are cached by PMNewResourceManager under "PMII_<appId>".
	public static void AddMGApp(string appId, int priority, string title, string rating, float iconDelay)
	{
		float stars;
		// Parsed with the invariant culture, so "4.5" reads as 4.5 on any device; unparsable text
		// gives 0.
		if (!float.TryParse(rating, NumberStyles.Float, CultureInfo.InvariantCulture, out stars))
			stars = 0f;
		// Adding an app id again replaces its entry and moves it to the end.
		mgAppList.RemoveAll(x => x.appId == appId);
		mgAppList.Add(new PMMGAppInfo { appId = appId, iconInResources = "PMII_" + appId, title = title, rating = stars, priority = priority });
	}

	// Banners are cached under "PMMGB_<appId>" and keep the order they are listed in.
	public static void AddMGBanner(string appId, int version, float delay)
	{
		mgBannerList.RemoveAll(x => x.appId == appId);
		// Priority is the list position at insertion, counted after any older entry with the same
		// id is removed.
		mgBannerList.Add(new PMMGAppInfo { appId = appId, iconInResources = "PMMGB_" + appId, title = string.Empty, priority = mgBannerList.Count });
	}
}
