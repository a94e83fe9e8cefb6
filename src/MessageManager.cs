/*
 * Runs the start countdown and the in-level warnings, drawing both through MessageDisplayManager.
 * When a level loads, it subscribes to the end-game triggers of the vehicle and each trailer.
 * Entering one of these triggers shows a warning if waypoints remain unvisited or the approach
 * angle is wrong. A countdown shows 3, 2, 1 in turn and then raises CountdownFinished, while a
 * game restart or finish stops it and raises CountdownCanceled.
 */
using UnityEngine;
using System.Collections;
using System;
using ParkingGame.Gameplay;

public class MessageManager : MonoBehaviour
{
	private float warningMessageDuration = 4;	//time warning messages will be displayed
	private float countdownDisplayTime = 0.4f;
	private float countdownAnimationTime = 0.2f;

	public bool CountDownRunning { get; private set; }

	/// <summary>
	/// Only the timer sets warningActive, and both warnings check it. So any warning blocks the
	/// other for warningMessageDuration.
	/// </summary>
	private bool warningActive;
	private bool waypointActive;
		
	private int lastMessageId;

    public event Action CountdownFinished;

    private void OnCountdownFinished()
    {
        if (CountdownFinished != null)
        {
            CountdownFinished();
        }
    }

    public event Action CountdownCanceled;

    private void OnCountdownCanceled()
    {
        if (CountdownCanceled != null)
        {
            CountdownCanceled();
        }
    }

	private static MessageManager instance;
	public static MessageManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(MessageManager)) as MessageManager;
			}
			return instance;
		}
	}

	void Start ()
	{
		ParkingGame.Gameplay.GameManager.Instance.LevelLoaded+= HandleLevelManagerInstanceLevelLoaded;
		ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameStop;
		ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameStop;
	}

    void OnDestroy ()
	{
		if (ParkingGame.Gameplay.GameManager.Instance != null)
		{	
			ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameStop;
			ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameStop;
			ParkingGame.Gameplay.GameManager.Instance.LevelLoaded-= HandleLevelManagerInstanceLevelLoaded;
		}
	}

    private void HandleGameStop()
	{
		StopCountDown();
	}

    private void HandleLevelManagerInstanceLevelLoaded()
	{
		InitVehicleHandlers();
	}

    void InitVehicleHandlers()
	{
		if (ParkingGame.Gameplay.GameManager.Instance.Vehicle != null)
		{
			ParkingGame.Gameplay.GameManager.Instance.Vehicle.EndGameTriggerEntered+= HandleCarInstanceEndGameTriggerEntered;
		}
		
		if (ParkingGame.Gameplay.GameManager.Instance.Trailers != null)
		{
			for (int i = 0; i < ParkingGame.Gameplay.GameManager.Instance.Trailers.Length; i++)
			{
				ParkingGame.Gameplay.GameManager.Instance.Trailers[i].EndGameTriggerEntered += HandleTrailerInstanceEndGameTriggerEntered;
			}
		}
	}

    /// <summary>
    /// Both checks run, but the first one to show a warning starts the timer, so the second sees
    /// warningActive and shows nothing; the waypoint warning wins.
    /// </summary>
    void HandleTrailerInstanceEndGameTriggerEntered (Transform obj, int trailerIndex)
	{
		CheckForWarningMessages();
		if (!GameManager.Instance.Trailers[trailerIndex].CorrectApproachAngle) CheckForBackwardsMessage();
	}

    void HandleCarInstanceEndGameTriggerEntered (Transform obj)
	{
		CheckForWarningMessages();
		if (!GameManager.Instance.Vehicle.CorrectApproachAngle) CheckForBackwardsMessage();
	}

	void CheckForWarningMessages()
	{
		if (!ParkingGame.Waypoints.WaypointManager.Instance.VisitedAll)
			CheckForWaypointMessage();
	}

    void CheckForWaypointMessage()
	{
		if (!warningActive && !waypointActive)
		{
			StartCoroutine(WarningMessageTimer());
			// The warning goes to the default position, where the display manager may reject it if
			// another message is still there.
			MessageDisplayManager.Instance.DisplayMessage("完成路程!", MessageStyle.Warning, 0.5f, warningMessageDuration);
		}
	}
	
	void CheckForBackwardsMessage()
	{
		if (!warningActive && !waypointActive)
		{
			StartCoroutine(WarningMessageTimer());
			MessageDisplayManager.Instance.DisplayMessage("掉头!", MessageStyle.Warning, 0.5f, warningMessageDuration);
		}
	}

	IEnumerator WarningMessageTimer()
	{
		warningActive = true;
		// This wait uses scaled game time, unlike the countdown, which measures real time.
		yield return new WaitForSeconds(warningMessageDuration);
		warningActive = false;
	}

	public void PlayCountDown()
	{
		// Stopping by name first keeps only one countdown running; this works because the
		// coroutine is also started by name.
		StopCoroutine("CountDownCoroutine");
		CountDownRunning = true;
		StartCoroutine("CountDownCoroutine");
	}

	public void StopCountDown()
	{
		CountDownRunning = false;
		StopCoroutine("CountDownCoroutine");
		MessageDisplayManager.Instance.StopMessageDisplay(lastMessageId);
        // Raised on every call, even when no countdown was running, for example on a restart.
        OnCountdownCanceled();
	}
	
	IEnumerator CountDownCoroutine()
	{
		CountDownRunning = true;
		
		int countdown = 3;
		// One style object is reused and only its color changes per step: green for 3, orange for
		// 2, red for 1.
		MessageStyle style = new MessageStyle();
		style.outline = true;
		// 0.2 + 0.4 gives 0.6 seconds between numbers, shorter than the label's own grow, wait and
		// shrink, so each number is stopped before it finishes.
		float textDisplayTime = countdownAnimationTime + countdownDisplayTime;
		
		do
		{
			if (countdown == 1)
			{
				style.color = Color.red;	
			}
			else if (countdown == 2)
			{
				style.color = new Color(1.0f, 0.66f, 0.0f);	
			}
			else if (countdown == 3)
			{
				style.color = new Color(0.29f, 0.69f, 0.02f);	
			}
			lastMessageId = MessageDisplayManager.Instance.DisplayMessage(countdown.ToString(), style, countdownAnimationTime, countdownDisplayTime);
	
			float startTime = Time.realtimeSinceStartup;
			// Polls every frame so that StopCountDown ends the wait at once instead of after the
			// full interval.
			while(Time.realtimeSinceStartup - startTime < textDisplayTime && CountDownRunning)
			{
				yield return 0;
			}
	
			countdown--;
			// Stopping the label removes its message from the overlap list; without this, the next
			// number, sent to the same default position, would be rejected.
			MessageDisplayManager.Instance.StopMessageDisplay(lastMessageId);
		}
		while (countdown > 0 && CountDownRunning);

		// CountDownRunning is false here only after a cancel, so CountdownFinished is raised only
		// when all three numbers were shown.
		if (CountDownRunning)
		{
			CountDownRunning = false;
            OnCountdownFinished();
		}
	}
}
