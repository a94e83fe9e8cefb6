using UnityEngine;
using PM.Utils;
using System;
using System.Collections;

/// <summary>
/// On-screen FPS counter. Samples are taken every refreshFrequency seconds of real time; averages
/// cover up to measurePointsCount samples held in ring buffers.
/// </summary>
public class PMFPS : PMCounter
{
	public static PMFPS Instance;

	public static bool IsFpsShown
	{
		get{ return Instance != null && Instance.show; }
	}
	/// <summary>
	/// Gets the average Frames Per Second over the last noted measure points.
	/// It returns the overall FPS of the game if no frame was noted yet.
	/// </summary>
	/// <value>The average FPS.</value>
	public float AverageFPS
	{
		get{ return averageFPS; }
	}

	/// <summary>
	/// Gets the minimum FPS since the last reset.
	/// </summary>
	/// <value>The minimum FPS.</value>
	public float MinFPS
	{
		get{ return minFPS; }
	}

	/// <summary>
	/// Gets the max FPS.
	/// </summary>
	/// <value>The max FPS.</value>
	public float MaxFPS
	{
		get{ return maxFPS; }
	}
	/// <summary>
	/// Gets the FPS measured since the last refresh.
	/// </summary>
	/// <value>The FPS measured <see cref="PMFPS"/>.</value>
	public float Fps
	{
		// Guards against dividing by zero right after a refresh, when time is zero.
		get{ return time > 0 ? frames / time : 0; }
	}

	private int frames = 0;
	private float currentFps = 0;

	private float averageFPS = 0;
	private float minFPS = 0;
	private float minFPSt = 0;
	private float maxFPS = 0;

	private float lastRealTime;
	private float time = 0;

	private PMPair<int, float> [] frameTimeTable;
	private int frameTimeIndex = 0;
	private int frameTimesNoted = 0;

	float[] fpsTable;
	int fpsTableIndex = 0;
	private Vector2 offset;

	private float refreshFrequency = 0.5f;
	private int measurePointsCount = 40;

	protected override void Update ()
	{
		// Time accumulates since the last sample, so it is reset only in FPSCoroutine.
		time = Time.realtimeSinceStartup - lastRealTime;
		frames++;
		base.Update();
		if(show)
		{
			displayString =   "FPS: " + currentFps.ToString("F")
				+ "\nMAX FPS: " + maxFPS.ToString("F") 
				+ "\nMIN FPS: " + minFPS.ToString("F") 
				+ "\nAVG FPS: <b>" + averageFPS.ToString("F1") + "</b>"
				+ "\nMIN FPS(t): " + minFPSt.ToString("F");
		}
	}

	public void Initialize(Transform parent)
	{
		if (!IsInitialized)
			Initialize ();

		if (parent != null)
			transform.parent = parent;
		
		StartCoroutine(FPSCoroutine());
	}
	

	protected override void Initialize()
	{
		if(PMLogger.DEBUG) PMLogger.Log("Initialize", this);
		// Instance is set before base.Initialize so the static helpers see this counter from then
		// on.
		Instance = this;

		displayLinesCount = 5;
		displayPosition = DisplayPositionEnum.TopCenter;
		counterWidthRatio = 0.21f;

		base.Initialize ();
		InitFrameTimeTable ();
		RecalculateCounterPosition ();

		// fpsTable must exist before Reset, which clears it.
		fpsTable = new float[measurePointsCount];
		Reset ();
		// waiting for PRs to read all the settings
		if(!PluginManager.IsPluginManagerReady)
			PluginManager.PluginManagerIsReadyEvent += PluginManagerReady;
		else
			PluginManagerReady();
	}

	public static void ShowFPS()
	{
		if(Instance == null)
		{
			var l_go = new GameObject("PMFPS", typeof(PMFPS));
			PMFPS l_fps = l_go.GetComponent<PMFPS>();
			l_fps.Initialize(null);
		}
		// Initialize has set Instance by this point, so it is not null here.
		Instance.Show();
	}

	public static void HideFPS()
	{
		if(Instance != null)
			Instance.Hide();
	}

	public static void ResetMinimumFPS(float delay, int times)
	{
		if(Instance != null)
			Instance.ResetMinFPS(delay,times);
	}

	public static void RecalculateScreenSize()
	{
		if(Instance != null)
			Instance.RecalculateScreen ();
	}

	public override void Reset()
	{
		if (!IsInitialized)
			Initialize();

		frameTimeIndex = 0;
		frameTimesNoted = 0;
		fpsTableIndex = 0;
		for (int i = 0; i < fpsTable.Length; i++)
		{
			fpsTable[i] = 0F;
		}

		// Reset sets frameTimesNoted to zero just before this, so the value is the whole-game
		// average frameCount / realtimeSinceStartup.
		averageFPS = GetAverageFps();
		minFPS = 0;
		maxFPS = 0;
	}

	/// <summary>
	/// If there were at least 1 frame noted since <see cref="PMFPS"/>'s enabled, method returns an average FPS of a given amount of
	/// frames in a given time (time for last measurePointsCount frames) 
	/// </summary>
	/// <returns>The average FPS. Averaged since {@link frameTimesNoted} amount of frames</returns>
	public float GetAverageFps()
	{
		if(frameTimesNoted >= 1 ) 
		{
			PMPair<int, float> oldestFrameTime = frameTimeTable[GetOldestFrameTimeIndex()];
			PMPair<int, float> newestFrameTime = frameTimeTable[frameTimeIndex];

			// Counts frames between the oldest and newest noted samples. With one sample, both are
			// the same entry, so framesInWindow and secondsInWindow are both zero.
			int framesInWindow = newestFrameTime.Key - oldestFrameTime.Key;
			float secondsInWindow = newestFrameTime.Value - oldestFrameTime.Value ;

			return framesInWindow / secondsInWindow;
		} 
		// otherwise return total game fps (not exact, it will be exact only until game's first frame notation
		else if(Time.realtimeSinceStartup > 0)
		{
			return Time.frameCount / Time.realtimeSinceStartup;
		}
		return averageFPS;
	}
	#region PluginsManager

	protected override void UpdateParameters ()
	{
		float frq;
		// Keeps the current refresh interval if the remote value is empty, not a number, or not
		// positive.
		if (PluginManager.GetRemoteParameter("PM_FPS_FRQ") != String.Empty && Single.TryParse(PluginManager.GetRemoteParameter("PM_FPS_FRQ"), out frq) && frq > 0f)		
		{
			refreshFrequency = frq;
		}

		if("TRUE".Equals(PluginManager.GetRemoteParameter("PM_SHOW_FPS").ToUpper()))
		{
			GetDisplayPosition("PM_FPS_POS");
			RecalculateCounterPosition();
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void PluginManagerReady()
	{
		// Resets the minimum three times, five seconds apart, after settings load, so slow early
		// frames do not fix the minimum.
		ResetMinFPS(5.0f, 3);
		UpdateParameters();
	}

	#endregion

	private IEnumerator FPSCoroutine()
	{
		while (true)
		{
			if(time > 0 && frames > 0)
			{
				// Example: 30 frames over 0.5 s gives 60 FPS.
				currentFps = frames / time;
				ToFPSTable(currentFps);
				frames = 0 ;
				time = 0;
				lastRealTime = Time.realtimeSinceStartup;
				// Only positive readings are recorded, so zero never reaches the frame table or
				// the min/max.
				if(currentFps > 0)
				{
					// Written before GetAverageFps so this sample counts as the newest; the index
					// moves forward only afterwards.
					frameTimeTable[frameTimeIndex].Key = Time.frameCount;
					frameTimeTable[frameTimeIndex].Value = Time.realtimeSinceStartup;
					
					averageFPS = GetAverageFps();
					minFPSt = GetMinFpsT();
					
					if(frameTimesNoted < measurePointsCount)
						frameTimesNoted++;
					
					frameTimeIndex++;
					if(frameTimeIndex >= measurePointsCount)
						frameTimeIndex = 0;
					
					// Zero means "not set yet", so the first sample always becomes the minimum.
					if (minFPS > currentFps || minFPS == 0)
						minFPS = currentFps;
					
					if (maxFPS < currentFps)
						maxFPS = currentFps;
				}
			}
			if(refreshFrequency > 0)
				yield return new WaitForSecondsRealtime(refreshFrequency);
			else
				yield return null;
		}
	}

	private void ResetMinFPS(float delay, int times)
	{
		if(delay > 0 && isActiveAndEnabled)
			StartCoroutine(ResetMinFPSCoroutine(delay, times));
		else
		{
			// Without a delay, the minimum is set back to the current maximum so that later
			// samples can lower it.
			minFPS = maxFPS;
			RecalculateScreen ();
		}
	}

	private IEnumerator ResetMinFPSCoroutine(float delay, int times)
	{
		// A scaled-time wait: a paused timeScale also delays these resets.
		WaitForSeconds wait = new WaitForSeconds(delay);
		for (int i = 1; i < 1+times; i++)
		{
			yield return wait;
			if(PMLogger.DEBUG) 
				PMLogger.Log("ResetMinFPS delayed " + i*delay +"s. Game time: " + Time.realtimeSinceStartup, this);
			minFPS = maxFPS;	
			if(IsScreenSizeChanged())
			{
				RecalculateScreen();
			}
		}
	}

	private void InitFrameTimeTable()
	{
		frameTimeTable = new PMPair<int, float>[measurePointsCount];
		for (int i = 0; i < frameTimeTable.Length; i++)
		{
			frameTimeTable[i] = new PMPair<int, float>(0, 0F);
		}
	}

	private void ToFPSTable(float fps)
	{
		fpsTable[fpsTableIndex] = fps;
		fpsTableIndex++;
		if(fpsTableIndex >= measurePointsCount)
			fpsTableIndex = 0;
	}

	private float GetMinFpsT()
	{
		// Slot 0 seeds the minimum even if it is zero. Later slots only replace it when positive,
		// so an empty first slot makes the result zero.
		float minFpsT = fpsTable[0];
		for (int i = 1; i < measurePointsCount; i++)
		{
			float fps = fpsTable[i];
			if(0 < fps && fps < minFpsT)
			{
				minFpsT = fps;
			}
		}
		return minFpsT;
	}

	/// <summary>
	/// Before the buffer fills, the oldest sample is slot 0. Afterwards it is the slot after the
	/// current index, wrapping to 0. Example: 40 points, index 39 gives 0.
	/// </summary>
	private int GetOldestFrameTimeIndex()
	{
		if(frameTimesNoted != measurePointsCount)
			return 0;
		else if (frameTimeIndex == measurePointsCount-1)
			return 0;
		else
			return frameTimeIndex+1;
	}
}
