/*
 * Shows an on-screen two-line counter of the managed heap size and its peak in megabytes. It
 * samples once a second in real time. The remote parameter PM_MEM_COUNTER_SHOW decides whether it
 * is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using PM.Params;

public class PMMemoryCounter : PMCounter
{
	private const float refreshFrequency = 1f;
	private const float bytesInMegabyte = 1024f * 1024f;

	private long currentBytes;
	private long maxBytes;
	private bool showWhenInitialized;

	protected override void Initialize()
	{
		displayLinesCount = 2;
		displayPosition = DisplayPositionEnum.BottomLeft;
		base.Initialize();
		if (showWhenInitialized)
		{
			showWhenInitialized = false;
			Show();
		}
		StartCoroutine(MemoryCoroutine());
	}

	public override void Reset()
	{
		// Restarts the peak from the latest sample instead of from zero.
		maxBytes = currentBytes;
	}

	protected override void UpdateParameters()
	{
		// Any casing of "true" shows the counter.
		if ("TRUE".Equals(PluginManager.GetRemoteParameter(PMRemoteParameters.PM_MEM_COUNTER_SHOW).ToUpper()))
		{
			GetDisplayPosition(PMRemoteParameters.PM_MEM_COUNTER_POS);
			// Called from the base Initialize the counter is not set up yet; it shows once it is.
			if (IsInitialized)
			{
				RecalculateCounterPosition();
				Show();
			}
			else
			{
				showWhenInitialized = true;
			}
		}
		else
		{
			Hide();
		}
	}

	private IEnumerator MemoryCoroutine()
	{
		while (true)
		{
			// Passing false reads the managed heap estimate without forcing a collection.
			currentBytes = GC.GetTotalMemory(false);
			if (currentBytes > maxBytes)
			{
				maxBytes = currentBytes;
			}
			if (show)
			{
				// Example: 52428800 bytes shows as 50.0 MB.
				displayString = "MEM: " + (currentBytes / bytesInMegabyte).ToString("F1") + " MB"
					+ "\nMAX MEM: " + (maxBytes / bytesInMegabyte).ToString("F1") + " MB";
			}
			// The realtime wait keeps sampling while Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(refreshFrequency);
		}
	}
}
