using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by name and tells listeners when a load starts and when it has finished.
/// The menu scene also holds the garage; the loading scene is the one that runs the app's start-up.
/// </summary>
public static class UnitySceneManager
{
	public const string LoadingSceneName = "loading";
	public const string MenuSceneName = "menu";
	public const string GameSceneName = "game";

	/// <summary>
	/// Raised with the scene's name before a scene replaces the current one.
	/// </summary>
	public static event Action<string> LoadSceneStarted;

	/// <summary>
	/// Raised with the scene's name once it is loaded, for every scene load after the first use of
	/// this class (also additive ones and loads not started here).
	/// </summary>
	public static event Action<string> LoadSceneFinished;

	private static string currentSceneName;
	private static string previousSceneName;

	static UnitySceneManager()
	{
		currentSceneName = SceneManager.GetActiveScene().name;
		SceneManager.sceneLoaded += HandleSceneLoaded;
	}

	public static string CurrentSceneName
	{
		get { return currentSceneName; }
	}

	/// <summary>
	/// The scene last added on top of the current one with LoadUnitySceneAdditive; empty again after
	/// a scene is loaded on its own.
	/// </summary>
	public static string LastLoadedScene { get; private set; }

	public static bool CurrentSceneEquals(string sceneName)
	{
		return currentSceneName == sceneName;
	}

	public static bool PreviousSceneEquals(string sceneName)
	{
		return previousSceneName == sceneName;
	}

	public static void LoadUnityScene(string sceneName)
	{
		if (LoadSceneStarted != null)
		{
			LoadSceneStarted(sceneName);
		}
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Adds the scene to the current one; menus and scene history stay as they are.
	/// </summary>
	public static void LoadUnitySceneAdditive(string sceneName)
	{
		LastLoadedScene = sceneName;
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	private static void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (mode == LoadSceneMode.Single)
		{
			previousSceneName = currentSceneName;
			currentSceneName = scene.name;
			LastLoadedScene = null;
		}
		if (LoadSceneFinished != null)
		{
			LoadSceneFinished(scene.name);
		}
	}
}
