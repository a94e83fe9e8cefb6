/*
 * Provides a hidden developer console for switching between the production and test remote
 * configs. StartDebug and StopDebug manage one persistent instance. Init reads the
 * ENABLE_TEST_GESTURE remote parameter and builds five screen zones. While the gesture is on,
 * Update passes each finished first touch to ProcessTouch, which steps through the zones in order
 * and opens the console after the fifth. OnGUI then draws an appendix text field and buttons that
 * refresh the config, clear saved data, reload the first scene or close the console; refresh
 * results come back as popups.
 */
using UnityEngine;

public class PMHelper : MonoBehaviour
{
	// Custom parameter to input config name appendix ie. "_Test" for XML_URL_Test
	private string testConfigNameAppendix = "_Test";

	// Key used to get XML_URL parameter from main config
	private readonly string localParameterUrlKey = "xmlUrl";

	// Buttons for PM prompt
	private readonly string[] promptButtonsPM = new string[2] { "Load Production Config", "Load Test Config" };

	// Buttons for regular prompt
	private readonly string[] promptButtons = new string[3]
	{
		"Clear",
		"Reload",
		"Exit"
	};

	// Buttons UI options
	private readonly GUILayoutOption[] buttonOptions = new GUILayoutOption[2]
	{
		GUILayout.Width(Screen.width / 3f),
		GUILayout.Height(Screen.height / 8f)
	};

	// Enable and disable DEV console
	private bool enableDevConfig = false;
	// Display buttons
	private bool isConsoleOpen = false;
	// Tracks the order of touches on screen
	private int lastTouchID;
	// Contains the locations of touch zones on screen
	private Rect[] screenRects;

	// Singleton instance
	private static PMHelper m_Instance;

	/// <summary>
	/// Uses a component already in the scene, or creates a new GameObject for one. Either way it is
	/// marked to survive scene loads the first time it is resolved.
	/// </summary>
	public static PMHelper Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (PMHelper)Object.FindObjectOfType(typeof(PMHelper));
				if (m_Instance == null)
				{
					m_Instance = new GameObject(typeof(PMHelper).Name).AddComponent<PMHelper>();
				}

				DontDestroyOnLoad(m_Instance.gameObject);
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// An empty suffix keeps the current appendix, which starts as "_Test". Init runs again on
	/// every call.
	/// </summary>
	public static void StartDebug(string suffix = "")
	{
		if (!string.IsNullOrEmpty(suffix))
		{
			Instance.testConfigNameAppendix = suffix;
		}
		Instance.Init();
	}

	/// <summary>
	/// Destroying the GameObject runs OnDestroy, which removes the config refresh handlers.
	/// </summary>
	public static void StopDebug()
	{
		if (m_Instance != null)
		{
			Destroy(m_Instance.gameObject);
			m_Instance = null;
		}
	}

	private void OnDestroy()
	{
		PluginManager.RefreshConfigFailEvent -= RefreshFail;
		PluginManager.RefreshConfigSuccessEvent -= RefreshSuccess;
	}

	private void Update()
	{
		// Only the first touch is checked, and only when it lifts, so each tap counts once.
		if (enableDevConfig && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended)
		{
			ProcessTouch(Input.touches[0].position);
		}
	}

	private void OnGUI()
	{
		if (!isConsoleOpen)
		{
			return;
		}

		GUILayout.Label("Config Appendix");
		// The edited appendix is used the next time Load Test Config is clicked.
		testConfigNameAppendix = GUILayout.TextField(testConfigNameAppendix);
		for (int i = 0; i < promptButtonsPM.Length; i++)
		{
			ButtonView(i, promptButtonsPM, PMButtonAction);
		}
		for (int j = 0; j < promptButtons.Length; j++)
		{
			ButtonView(j, promptButtons, ButtonAction);
		}
	}

	private void ButtonView(int button, string[] buttons, System.Action<int> buttonAction)
	{
		if (GUILayout.Button(buttons[button], buttonOptions))
		{
			buttonAction(button);
		}
	}

	public void Init()
	{
		// Only a case-insensitive "true" turns the gesture on; a missing, empty or any other value
		// turns it off.
		string enableDevConfigValue = PluginManager.GetRemoteParameter("ENABLE_TEST_GESTURE");
		if (string.IsNullOrEmpty(enableDevConfigValue))
		{
			enableDevConfig = false;
		}
		else
		{
			enableDevConfig = string.Equals(enableDevConfigValue, "true", System.StringComparison.InvariantCultureIgnoreCase);
		}

		if (!enableDevConfig)
		{
			// Disabling the component stops Update and OnGUI, and the singleton GameObject is
			// destroyed as well.
			enabled = false;
			if (m_Instance != null)
			{
				Destroy(m_Instance.gameObject);
				m_Instance = null;
			}
		}
		else
		{
			enabled = true;
		}
		PluginManager.RefreshConfigFailEvent += RefreshFail;
		PluginManager.RefreshConfigSuccessEvent += RefreshSuccess;
		float zoneWidth = Screen.width / 2f;
		float zoneHeight = Screen.width / 2f;
		// Resets gesture progress so a repeated Init starts again from the first zone.
		lastTouchID = 0;
		// Zones are squares half the screen width wide, placed in screen coordinates at the four
		// corners in turn; the fifth zone repeats the second.
		screenRects = new Rect[5]
		{
			new Rect(0f, 0f, zoneWidth, zoneHeight),
			new Rect(Screen.width - zoneWidth, 0f, zoneWidth, zoneHeight),
			new Rect(Screen.width - zoneWidth, Screen.height - zoneHeight, zoneWidth, zoneHeight),
			new Rect(0f, Screen.height - zoneHeight, zoneWidth, zoneHeight),
			new Rect(Screen.width - zoneWidth, 0f, zoneWidth, zoneHeight)
		};
	}

	private void RefreshFail()
	{
		PluginManager.ShowPopup("REFRESH FAIL", "REFRESH FAIL", "REFRESH FAIL");
	}

	private void RefreshSuccess()
	{
		PluginManager.ShowPopup("REFRESH SUCCESS", "REFRESH SUCCESS", "REFRESH SUCCESS");
	}

	private void ProcessTouch(Vector2 touchPosition)
	{
		// lastTouchID is the index of the zone the next tap must hit. For example, taps in zones
		// 0, 1, 2 and 3 raise it to 4, and a tap in zone 4 then opens the console and resets it to
		// 0.
		if (lastTouchID < screenRects.Length && screenRects[lastTouchID].Contains(touchPosition))
		{
			if (lastTouchID == screenRects.Length - 1)
			{
				OpenDevPrompt();
				lastTouchID = 0;
			}
			else
			{
				lastTouchID++;
				Debug.Log(">>>>>>>>>>>>> lastTouchID " + lastTouchID);
			}
		}
		else if (lastTouchID != 0)
		{
			// A tap outside the expected zone restarts the sequence, and that tap is not counted
			// as a hit on zone 0.
			lastTouchID = 0;
			Debug.Log(">>>>>>>>>>>>> zero " + lastTouchID);
		}
	}

	private void OpenDevPrompt()
	{
		Debug.Log("OPEN PM CONSOLE");
		isConsoleOpen = true;
	}

	private void ButtonAction(int value)
	{
		Debug.Log("ButtonAction");
		switch (value)
		{
			case 0:
				Debug.Log("PM CLEARING...");
				// Clear wipes all PlayerPrefs, then recursively deletes every subdirectory of the
				// persistent data path; files directly inside it are left. Each path is rebuilt
				// from the folder's last name segment and PMUtils.DirSeparator.
				PlayerPrefs.DeleteAll();
				string dataPath = PMUtils.PersistentDataPath;
				if (System.IO.Directory.Exists(dataPath))
				{
					string[] folderNames = GetFolderNames(dataPath);
					for (int i = 0; i < folderNames.Length; i++)
						System.IO.Directory.Delete(dataPath + PMUtils.DirSeparator + System.IO.Path.GetFileName(folderNames[i]), true);
				}
				break;
			case 1:
				// Reload loads the scene at build index 0.
				PMUtils.LoadScene(0);
				break;
			case 2:
				Debug.Log("CLOSE PM CONSOLE");
				isConsoleOpen = false;
				break;
		}
	}

	/// <summary>
	/// Returns the full paths of the immediate subdirectories whose names don't end in ".meta",
	/// each kept whole. A missing directory gives an empty array.
	/// </summary>
	public string[] GetFolderNames(string directory)
	{
		Debug.Log(directory);
		if (System.IO.Directory.Exists(directory))
		{
			string[] directories = System.IO.Directory.GetDirectories(directory);
			System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();
			for (int index = 0; index < directories.Length; ++index)
			{
				if (!directories[index].EndsWith(".meta"))
				{
					int length = directories[index].Length;
					if (length > 0 && length <= directories[index].Length)
						strList.Add(directories[index].Substring(0, length));
				}
			}
			return strList.ToArray();
		}
		return new string[0];
	}

	private void PMButtonAction(int value)
	{
		switch (value)
		{
			case 0:
				Debug.Log("DEV CMD REFRESHING CONFIG: " + PluginManager.GetLocalParameter(localParameterUrlKey));
				// The outcome arrives through RefreshSuccess or RefreshFail, which Init registers.
				PluginManager.RefreshConfig(PluginManager.GetLocalParameter(localParameterUrlKey));
				break;
			case 1:
				Debug.Log("DEV CMD REFRESHING TEST CONFIG: " + PluginManager.GetLocalParameter(localParameterUrlKey) + testConfigNameAppendix);
				// The appendix is added to the end of the whole xmlUrl value, so with the default
				// the URL ends in "_Test".
				PluginManager.RefreshConfig(PluginManager.GetLocalParameter(localParameterUrlKey) + testConfigNameAppendix);
				break;
		}
	}
}
