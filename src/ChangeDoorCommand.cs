using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

/// <summary>
/// The bus door button, shown at a bus stop while the doors are open. Closing the doors with it
/// earns the door bonus and hides the button; driving off with the doors still open costs the
/// door penalty once.
/// </summary>
public class ChangeDoorCommand : ButtonCommand
{
	public float driveOffVelocity = 1f;

	private bool doorsOpened;
	private bool penaltyTaken;

	public bool DoorsOpened
	{
		get
		{
			return doorsOpened;
		}
		set
		{
			doorsOpened = value;
			penaltyTaken = false;
		}
	}

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		if (!DoorsOpened)
		{
			return;
		}

		DoorsOpened = false;
		if (ComfortPoints.Instance != null)
		{
			ComfortPoints.Instance.IncreasePoints(ComfortPoints.ComfortPointsType.Doors);
		}
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!DoorsOpened || penaltyTaken || GameManager.Instance == null || GameManager.Instance.Vehicle == null)
		{
			return;
		}
		if (GameManager.Instance.IsGameStarted && GameManager.Instance.Vehicle.Velocity > driveOffVelocity)
		{
			penaltyTaken = true;
			if (ComfortPoints.Instance != null)
			{
				ComfortPoints.Instance.DecreasePoints(ComfortPoints.ComfortPointsType.Doors);
			}
		}
	}
}
