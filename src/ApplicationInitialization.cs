using System;
using AndroidTools;
using IAP;
using PluginAgents;

/// <summary>
/// The game's start-up, run once from the loading scene (LoadSceneAfterInit): starts the plugin
/// manager and the services built on it, marks the application initialized and opens the menu
/// scene.
/// </summary>
public static class ApplicationInitialization
{
	public static bool IsInitialized { get; private set; }

	/// <summary>
	/// Raised once, when the start-up is done and before the menu scene loads.
	/// </summary>
	public static event Action InitializedEvent;

	/// <summary>
	/// The services start only on the first call; every call opens the menu scene.
	/// </summary>
	public static void InitInstance()
	{
		if (!IsInitialized)
		{
			Initialize();
		}
		UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
	}

	private static void Initialize()
	{
		// Config download, providers and parameters; everything below asks the plugin manager.
		PluginManager.StartPluginManager();
		AndroidQualityChangeManager.Instance.Init();

		// Purchases first: the ad policy depends on what was bought.
		StoreManager.Instance.InitInApps();
		AdManager.InitStatic();
		AdManager.Init();
		VideoAdRequest.InitVideoAds();

		SocialAgent.Init();
		AdvertIconManager.Instance.InitIcons();
		InstalledAppsBase.Instance.InitIDList();
		UnityCallSDK.Instance.Init();
		// Keeps each vehicle's damage from run to run.
		ParkingGame.VehicleDamage.VehicleDamageManager.Instance.Init();

		// The input manager starts on first use: it loads its settings and follows menus and scenes.
		InControlWrapperInitializer.Init();
		_ = InputManagement.InputManager.InputMode;

		IsInitialized = true;
		if (InitializedEvent != null)
		{
			InitializedEvent();
		}
	}
}
