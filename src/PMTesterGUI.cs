/*
 * Shows an in-game tester overlay that opens when the player traces a configured sequence of
 * screen-corner touches or mouse drags. A single instance registers itself in Awake and, in
 * Initialize, adds the config editor, providers list and XML display components. It then lets a
 * remote parameter enable or disable it. Start parses the Sequence string into corner tags, and
 * Update feeds corner changes into a sliding window that CheckInputSequence compares against them.
 * OnGUI draws a fixed row of tool buttons while the overlay is shown, and ShowScreen swaps which
 * sub-screen component is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PM.Utils;
using PM.Configuration;
using UnityEngine;

public class PMTesterGUI : MonoBehaviour
{
	/// <summary>
	/// Corner tags used both in the parsed Sequence and in the recorded input, so the two lists
	/// compare by plain string equality.
	/// </summary>
	private const string TopLeft = "TL";
	private const string TopRight = "TR";
	private const string BottomLeft = "BL";
	private const string BottomRight = "BR";

	public static event Action WasShownEvent;
	public static event Action WasHiddenEvent;
	public static event Action ResetInappsEvent;
	public static PMTesterGUI Instance;
	public static bool WasShown { get; private set; }

	/// <summary>
	/// False when no instance exists, so callers need no null check on Instance.
	/// </summary>
	public static bool IsShown { get { return Instance != null && !Instance.hidden;} }
	
	/// <summary>
	/// Appended to the hide button's label so the build in use is visible on screen.
	/// </summary>
	private readonly Version version = new Version(2, 2, 0);
	/// <summary>
	/// Corner tags separated by semicolons, for example "TL;BR;TL;". Start normalizes it once, so
	/// changes made after Start have no effect.
	/// </summary>
	public string Sequence = string.Empty;
	public string TestConfigSuffix = "_TEST";
	/// <summary>
	/// Fraction of each screen dimension that counts as a corner; 0.2 on a 1000-wide screen makes a
	/// corner zone 200 pixels wide.
	/// </summary>
	public float CornerSize = 0.2f;
	public bool EnableGUI; // disabled by default

	private const float buttonHeightRatio = 0.075f;
	private readonly string helpDocUrl = "https://docs.example/pm-tester-gui-help/";
	private ScreenCorner lastCorner = ScreenCorner.None;
	private Vector2 vTopLeft, vBottomLeft, vTopRight, vBottomRight;
	private GUIStyle buttonStyle;
	private GUIStyle backgroundBoxStyle;
	private Rect topButtonsBackgroundRect;
	private Color backgroundColor = new Color(0f, 0.5f, 0.5f, 0.8f);
	private float backgroundOpacity = 0.9f;
	private bool hidden = true;
	private PMConfigEditorGUI configEditorGUI;
	private PMProvidersGUI providersGUI;
	private PMXmlDisplayGUI xmlDisplayGUI;
	/// <summary>
	/// Hands out button rectangles in call order, so the order of GUI.Button calls in OnGUI fixes
	/// each button's slot.
	/// </summary>
	private PMGUIButtonArranger buttonArranger = new PMGUIButtonArranger(6, buttonHeightRatio, 0f);
	private DisplayScreen displayScreen;
	private ScreenOrientation orientation;
	/// <summary>
	/// Expected corner tags parsed from Sequence; stays empty when Sequence is invalid, which
	/// disables unlocking.
	/// </summary>
	private List<string> sequenceArray = new List<string>();
	/// <summary>
	/// Most recent corners entered by the current touch or drag, trimmed to the length of
	/// sequenceArray when checked.
	/// </summary>
	private List<string> inputSequence = new List<string>();
	private bool initialized;
	private bool stylesPrepared;

	private enum ScreenCorner
	{
		TopLeft = 0,
		BottomLeft,
		TopRight,
		BottomRight,
		None
	}

	private enum DisplayScreen
	{
		ConfigEditor = 0,
		ProvidersList,
		Plist,
		Campaign
	}

	private void Awake()
	{
		// When another PMTesterGUI already exists, this whole GameObject is destroyed, so the
		// first instance keeps Instance and its subscriptions.
		PMTesterGUI[] objects = FindObjectsOfType<PMTesterGUI> ();

		if (objects != null && objects.Length > 1) {
			Destroy (gameObject);
		}
		else {
			Instance = this;
			orientation = Screen.orientation;
			// Initializes without setting EnableGUI, so input is ignored until UpdateParameters or
			// Enable turns it on.
			Initialize ();
		}
	}

	private void OnDisable ()
	{
		// Hiding restores platform touches and the console button position when the component is
		// disabled while the overlay is open.
		if (!hidden) {
			HideAllTesterGUI ();
		}
	}

	private  void OnTesterGUIWasShown ()
	{
		// Set once and never cleared here, so it reports whether the overlay was ever opened.
		WasShown = true;

		if (WasShownEvent != null) {
			WasShownEvent ();
		}
	}

	private void OnTesterGUIWasHidden ()
	{
		if (WasHiddenEvent != null) {
			WasHiddenEvent ();
		}
	}
	
	private  void OnResetInapps ()
	{
		if (ResetInappsEvent != null) {
			ResetInappsEvent ();
		}
	}

	public void Enable()
	{
		enabled = true;
		Initialize(true);
	}

	public void Disable()
	{
		if (!hidden) {
			HideAllTesterGUI();
		}

		// The component stays enabled, but Update and OnGUI both do nothing while EnableGUI is
		// false.
		EnableGUI = false;
	}
	
	public static void RecalculateScreenSize() 
	{
		if (Instance != null)
		{
			Instance.RecalculateScreen();
		}
	}

	private void Start()
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("Start - Enabled: " + EnableGUI + ", Initialized: " + initialized, this);
		}

		string pattern = @"(TL;|TR;|BL;|BR;)+";
		// Normalization trace: "ul;dr" becomes "ul;dr;", then "UL;DR;", then "TL;BR;" after
		// ConvertSequence. A null or empty Sequence becomes ";", which matches nothing and logs
		// the empty warning.
		Sequence = CheckSemicolonAtSequenceEnd(Sequence);
		Sequence = Sequence.ToUpper();
		Sequence = ConvertSequence(Sequence);
		Regex regex = new Regex(pattern);
		MatchCollection matches = regex.Matches(Sequence);

		if (matches.Count == 0) {
			PMLogger.LogWarning("Sequence is empty! You must enter a sequence!", this);
		}
		else if (matches[0].ToString().CompareTo(Sequence) != 0)
		{
			PMLogger.LogWarning("Sequence is invalid. Not possible to unlock screen with this sequence.", this);
			if (PMLogger.DEBUG) {
				PMLogger.LogWarning ("In Sequence use only tags: TL;TR;BL;BR; with semicolon after each one.", this);
			}
		}
		else 
		{
			if(Sequence.EndsWith(";"))
			{
				// Removing the final semicolon keeps Split from producing a trailing empty entry,
				// so "TL;BR;" yields exactly ["TL","BR"].
				Sequence = Sequence.TrimEnd(';');
			}
			sequenceArray = new List<string>(Sequence.Split(';'));
		}

		GUI.depth = 0;
	}

	private void Update()
	{
		if (EnableGUI) {
			// An orientation change triggers a delayed recalculation of corners, styles and
			// sub-screen layout.
			if (orientation != Screen.orientation) {
				orientation = Screen.orientation;
				RecalculateScreen();
			}

			if (Application.isEditor || !Application.isMobilePlatform) {
				// A new press starts a fresh attempt, and only movement while held adds corners. A
				// mobile touch is tracked only during Moved phases, so a stationary finger adds
				// nothing.
				if (Input.GetMouseButtonDown(0)) {
					ResetTracking();
				} else if (Input.GetMouseButton(0)) {
					TrackTouch(Input.mousePosition);
				}
			} else {
				if (Input.touchCount > 0) {
					switch (Input.GetTouch (0).phase) {
					case TouchPhase.Began:
						ResetTracking ();
						break;
					case TouchPhase.Moved:
						TrackTouch (Input.GetTouch (0).position);
						break;
					}
				}
			}
		}
	}

	private void OnGUI()
	{
		if (EnableGUI && !hidden) {
			// Styles are built lazily here because GUI.skin may only be read inside OnGUI.
			// Resetting stylesPrepared elsewhere rebuilds them on the next GUI pass.
			if (!stylesPrepared) {
				PrepareStyles ();
			}

			GUI.Box (topButtonsBackgroundRect, string.Empty, backgroundBoxStyle);

			if (GUI.Button (buttonArranger.FirstButton (), "Open HELP", buttonStyle)) {
				Application.OpenURL (helpDocUrl);
			}

			if (GUI.Button (buttonArranger.NextButton (), "Clear all Prefs", buttonStyle)) {
				ClearAllPrefs ();
			}

			if (GUI.Button (buttonArranger.NextButton (), "Back From Background Event", buttonStyle)) {
				PluginManager.TriggerBackFromBackground ();
			}

			if (GUI.Button (buttonArranger.NextButton (), "Toggle FPS", buttonStyle)) {
				if (PMFPS.IsFpsShown) {
					PMFPS.HideFPS ();
				}
				else {
					PMFPS.ShowFPS ();
				}
			}

			if (GUI.Button (buttonArranger.NextButton (), "HIDE Tester GUI " + version, buttonStyle)) {
				HideAllTesterGUI ();
			}

			if (!PMLogger.DEBUG) {
				if (GUI.Button (buttonArranger.NextButton (), "FORCE DEBUG LOG", buttonStyle)) {
					ForceDebugLog ();
				}
			} else {
				// When debug logging is already on, the slot is skipped in place of drawing a
				// button, so later buttons keep the same positions.
				buttonArranger.SkipButton ();
			}

			if (GUI.Button (buttonArranger.NextButton (), "Reset\nInapps", buttonStyle)) {
				ResetInapps ();
			}

			//switch screen buttons
			DisplaySwitchScreenButtons ();

			if (GUI.Button (buttonArranger.NextButton (), "Quit game", buttonStyle)) {
				QuitGame ();
			}

			// The label always shows the last ad, but clicking logs it only when debug logging is
			// on.
			if (GUI.Button (buttonArranger.NextButton (), "Last Ad: " + PMActivityTracker.LastAdDisplayed, buttonStyle) && PMLogger.DEBUG) {
				PMLogger.Log ("Last Ad was: " + PMActivityTracker.LastAdDisplayed, this);
			}

			if (GUI.Button (buttonArranger.NextButton (), "Print GDPR consents to log", buttonStyle)) {
				PrintGDPRConsents ();
			}
		}
	}

	public void Initialize(Transform parent)
	{
		if (parent != null) {
			transform.parent = parent;
		}

		Initialize();
	}

	public void ShowTesterGUI()
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("ShowTesterGUI", this);
		}
		
		hidden = false;
		// Showing moves the console debug button, opens the config editor, and blocks platform
		// touches before listeners are notified.
		ChangeDebugButtonPosition (toRightTop: true);
		ShowScreen (DisplayScreen.ConfigEditor);
		PlatformPluginManager.DisableTouchesforPMTesterGUI ();
		OnTesterGUIWasShown ();
	}

	private void Initialize(bool enable)
	{
		EnableGUI = enable;
		Initialize ();
	}

	private void Initialize()
	{
		// Guarded so that Awake, Enable and Initialize(Transform) can all call it and
		// subscriptions and components are added only once.
		if (initialized) {
			return;
		}

		if (PMLogger.DEBUG) {
			PMLogger.Log ("Initialize.", PMLogLevel.NORMAL, this);
		}

		// Both events rerun UpdateParameters, so the remote flag can open or close the tester
		// whenever the configuration changes.
		PluginManager.PluginManagerIsReadyEvent += UpdateParameters;
		PlatformPluginManager.ConfigurationWasChangedEvent += UpdateParameters;

		if (!PluginManager.IsPluginManagerReady) {
			PluginManager.StartPluginManager ();
		}

		providersGUI = gameObject.AddComponent<PMProvidersGUI> ();
		configEditorGUI = gameObject.AddComponent<PMConfigEditorGUI> ();
		xmlDisplayGUI = gameObject.AddComponent<PMXmlDisplayGUI> ();
		configEditorGUI.CampaignDownloadedEvent += ShowDownloadedCampaign;
		CalculateScreenCorners ();
		// The background spans the full width and two button heights, 15 percent of the screen; on
		// a 1920-pixel-high screen that is 288 pixels.
		topButtonsBackgroundRect = new Rect (0, 0, Screen.width, buttonHeightRatio * 2 * Screen.height);
		initialized = true;
	}

	private void RecalculateScreen() 
	{
		StartCoroutine(RecalculateScreenCoroutine());
	}

	private IEnumerator RecalculateScreenCoroutine()
	{
		// Screen size and orientation are read only after two end-of-frame waits have passed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		orientation = Screen.orientation;
		// Requires Initialize to have run, since configEditorGUI and providersGUI are dereferenced
		// without a check.
		stylesPrepared = false;
		CalculateScreenCorners ();
		configEditorGUI.RecalculateScreenSizeNow ();
		topButtonsBackgroundRect = new Rect (0, 0, Screen.width, buttonHeightRatio * 2 * Screen.height);
		providersGUI.RefreshGUINow ();
		if (PMLogger.DEBUG) {
			PMLogger.Log ("RecalculateScreen to: " + Screen.width + " x " + Screen.height, this);
		}
	}

	private void CalculateScreenCorners()
	{
		// Screen positions here have y growing upward, so top corners need y at or above (1 -
		// CornerSize) of the height. With 1000x2000 and 0.2, top-left means x <= 200 and y >=
		// 1600.
		vTopLeft = new Vector2(Screen.width * CornerSize, Screen.height * (1 - CornerSize));
		vBottomLeft = new Vector2(Screen.width * CornerSize, Screen.height * CornerSize);
		vTopRight = new Vector2(Screen.width * (1 - CornerSize), Screen.height * (1 - CornerSize));
		vBottomRight = new Vector2(Screen.width * (1 - CornerSize), Screen.height * CornerSize);
		stylesPrepared = false;
	}
	
	private void PrepareStyles()
	{
		backgroundBoxStyle = PMUtils.CreateBackgroundBoxStyle (backgroundColor, backgroundOpacity);
		// Button text size is one third of a button's pixel height.
		buttonStyle = PMUtils.CreateStyle (GUI.skin.button, PMUtils.GetPixelHeight (buttonHeightRatio) / 3);
		stylesPrepared = true;
	}
	
	private void UpdateParameters ()
	{
		string val = PluginManager.GetRemoteParameter("PM_TESTER_GUI_ON");
		if (PMLogger.DEBUG) {
			PMLogger.Log ("UpdateParameters - PM_TESTER_GUI_ON: " + val, PMLogLevel.HIGH, this);
			PMLogger.Log ("Config url in plist: " + PluginManager.GetLocalParameter("xmlUrl"), PMLogLevel.HIGH, this);
		}
		
		// Case-insensitive: "true", "True" and "TRUE" all enable. Null, empty or any other value
		// disables.
		if (!string.IsNullOrEmpty(val) && "TRUE".Equals(val.ToUpper())) {
			Enable ();
		} else {
			Disable ();
		}
	}

	private void TrackTouch(Vector2 touchPosition)
	{
		ScreenCorner cornerTouched = GetCorner (touchPosition);
		
		// Only corner changes are recorded, including moves into the middle zone, which add no
		// tag. Leaving and re-entering top-left therefore records TL twice.
		if ( cornerTouched != lastCorner) {
			AddToInputSequence (cornerTouched);
			lastCorner = cornerTouched;
			CheckSequence ();
		}
	}

	private ScreenCorner GetCorner(Vector2 touchPosition)
	{
		// The checks run in this order, so if CornerSize exceeds 0.5 and zones overlap, the
		// earlier corner wins.
		if ((touchPosition.x <= vTopLeft.x) && (touchPosition.y >= vTopLeft.y)) {
			return ScreenCorner.TopLeft;
		} else if ((touchPosition.x <= vBottomLeft.x) && (touchPosition.y <= vBottomLeft.y)) {
			return ScreenCorner.BottomLeft;
		} else if ((touchPosition.x >= vTopRight.x) && (touchPosition.y >= vTopRight.y)) {
			return ScreenCorner.TopRight;
		} else if ((touchPosition.x >= vBottomRight.x) && (touchPosition.y <= vBottomRight.y)) {
			return ScreenCorner.BottomRight;
		} else {
			return ScreenCorner.None;
		}
	}

	private void AddToInputSequence(ScreenCorner corner)
	{
		if (corner != ScreenCorner.None && PMLogger.DEBUG) {
			PMLogger.Log ("AddToInputSequence: " + corner, PMLogLevel.LOW, this);
		}

		switch (corner)
		{
		case ScreenCorner.TopLeft:
			inputSequence.Add(TopLeft);
			break;
		case ScreenCorner.BottomLeft:
			inputSequence.Add(BottomLeft);
			break;
		case ScreenCorner.TopRight:
			inputSequence.Add(TopRight);
			break;
		case ScreenCorner.BottomRight:
			inputSequence.Add(BottomRight);
			break;
		}
	}

	private void ResetTracking()
	{
		inputSequence.Clear ();
		lastCorner = ScreenCorner.None;
	}

	private void CheckSequence()
	{
		// An empty sequenceArray, caused by an invalid or missing Sequence, means no gesture can
		// ever toggle the overlay.
		if (sequenceArray.Count > 0) {
			if (CheckInputSequence ()) {
				// The same gesture toggles the overlay, opening it when hidden and closing it when
				// shown.
				if (hidden) {
					ShowTesterGUI ();
				} else {
					HideAllTesterGUI ();
				}
			}
		}
	}

	private void ShowScreen(DisplayScreen nextScreenToShow)
	{
		HideAllScreens();
		displayScreen = nextScreenToShow;
		// All screens are hidden first so only the chosen sub-screen component is visible.
		ShowScreen();
	}

	private void ShowDownloadedCampaign(string name, string url, Dictionary<string, string> dict)
	{
		HideAllScreens();
		// Campaign has no switch buttons of its own, so DisplaySwitchScreenButtons falls to its
		// default branch while it is shown.
		displayScreen = DisplayScreen.Campaign;
		xmlDisplayGUI.Show(dict, name, url);
	}

	// switch between screen buttons
	private void DisplaySwitchScreenButtons()
	{
		// Each screen offers buttons for the other two screens, and exactly two slots are used in
		// every case so the following buttons stay in place.
		switch (displayScreen) {
		case DisplayScreen.ConfigEditor:
			ConfigEditorSwitchScreenButtons ();
			break;
		case DisplayScreen.ProvidersList:
			ProvidersSwitchScreenButtons ();
			break;
		case DisplayScreen.Plist:
			PlistSwitchScreenButtons ();
			break;
		default:
			if (GUI.Button (buttonArranger.NextButton (), "Show Config Editor", buttonStyle)) {
				ShowScreen (DisplayScreen.ConfigEditor);
			}

			if (GUI.Button (buttonArranger.NextButton (), "Show Plist", buttonStyle)) {
				ShowScreen (DisplayScreen.Plist);
			}
			break;
		}
	}

	private void ConfigEditorSwitchScreenButtons()
	{
		if (GUI.Button (buttonArranger.NextButton (), "Show Providers", buttonStyle)) {
			ShowScreen (DisplayScreen.ProvidersList);
		}
		
		if (GUI.Button (buttonArranger.NextButton (), "Show Plist", buttonStyle)) {
			ShowScreen (DisplayScreen.Plist);
		}
	}

	private void ProvidersSwitchScreenButtons()
	{
		if (GUI.Button (buttonArranger.NextButton (), "Show Config Editor", buttonStyle)) {
			ShowScreen (DisplayScreen.ConfigEditor);
		}
		
		if (GUI.Button (buttonArranger.NextButton (), "Show Plist", buttonStyle)) {
			ShowScreen (DisplayScreen.Plist);
		}
	}

	private void PlistSwitchScreenButtons()
	{
		if (GUI.Button (buttonArranger.NextButton (), "Show Config Editor", buttonStyle)) {
			ShowScreen (DisplayScreen.ConfigEditor);
		}
		
		if (GUI.Button (buttonArranger.NextButton (), "Show Providers", buttonStyle)) {
			ShowScreen (DisplayScreen.ProvidersList);
		}
	}

	private void ShowScreen()
	{
		if (!initialized) {
			PMLogger.LogWarning("Not initialized!", this);
			return;
		}

		switch (displayScreen)
		{
		case DisplayScreen.ConfigEditor:
			configEditorGUI.ShowConfigEditorGUI(TestConfigSuffix, buttonHeightRatio * 2);
			break;
		case DisplayScreen.ProvidersList:
			providersGUI.ShowProvidersGUI();
			break;
		case DisplayScreen.Plist:
			xmlDisplayGUI.Show(PlatformPluginManager.GetLocalParameters());
			break;
		// Reached for Campaign, which falls back to the config editor.
		default:
			configEditorGUI.ShowConfigEditorGUI(TestConfigSuffix, buttonHeightRatio * 2);
			break;
		}
	}

	private void HideAllTesterGUI()
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("HideAllTesterGUI", this);
		}
		
		hidden = true;
		HideAllScreens ();
		ChangeDebugButtonPosition (toRightTop: false);
		PlatformPluginManager.EnableTouchesforPMTesterGUI ();

		if (PMFPS.IsFpsShown)
		{
			PMFPS.ResetMinimumFPS (1.5f, 3);
		}

		OnTesterGUIWasHidden ();
	}

	private void HideAllScreens()
	{
		// Before Initialize the sub-screen components are null, so hiding is skipped.
		if (initialized) {
			if (PMLogger.DEBUG) {
				PMLogger.Log ("HideAllScreens", PMLogLevel.LOW, this);
			}
			configEditorGUI.HideConfigEditorGUI ();
			providersGUI.HideProvidersGUI ();
			xmlDisplayGUI.Hide ();
		}
	}

	private void QuitGame()
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("QuitGame", PMLogLevel.LOW, this);
		}

		// Quitting is deferred to the end of the frame rather than done inside the GUI callback.
		StartCoroutine (DelayedQuit ());
	}

	private IEnumerator DelayedQuit()
	{
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}

	private bool CheckInputSequence()
	{
		if (inputSequence.Count < sequenceArray.Count) {
			return false;
		}

		// The oldest entries are dropped so only the latest N corners are compared. With a
		// sequence of [TL,BR], input [BR,TL,BR] trims to [TL,BR] and matches.
		while (inputSequence.Count > sequenceArray.Count)
		{
			inputSequence.RemoveAt(0);
		}

		for (int i = 0; i < sequenceArray.Count; i++)
		{
			if (inputSequence[i].CompareTo(sequenceArray[i]) != 0)
			{
				return false;
			}
		}

		// Clearing after a match means the next toggle needs the full sequence traced again.
		ResetTracking();

		return true;
	}

	private string CheckSemicolonAtSequenceEnd(string seq)
	{
		// A null input still gains a semicolon, becoming ";".
		if (seq != null && seq.EndsWith(";")) {
			return seq;
		}

		return seq + ";";
	}

	/// <summary>
	/// Replaces the UL, DL, DR and UR tag spellings with TL, BL, BR and TR; it runs after ToUpper,
	/// so lowercase input is also converted.
	/// </summary>
	private string ConvertSequence(string sequence)
	{
		bool converted = false;

		if (sequence.Contains("UL")) {
			sequence = sequence.Replace("UL", TopLeft);
			converted = true;
		}

		if (sequence.Contains("DL")) {
			sequence = sequence.Replace("DL", BottomLeft);
			converted = true;
		}

		if (sequence.Contains("DR")) {
			sequence = sequence.Replace("DR", BottomRight);
			converted = true;
		}

		if (sequence.Contains("UR")) {
			sequence = sequence.Replace("UR", TopRight);
			converted = true;
		}

		if (converted && PMLogger.DEBUG) {
			PMLogger.LogWarning(string.Concat("Sequence converted to: ", sequence, " - please use new sequence form."), this);
		}
		
		return sequence;
	}

	private void ForceDebugLog()
	{
		PMLogger.DEBUG = true;
		// The static flag makes sure only one console object is created, and it is parented under
		// this object.
		if (!Console.isInstance)
		{
			Console.isInstance = true;
			GameObject obj = new GameObject("PluginManagerConsole", typeof (Console));
			obj.transform.parent = transform;
		}

		PMLogger.Log ("Force enabled DEBUG log", this);
		ChangeDebugButtonPosition (toRightTop: true);
	}

	private void ChangeDebugButtonPosition(bool toRightTop)
	{
		Console.ChangeDebugButtonPosition (toRightTop);
	}

	private void ResetInapps()
	{
		PMLogger.LogWarning ("Can't Reset Inapps. AndroidStoreKitProvider not found!", this);
		OnResetInapps ();
	}

	private void ClearAllPrefs()
	{
		// Deletes every PlayerPrefs key in the game, not only keys used by this tester.
		PlayerPrefs.DeleteAll ();
		if (PMLogger.DEBUG) {
			PMLogger.Log ("Prefs cleared!", this);
		}
	}

	private void PrintGDPRConsents()
	{
		var manager = ConsentManager.Instance;
		var consents = manager.GetConsents();
		// Logs one line per consent type with its granted value and whether the manager reports it
		// as required.
		foreach (KeyValuePair<ConsentType, bool> entry in consents) {
			PMLogger.Log ("Consent: " + entry.Key + " - " + entry.Value + ", required: " + manager.IsConsentRequired(entry.Key), this);
		}
	}
}
