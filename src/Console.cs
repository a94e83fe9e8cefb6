/*
 * Keeps Unity log messages received while enabled in a capped list and shows them in an on-screen
 * window opened by a small button. The static methods reach the live instance to move that button
 * between bottom-left and top-right and to resize both rects from the current screen size. The
 * window can clear the list or save it as an RTF file in persistent data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Internal: a public global Console would hide System.Console from the assemblies that use this one.
internal class Console : MonoBehaviour
{
	private const int MaxMessages = 500;

	public static bool isInstance;

	private static Console instance;
	/// <summary>
	/// Static, so a position chosen before any console exists applies when Awake runs Recalculate.
	/// </summary>
	private static bool buttonAtRightTop;

	private List<ConsoleMessage> entries = new List<ConsoleMessage>();
	private bool show;
	private Vector2 scrollPosition;
	private Rect buttonRect;
	private Rect windowRect;

	public static void ChangeDebugButtonPosition(bool toRightTop)
	{
		buttonAtRightTop = toRightTop;
		RecalculateScreenSize();
	}

	public static void RecalculateScreenSize()
	{
		if (instance != null)
		{
			instance.Recalculate();
		}
	}

	private void Awake()
	{
		instance = this;
		isInstance = true;
		Recalculate();
	}

	private void OnEnable()
	{
		// Messages logged while the console is disabled are not kept.
		Application.logMessageReceived += HandleLog;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			isInstance = false;
		}
	}

	private void HandleLog(string message, string stackTrace, LogType type)
	{
		entries.Add(new ConsoleMessage { message = message, stackTrace = stackTrace, type = type });
		// The oldest entry goes first: the 501st message drops entry 0.
		if (entries.Count > MaxMessages)
		{
			entries.RemoveAt(0);
		}
	}

	private void Recalculate()
	{
		// The rects follow the screen only when Recalculate runs; at 1920x1080 the button is
		// 192x54 at (0,1026), or at (1728,0) when it sits top-right.
		float width = Screen.width * 0.1f;
		float height = Screen.height * 0.05f;
		buttonRect = buttonAtRightTop
			? new Rect(Screen.width - width, 0, width, height)
			: new Rect(0, Screen.height - height, width, height);
		windowRect = new Rect(Screen.width * 0.05f, Screen.height * 0.05f, Screen.width * 0.9f, Screen.height * 0.85f);
	}

	private void OnGUI()
	{
		if (GUI.Button(buttonRect, show ? "Hide Log" : "Log"))
		{
			show = !show;
		}
		if (!show)
		{
			return;
		}

		GUILayout.BeginArea(windowRect, GUI.skin.box);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		for (int i = 0; i < entries.Count; i++)
		{
			GUILayout.Label("[" + entries[i].type + "] " + entries[i].message);
		}
		GUILayout.EndScrollView();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Clear"))
		{
			entries.Clear();
		}
		if (GUILayout.Button("Save"))
		{
			PMRTFTool.SaveLogToRTF(Application.persistentDataPath, "PMConsoleLog.rtf", entries, "Plugin Manager log", System.DateTime.Now.ToString());
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
