/*
 * Abstract base for an on-screen text box: subclasses set displayString and implement Reset and
 * UpdateParameters, then call Show or Hide. Initialize adds a PMTouchArea whose touch-up runs
 * Reset, hooks UpdateParameters to configuration changes and builds the GUI style. While shown,
 * Update watches for an orientation or screen-size change and starts a coroutine that waits two
 * frame ends, re-reads the screen, recomputes the rectangle from displayPosition, rebuilds the
 * style and moves the touch area. OnGUI draws the label into that rectangle on every GUI pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PM.Utils;

public abstract class PMCounter : MonoBehaviour
{
	/// <summary>
	/// Sets the box height, which is fontSize * 1.25 * lines; a font size of 20 with 4 lines gives
	/// 100 pixels.
	/// </summary>
	protected int displayLinesCount = 4;
	protected DisplayPositionEnum displayPosition = DisplayPositionEnum.BottomLeft;
	/// <summary>
	/// Box width as a fraction of screen width, also used to centre or right-align it in
	/// SetDisplayOffset.
	/// </summary>
	protected float counterWidthRatio = 0.2f;
	private float counterOpacity = 0.8f;
	private Vector2 screenSize = Vector2.zero;
	private Color counterColor = new Color(0, 0.5f, 0.5f);
	protected string displayString;
	protected bool show;
	protected bool recalculatingScreen;
	protected ScreenOrientation orientation;
	protected Rect backgroundRect;
	protected GUIStyle counterStyle;

	public bool IsInitialized { get; private set; }

	private float counterHeightRatio;
	private float counterPixelHeight;
	private Vector2 offset;

	private PMTouchArea touchArea;

	/// <summary>
	/// Static, so all counters share one lookup table, built the first time GetDisplayPosition
	/// finds a non-empty value.
	/// </summary>
	private static Dictionary<string, int> stringToDisplayPositionMap;

	public abstract void Reset();
	protected abstract void UpdateParameters();

	protected virtual void Awake()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
	}

	protected virtual void Update()
	{
		if(!show)
		{
			return;
		}

		// Skips the check while the coroutine runs, so one change does not start overlapping
		// coroutines.
		if(recalculatingScreen)
		{
			return;
		}

		if(orientation != Screen.orientation || IsScreenSizeChanged())
		{
			RecalculateScreen();
		}
	}

	private void OnGUI()
	{
		if(!show)
		{
			return;
		}
		if(!string.IsNullOrEmpty(displayString))
		{
			GUI.Label(backgroundRect, displayString, counterStyle);
		}
	}

	protected virtual void Initialize()
	{
		touchArea = gameObject.AddComponent<PMTouchArea>();

		// A touch-up inside the box area resets the counter.
		touchArea.AreaTouchUpEvent += Reset;
		orientation = Screen.orientation;
		GetScreenSize();

		// If the plugin manager is not ready yet, parameters arrive later through the
		// ConfigurationWasChangedEvent subscription below.
		if(PluginManager.IsPluginManagerReady)
		{
			UpdateParameters();
		}

		PlatformPluginManager.ConfigurationWasChangedEvent += UpdateParameters;

		// Also sets counterPixelHeight, which RecalculateCounterPosition needs before the first
		// Show.
		SetCounterStyle();

		IsInitialized = true;
	}

	protected virtual void Show()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
		Reset();
		// The rectangle is only updated two frame ends later, so until then OnGUI draws at the
		// previous rectangle.
		RecalculateScreen();

		show = true;
		if(touchArea != null)
		{
			touchArea.Enable();
		}
	}

	protected void Hide()
	{
		show = false;

		if(touchArea != null)
		{
			touchArea.Disable();
		}
	}
	
	protected void RecalculateScreen()
	{
		// StartCoroutine needs an active object, so on an inactive one no recalculation happens
		// and the old rectangle stays.
		if(gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(RecalculateScreenCoroutine());
		}
	}

	protected bool IsScreenSizeChanged()
	{
		return screenSize.x != Screen.width || screenSize.y != Screen.height;
	}

	IEnumerator RecalculateScreenCoroutine()
	{
		recalculatingScreen = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		orientation = Screen.orientation;
		GetScreenSize();
		// Position runs before style, so it uses counterPixelHeight from the previous style; a
		// font-size change shows in the height only on the next recalculation.
		RecalculateCounterPosition();
		SetCounterStyle();

		SetAreaToMonitor();

		recalculatingScreen = false;

		yield break;
	}

	private void GetScreenSize()
	{
		screenSize.x = Screen.width;
		screenSize.y = Screen.height;

		if(PMLogger.DEBUG) {PMLogger.Log("GetScreenSize: " + screenSize.x + ", " + screenSize.y, PMLogLevel.LOW, this);}
	}
	
	protected void RecalculateCounterPosition()
	{
		// With a 100 pixel box on a 1000 pixel high screen the ratio is 0.1, and SetDisplayOffset
		// uses it for vertical placement.
		counterHeightRatio = counterPixelHeight / Screen.height;

		SetDisplayOffset();

		// Offsets are fractions, turned into pixels here; on a 1000x1000 screen, BottomRight with
		// width ratio 0.2 and height ratio 0.1 gives x 800, y 900, width 200, height 100.
		backgroundRect.Set(offset.x * screenSize.x, offset.y * screenSize.y, counterWidthRatio * screenSize.x, counterPixelHeight);

		if(PMLogger.DEBUG) {PMLogger.Log("Counter rect: " + backgroundRect, PMLogLevel.LOW, this);}
	}

	private void SetCounterStyle()
	{
		int fontSize = PMUtils.GetPixelHeight(0.025f);
		counterStyle = PMUtils.CreateStyle(counterColor, counterOpacity, Color.white, fontSize, TextAnchor.UpperLeft);
		counterPixelHeight = fontSize * 1.25f * displayLinesCount;
	}

	private void SetAreaToMonitor()
	{
		touchArea.SetAreaToMonitor(offset.x * Screen.width, offset.y * Screen.height, counterWidthRatio * Screen.width, counterHeightRatio * Screen.height);
	}

	protected void GetDisplayPosition(string remoteParameterName)
	{
		// Upper-casing makes the lookup below accept any letter case.
		string rawPosition = PluginManager.GetRemoteParameter(remoteParameterName).ToUpper();

		if(!string.IsNullOrEmpty(rawPosition))
		{
			if(stringToDisplayPositionMap == null)
			{
				// Codes map to indices 0 to 8 in row order (top, middle, bottom; left, centre,
				// right), and the switch then maps each index to its enum value.
				stringToDisplayPositionMap = new Dictionary<string, int>(9)
				{
					{"TLEFT", 0},
					{"TCENTER", 1},
					{"TRIGHT", 2},
					{"MLEFT", 3},
					{"MCENTER", 4},
					{"MRIGHT", 5},
					{"BLEFT", 6},
					{"BCENTER", 7},
					{"BRIGHT", 8}
				};
			}

			int outValue;

			if(stringToDisplayPositionMap.TryGetValue(rawPosition, out outValue))
			{
				switch(outValue)
				{
					case 0:
						displayPosition = DisplayPositionEnum.TopLeft;
						break;
					case 1:
						displayPosition = DisplayPositionEnum.TopCenter;
						break;
					case 2:
						displayPosition = DisplayPositionEnum.TopRight;
						break;
					case 3:
						displayPosition = DisplayPositionEnum.MiddleLeft;
						break;
					case 4:
						displayPosition = DisplayPositionEnum.MiddleCenter;
						break;
					case 5:
						displayPosition = DisplayPositionEnum.MiddleRight;
						break;
					case 6:
						displayPosition = DisplayPositionEnum.BottomLeft;
						break;
					case 7:
						displayPosition = DisplayPositionEnum.BottomCenter;
						break;
					case 8:
						displayPosition = DisplayPositionEnum.BottomRight;
						break;
				}
			}
			else
			{
				// An unknown code and an empty value both fall back to BottomRight, not to the
				// field's BottomLeft default.
				displayPosition = DisplayPositionEnum.BottomRight;
			}
		}
		else
		{
			displayPosition = DisplayPositionEnum.BottomRight;
		}

		if(PMLogger.DEBUG)
		{
			PMLogger.Log(remoteParameterName + " - display position: " + rawPosition + " -> " + displayPosition, this);
		}
	}

	/// <summary>
	/// GUI coordinates start at the top-left with y downward, so bottom placement is 1 minus the
	/// height ratio and centring takes off half the size; it needs touchArea, so Initialize must
	/// have run.
	/// </summary>
	private void SetDisplayOffset()
	{
		switch(displayPosition)
		{
		case DisplayPositionEnum.TopLeft:
			offset.x = 0f;
			offset.y = 0f;
			break;
		case DisplayPositionEnum.TopCenter:
			offset.x = 0.5f - (counterWidthRatio / 2);
			offset.y = 0f;
			break;
		case DisplayPositionEnum.TopRight:
			offset.x = 1f - counterWidthRatio;
			offset.y = 0f;
			break;
		case DisplayPositionEnum.MiddleLeft:
			offset.x = 0f;
			offset.y = 0.5f - counterHeightRatio / 2;
			break;
		case DisplayPositionEnum.MiddleCenter:
			offset.x = 0.5f - counterWidthRatio / 2;
			offset.y = 0.5f - counterHeightRatio / 2;
			break;
		case DisplayPositionEnum.MiddleRight:
			offset.x = 1f - counterWidthRatio;
			offset.y = 0.5f - counterHeightRatio / 2;
			break;
		case DisplayPositionEnum.BottomLeft:
			offset.x = 0f;
			offset.y = 1f - counterHeightRatio;
			break;
		case DisplayPositionEnum.BottomCenter:
			offset.x = 0.5f - counterWidthRatio / 2;
			offset.y = 1f - counterHeightRatio;
			break;
		case DisplayPositionEnum.BottomRight:
			offset.x = 1f - counterWidthRatio;
			offset.y = 1f - counterHeightRatio;
			break;
		default:
			offset.x = 0f;
			offset.y = 0f;
			break;
		}

		SetAreaToMonitor();
	}
}
