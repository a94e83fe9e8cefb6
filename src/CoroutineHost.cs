using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A lasting hidden object that runs coroutines for classes that are not MonoBehaviours and passes
/// on the application's pause and resume.
/// </summary>
public class CoroutineHost : MonoBehaviour
{
	private static CoroutineHost instance;
	private static Action<bool> applicationPause;

	/// <summary>
	/// Raised with true when the application goes to the background and false when it returns.
	/// </summary>
	public static event Action<bool> ApplicationPause
	{
		add
		{
			// The host must exist to receive OnApplicationPause.
			CreateIfNeeded();
			applicationPause += value;
		}
		remove
		{
			applicationPause -= value;
		}
	}

	public static Coroutine HostCoroutine(IEnumerator routine)
	{
		return CreateIfNeeded().StartCoroutine(routine);
	}

	public static void StopHostedCoroutine(IEnumerator routine)
	{
		if (instance != null)
		{
			instance.StopCoroutine(routine);
		}
	}

	private static CoroutineHost CreateIfNeeded()
	{
		if (instance == null)
		{
			GameObject host = new GameObject("CoroutineHost");
			DontDestroyOnLoad(host);
			instance = host.AddComponent<CoroutineHost>();
		}
		return instance;
	}

	private void OnApplicationPause(bool pause)
	{
		if (applicationPause != null)
		{
			applicationPause(pause);
		}
	}
}
