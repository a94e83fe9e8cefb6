/*
 * Polls up to four attached gamepads each frame and exposes their state as per-pad or combined
 * queries. Update stores a Copy of each current packet as the previous state and reads the
 * joystick names. It then sends each pad whose name contains a known substring to one of two
 * mapping readers and applies a stick dead zone. isDown and getAnalog read only the current
 * packets. isPressed also checks the previous ones, so it fires only on the frame a press begins.
 * OnGUI draws a full-screen debug readout, and Start must run before Update because it allocates
 * the packet arrays.
 */
using UnityEngine;

public class PadController : MonoBehaviour
{
	/// <summary>
	/// Fixed cap on tracked pads; the array sizes and every loop in Update use it, and any
	/// joysticks past the fourth are ignored.
	/// </summary>
	private static int mMAXCONTROLLERS = 4;
	/// <summary>
	/// Used only in the OnGUI debug header.
	/// </summary>
	private static string mVersion = "0.03";
	/// <summary>
	/// Set on each Update to the smaller of the joystick name count and 4, and 0 until the first
	/// Update; it bounds the per-pad loops and the combined queries.
	/// </summary>
	private int mActivePadCount = 0;
	/// <summary>
	/// Current-frame state per pad slot, indexed 0 to 3; slot i is read from Unity joystick number
	/// i + 1.
	/// </summary>
	private ControllerPacket[] mPadData;
	/// <summary>
	/// Previous-frame state, filled at the top of Update; only isPressed reads it.
	/// </summary>
	private ControllerPacket[] mPadDataOld;
	/// <summary>
	/// Latest Input.GetJoystickNames result; null until the first Update runs.
	/// </summary>
	private string[] mPadName;
	
	/// <summary>
	/// Substrings matched against pad names with Contains: Update sends entries 0 and 4 to
	/// readSHIELDPAD and 1 to 3 to readXBOX360, and KnownPad accepts any of them.
	/// </summary>
	private string[] mPADS = new string[] {
		"NVIDIA Corporation NVIDIA Controller v01",
		"Controller (Wireless Gamepad F710)",
		"XBOX 360 For Windows",
		"Afterglow Gamepad for Xbox 360",
		"Broadcom Bluetooth HID"
	};
	
	
	/// <summary>
	/// Returns the count from the last Update rather than querying the input system again.
	/// </summary>
	public int PadCount ()
	{
		return mActivePadCount;
	}
	
	/// <summary>
	/// True when pad id's name contains any entry; the loop does not stop at the first match, which
	/// leaves the result unchanged. id must be below the current name count.
	/// </summary>
	public bool KnownPad (int id)
	{
		bool r = false;
		foreach (string pad in mPADS) {
			if ((mPadName [id]).Contains (pad)) {
				r = true;
			}
		}
		return r;
	}
	
	

	

	
	/// <summary>
	/// Allocates all four slots up front, so queries on any id below 4 find a packet even for a pad
	/// that was never read.
	/// </summary>
	void Start ()
	{
		mPadData = new ControllerPacket[mMAXCONTROLLERS];
		mPadDataOld = new ControllerPacket[mMAXCONTROLLERS];

		for (int i = 0; i < mMAXCONTROLLERS; i++) {
			mPadData [i] = new ControllerPacket ();
			mPadDataOld [i] = new ControllerPacket ();
		}
	}
	
	void Update ()
	{
		for (int i = 0; i < mMAXCONTROLLERS; i++) {
			// This must run before the reads below overwrite mPadData; otherwise isPressed would
			// compare a frame with itself and never fire.
			mPadDataOld [i] = mPadData [i].Copy ();
		}
		
		mPadName = Input.GetJoystickNames ();
		// For example six joystick names give 4, and one name gives 1.
		mActivePadCount = Mathf.Min (mPadName.Length, mMAXCONTROLLERS);
		
		
		
		// The checks are separate ifs, so a name containing several entries is read by each
		// matching reader in turn and the last read wins. A name matching none keeps its earlier
		// packet values, yet the dead zone still runs on it.
		for (int i = 0; i < mActivePadCount; i++) {
			if ((mPadName [i]).Contains (mPADS [0]))
				readSHIELDPAD (i);
			
			if ((mPadName [i]).Contains (mPADS [1]))
				readXBOX360 (i);
			
			if ((mPadName [i]).Contains (mPADS [2]))
				readXBOX360 (i);
			
			if ((mPadName [i]).Contains (mPADS [3]))
				readXBOX360 (i);
			
			if ((mPadName [i]).Contains (mPADS [4]))
				readSHIELDPAD (i);
			
			filterAnalogs (i);
		}
	}
	
	void filterAnalogs (int id)
	{
		// Sticks only; triggers pass through unfiltered. Each axis is tested on its own, so 0.15
		// becomes 0 while -0.25 stays, and a stick at (0.1, 0.9) becomes (0, 0.9).
		float threshhold = 0.2f;
		
		if (Mathf.Abs (mPadData [id].leftStickX) < threshhold)
			mPadData [id].leftStickX = 0.0f;
		
		if (Mathf.Abs (mPadData [id].leftStickY) < threshhold)
			mPadData [id].leftStickY = 0.0f;
		
		if (Mathf.Abs (mPadData [id].rightStickX) < threshhold)
			mPadData [id].rightStickX = 0.0f;
		
		if (Mathf.Abs (mPadData [id].rightStickY) < threshhold)
			mPadData [id].rightStickY = 0.0f;
		
	}
	
	
	void readXBOX360 (int id)
	{
		// Unity joystick numbers start at 1, so slot 0 reads "joystick 1 button 2" and the axis
		// "1_X axis". Every axis name used here must be defined in the project's Input Manager, or
		// GetAxis throws.
		string pad = (id + 1).ToString ();
		mPadData [id].butX = Input.GetButton ("joystick " + pad + " button 2");
		mPadData [id].butY = Input.GetButton ("joystick " + pad + " button 3");
		mPadData [id].butA = Input.GetButton ("joystick " + pad + " button 0");
		mPadData [id].butB = Input.GetButton ("joystick " + pad + " button 1");
		
		
		mPadData [id].leftTop = Input.GetButton ("joystick " + pad + " button 4");
		mPadData [id].rightTop = Input.GetButton ("joystick " + pad + " button 5");

		mPadData [id].leftAsDown = Input.GetButton ("joystick " + pad + " button 8");
		mPadData [id].rightAsDown = Input.GetButton ("joystick " + pad + " button 9");
		
		mPadData [id].leftStickX = Input.GetAxis (pad + "_X axis");
		mPadData [id].leftStickY = Input.GetAxis (pad + "_Y axis");	
		mPadData [id].rightStickX = Input.GetAxis (pad + "_4th axis");
		mPadData [id].rightStickY = Input.GetAxis (pad + "_5th axis");
		// The D-pad arrives as axes; any nonzero value counts, so only the sign picks the
		// direction.
		float dpadHorizontal = Input.GetAxis (pad + "_6th axis");
		mPadData [id].left = (dpadHorizontal < 0);
		mPadData [id].right = (dpadHorizontal > 0);
		float dpadVertical = Input.GetAxis (pad + "_7th axis");
		// Here a positive vertical value means up; readSHIELDPAD uses the opposite sign.
		mPadData [id].up = (dpadVertical > 0);
		mPadData [id].down = (dpadVertical < 0);
		
		// Triggers are read from the 9th and 10th axes and stored raw.
		mPadData [id].leftTrigger = Input.GetAxis (pad + "_9th axis");
		mPadData [id].rightTrigger = Input.GetAxis (pad + "_10th axis");
		
		// Pause is button 7 in this mapping and button 10 in readSHIELDPAD.
		mPadData [id].pause = Input.GetButton ("joystick " + pad + " button 7");
		
		
	}
	
	
	
	/// <summary>
	/// Same face, shoulder and stick-click buttons as readXBOX360; the right stick, D-pad, triggers
	/// and pause use other axis or button numbers.
	/// </summary>
	void readSHIELDPAD (int id)
	{
		string pad = (id + 1).ToString ();
		mPadData [id].butX = Input.GetButton ("joystick " + pad + " button 2");
		mPadData [id].butY = Input.GetButton ("joystick " + pad + " button 3");
		mPadData [id].butA = Input.GetButton ("joystick " + pad + " button 0");
		mPadData [id].butB = Input.GetButton ("joystick " + pad + " button 1");
		
		
		mPadData [id].leftTop = Input.GetButton ("joystick " + pad + " button 4");
		mPadData [id].rightTop = Input.GetButton ("joystick " + pad + " button 5");
		
		mPadData [id].leftAsDown = Input.GetButton ("joystick " + pad + " button 8");
		mPadData [id].rightAsDown = Input.GetButton ("joystick " + pad + " button 9");
		
		mPadData [id].leftStickX = Input.GetAxis (pad + "_X axis");
		mPadData [id].leftStickY = Input.GetAxis (pad + "_Y axis");	
		// The right stick uses the 3rd and 4th axes here, against the 4th and 5th in readXBOX360.
		mPadData [id].rightStickX = Input.GetAxis (pad + "_3rd axis");
		mPadData [id].rightStickY = Input.GetAxis (pad + "_4th axis");
		
		float dpadHorizontal = Input.GetAxis (pad + "_5th axis");
		mPadData [id].left = (dpadHorizontal < 0);
		mPadData [id].right = (dpadHorizontal > 0);
		float dpadVertical = Input.GetAxis (pad + "_6th axis");
		// The vertical D-pad sign is reversed from readXBOX360: a negative value means up.
		mPadData [id].up = (dpadVertical < 0);
		mPadData [id].down = (dpadVertical > 0);
		
		// The left trigger comes from the 13th axis and the right from the 12th, which is the
		// reverse of their numeric order.
		mPadData [id].leftTrigger = Input.GetAxis (pad + "_13th axis");
		mPadData [id].rightTrigger = Input.GetAxis (pad + "_12th axis");
		
		mPadData [id].pause = Input.GetButton ("joystick " + pad + " button 10");
		
	}
	
	
	/// <summary>
	/// Formats one pad's mapped, already dead-zoned state as 0 or 1 flags and analog values for the
	/// debug overlay.
	/// </summary>
	string DebugPadData (int id)
	{
		string s = " ";
		s += "X:" + (isDown (id, ControllerButtons.BUTX) ? "1" : "0");
		s += " Y:" + (isDown (id, ControllerButtons.BUTY) ? "1" : "0");
		s += " A:" + (isDown (id, ControllerButtons.BUTA) ? "1" : "0");
		s += " B:" + (isDown (id, ControllerButtons.BUTB) ? "1" : "0");
		s += " L: " + (isDown (id, ControllerButtons.LEFT) ? "1" : "0");
		s += " R:" + (isDown (id, ControllerButtons.RIGHT) ? "1" : "0");
		s += " U:" + (isDown (id, ControllerButtons.UP) ? "1" : "0");
		s += " D:" + (isDown (id, ControllerButtons.DOWN) ? "1" : "0");
		s += " LT:" + (isDown (id, ControllerButtons.LEFTTOP) ? "1" : "0");
		s += " RT:" + (isDown (id, ControllerButtons.RIGHTTOP) ? "1" : "0");
		s += " LAS:" + (isDown (id, ControllerButtons.LAS_BUTTON) ? "1" : "0");
		s += " RAS:" + (isDown (id, ControllerButtons.RAS_BUTTON) ? "1" : "0");
		s += " Pause:" + (isDown (id, ControllerButtons.PAUSE) ? "1" : "0");
		s += "\n";
		s += "LX:" + getAnalog (id, ControllerAnalogs.LEFTX).ToString ();
		s += " LY:" + getAnalog (id, ControllerAnalogs.LEFTY).ToString ();
		s += " RX:" + getAnalog (id, ControllerAnalogs.RIGHTX).ToString ();
		s += " RY:" + getAnalog (id, ControllerAnalogs.RIGHTY).ToString ();
		s += " LTRIG:" + getAnalog (id, ControllerAnalogs.LEFTTRIGGER).ToString ();
		s += " RTRIG:" + getAnalog (id, ControllerAnalogs.RIGHTTRIGGER).ToString ();
		
		return s + "\n\n";
	}
	
	
	/// <summary>
	/// Reads raw buttons 0 to 19 and axes X through 13th directly from Input and bypasses the
	/// packets, so pads without a mapping can still be inspected. Like the readers, it needs each
	/// of those axis names defined.
	/// </summary>
	string DebugPadUnknown (int id)
	{
		string pad = (id + 1).ToString ();
		string s ="";
		s += " but0:" + (Input.GetButton ("joystick " + pad + " button 0") ? "1" : "0");
		s += " but1:" + (Input.GetButton ("joystick " + pad + " button 1") ? "1" : "0");
		s += " but2:" + (Input.GetButton ("joystick " + pad + " button 2") ? "1" : "0");
		s += " but3:" + (Input.GetButton ("joystick " + pad + " button 3") ? "1" : "0");
		s += " but4:" + (Input.GetButton ("joystick " + pad + " button 4") ? "1" : "0");
		s += " but5:" + (Input.GetButton ("joystick " + pad + " button 5") ? "1" : "0");
		s += " but6:" + (Input.GetButton ("joystick " + pad + " button 6") ? "1" : "0");
		s += " but7:" + (Input.GetButton ("joystick " + pad + " button 7") ? "1" : "0");
		s += " but8:" + (Input.GetButton ("joystick " + pad + " button 8") ? "1" : "0");
		s += " but9:" + (Input.GetButton ("joystick " + pad + " button 9") ? "1" : "0");
		s += " but10:" + (Input.GetButton ("joystick " + pad + " button 10") ? "1" : "0");
		s += " but11:" + (Input.GetButton ("joystick " + pad + " button 11") ? "1" : "0");
		s += " but12:" + (Input.GetButton ("joystick " + pad + " button 12") ? "1" : "0");
		s += " but13:" + (Input.GetButton ("joystick " + pad + " button 13") ? "1" : "0");
		s += " but14:" + (Input.GetButton ("joystick " + pad + " button 14") ? "1" : "0");
		s += " but15:" + (Input.GetButton ("joystick " + pad + " button 15") ? "1" : "0");
		s += " but16:" + (Input.GetButton ("joystick " + pad + " button 16") ? "1" : "0");
		s += " but17:" + (Input.GetButton ("joystick " + pad + " button 17") ? "1" : "0");
		s += " but18:" + (Input.GetButton ("joystick " + pad + " button 18") ? "1" : "0");
		s += " but19:" + (Input.GetButton ("joystick " + pad + " button 19") ? "1" : "0");
		s += "\n";
		s += " X axis:" + (Input.GetAxis (pad + "_X axis"));
		s += " Y axis:" + (Input.GetAxis (pad + "_Y axis"));
		s += " 3rd axis:" + (Input.GetAxis (pad + "_3rd axis"));
		s += " 4th axis:" + (Input.GetAxis (pad + "_4th axis"));
		s += " 5th axis:" + (Input.GetAxis (pad + "_5th axis"));
		s += " 6th axis:" + (Input.GetAxis (pad + "_6th axis"));
		s += " 7th axis:" + (Input.GetAxis (pad + "_7th axis"));
		s += " 8th axis:" + (Input.GetAxis (pad + "_8th axis"));
		s += " 9th axis:" + (Input.GetAxis (pad + "_9th axis"));
		s += "10th axis:" + (Input.GetAxis (pad + "_10th axis"));
		s += "11th axis:" + (Input.GetAxis (pad + "_11th axis"));
		s += "12th axis:" + (Input.GetAxis (pad + "_12th axis"));
		s += "13th axis:" + (Input.GetAxis (pad + "_13th axis"));

		return s + "\n\n";
	}
	
	
	void OnGUI ()
	{
		// The label starts 10 pixels from the top-left and is as large as the screen.
		Rect r = new Rect (10, 10, Screen.width, Screen.height);
		
		string s = "PadController Version:" + mVersion;
		s += "    Controllers Attached :" + mActivePadCount + "\n";
		s += "============================================\n";
		
		// The whole readout is rebuilt on every GUI call. Known pads show their mapped state
		// followed by raw input; others show a notice followed by raw input.
		for (int i = 0; i < mActivePadCount; i++) {
			s += i + " " + mPadName [i] + "\n";
			
			if (KnownPad (i)) {
				s += DebugPadData (i);
				s += DebugPadUnknown (i);
			} else {
				s += "+++DONT HAVE A HANDLER FOR THIS GAMEPAD+++\n";
				s += DebugPadUnknown (i);
			}
		}
		GUI.Label (r, s);
	}
	
	/// <summary>
	/// Reads the current packet only. Any ControllerButtons value without a case here returns
	/// false.
	/// </summary>
	public bool isDown (int id, ControllerButtons b)
	{
		switch (b) {
		case ControllerButtons.LAS_BUTTON:
			return mPadData [id].leftAsDown;			
		case ControllerButtons.RAS_BUTTON:
			return mPadData [id].rightAsDown;			
		case ControllerButtons.BUTX:
			return mPadData [id].butX;
		case ControllerButtons.BUTY:
			return mPadData [id].butY;
		case ControllerButtons.BUTA:
			return mPadData [id].butA;
		case ControllerButtons.BUTB:
			return mPadData [id].butB;
		case ControllerButtons.UP:
			return mPadData [id].up;
		case ControllerButtons.DOWN:
			return mPadData [id].down;
		case ControllerButtons.LEFT:
			return mPadData [id].left;
		case ControllerButtons.RIGHT:
			return mPadData [id].right;
		case ControllerButtons.LEFTTOP:
			return mPadData [id].leftTop;
		case ControllerButtons.RIGHTTOP:
			return mPadData [id].rightTop;
		case ControllerButtons.PAUSE:
			return mPadData [id].pause;
		}
		
		return false;
	}
	
	/// <summary>
	/// True only on the frame a button goes from up to down. A button held across frames, or one
	/// being released, gives false.
	/// </summary>
	public bool isPressed (int id, ControllerButtons b)
	{
		switch (b) {
		case ControllerButtons.LAS_BUTTON:
			return (mPadData [id].leftAsDown && !mPadDataOld [id].leftAsDown);			
		case ControllerButtons.RAS_BUTTON:
			return (mPadData [id].rightAsDown && !mPadDataOld [id].rightAsDown);			
		case ControllerButtons.BUTX:
			return (mPadData [id].butX && !mPadDataOld [id].butX);
		case ControllerButtons.BUTY:
			return (mPadData [id].butY && !mPadDataOld [id].butY);
		case ControllerButtons.BUTA:
			return (mPadData [id].butA && !mPadDataOld [id].butA);
		case ControllerButtons.BUTB:
			return (mPadData [id].butB && !mPadDataOld [id].butB);
		case ControllerButtons.UP:
			return (mPadData [id].up && !mPadDataOld [id].up);
		case ControllerButtons.DOWN:
			return (mPadData [id].down && !mPadDataOld [id].down);
		case ControllerButtons.LEFT:
			return (mPadData [id].left && !mPadDataOld [id].left);
		case ControllerButtons.RIGHT:
			return (mPadData [id].right && !mPadDataOld [id].right);
		case ControllerButtons.LEFTTOP:
			return (mPadData [id].leftTop && !mPadDataOld [id].leftTop);
		case ControllerButtons.RIGHTTOP:
			return (mPadData [id].rightTop && !mPadDataOld [id].rightTop);
		case ControllerButtons.PAUSE:
			return (mPadData [id].pause && !mPadDataOld [id].pause);
		}
		
		return false;
	}
	
	/// <summary>
	/// Stick values are dead-zoned and trigger values are raw. Any analog kind without a case
	/// returns 0.
	/// </summary>
	public float getAnalog (int id, ControllerAnalogs c)
	{
		switch (c) {
		case ControllerAnalogs.LEFTX:			
			return mPadData [id].leftStickX;
		case ControllerAnalogs.LEFTY:			
			return mPadData [id].leftStickY;
		case ControllerAnalogs.RIGHTX:			
			return mPadData [id].rightStickX;
		case ControllerAnalogs.RIGHTY:			
			return mPadData [id].rightStickY;
		case ControllerAnalogs.LEFTTRIGGER:			
			return mPadData [id].leftTrigger;
		case ControllerAnalogs.RIGHTTRIGGER:			
			return mPadData [id].rightTrigger;
		}
		
		return 0;
	}
	
	
	// API that combines all controllers in the system. This allows you to use 
	// all controllers to play a single player.
	
	
	public bool isDown (ControllerButtons b)
	{
		// Returns as soon as any active pad holds the button; with no active pads the result is
		// false.
		for (int i = 0; i < mActivePadCount; i++) {
			if (isDown (i, b))
				return true;
		}
		
		return false;
	}
	
	public bool isPressed (ControllerButtons b)
	{
		// True when at least one active pad began pressing the button this frame.
		for (int i = 0; i < mActivePadCount; i++) {
			if (isPressed (i, b))
				return true;
		}
		
		return false;
	}
	
	public float getAnalog (ControllerAnalogs c)
	{
		float r = 0;
		// Sums all active pads, then clamps the total to [-1, 1]. Pads at 0.7 and 0.6 give 1.3,
		// clamped to 1, while 0.7 and -0.6 cancel to 0.1. With no active pads it returns 0.
		for (int i = 0; i < mActivePadCount; i++) {
			r += getAnalog (i, c);
		}
		
		if (r < -1)
			r = -1;
		
		if (r > 1)
			r = 1;
		
		return r;
	}
	
	
	
}
