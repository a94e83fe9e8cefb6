using UnityEngine;
using ParkingGame.Gameplay;

public class WipersCommand : ButtonCommand {
	private Car _car;

	private void Start()
	{
		GameManager.Instance.VehicleLoaded += Init;
	}

	private void Init()
	{
		_car = (Car)GameManager.Instance.Vehicle;
	}

	protected override void HandlePressed(Button button) 
	{
		// _car stays null until a vehicle has been loaded.
		if (_car == null)
			Init();
		_car.Wipers = !_car.Wipers;
		transform.Rotate(0f, 0f, 180f);
	}
}
