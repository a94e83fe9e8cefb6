/*
 * Sets a static country code from the device region, marks the manager ready, and raises
 * LocalizationManagerReadyEvent.
 */
using UnityEngine;
using PM.Utils;

public class PMLocalizationManager : MonoBehaviour
{
	public static event AdAction LocalizationManagerReadyEvent;

	public static bool IsReady { get; private set; }

	/// <summary>
	/// Two-letter upper-case region code, or XX when the region has none.
	/// </summary>
	public static string CountryByIp { get; private set; }

	// Without a native lookup the country comes from the device's region.
	public void Initialize()
	{
		CountryByIp = PMNativeUtils.GetAppstoreLang();
		IsReady = true;
		if (PMLogger.DEBUG) PMLogger.Log("PMLocalizationManager : country " + CountryByIp, this);
		if (LocalizationManagerReadyEvent != null)
		{
			LocalizationManagerReadyEvent();
		}
	}
}
