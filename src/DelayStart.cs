/*
 * Runs a start countdown. When the vehicle loads, it finds the Car, blocks driving, shows the red
 * lights and frames, and hides the green lights. When the level loads, it restarts WaitForStart,
 * which turns off one red light per second from timeToStart down. It then shows "GO!" and the
 * green lights and allows driving, and a second later it hides the frames and clears the text. The
 * countdown uses car, so VehicleLoaded must fire before the countdown finishes.
 */
using UnityEngine;
using ParkingGame;
using ParkingGame.Gameplay;
using System.Collections;

using System;

public class DelayStart : MonoBehaviour {
	public exSpriteFont number;

	public int timeToStart =3;

	public GameObject[] GreenLights;
	public GameObject[] RedLights;
	public GameObject[] LightFrames;

	Color greenCol = new Color(0.0f, 1.0f,0.0f);
	Color redCol = new Color(1.0f, 0.0f, 0.0f);

	Car car;

	void Awake(){
		GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		number.text = String.Empty;
	}
	
	void HandleLevelLoaded ()
	{
		// Stopping first means a repeated level load restarts the countdown instead of running two
		// at once.
		base.StopCoroutine("WaitForStart");
		base.StartCoroutine("WaitForStart");
	}

	void HandleVehicleLoaded ()
	{
		car = FindObjectOfType(typeof(Car)) as Car;
		car.CanDrive = false;
		foreach( GameObject Light in RedLights) 
		Light.SetActive(true);
		foreach( GameObject Light in GreenLights) 
		Light.SetActive(false);
		foreach( GameObject Frame in LightFrames)
		Frame.SetActive(true);
	}

	void OnDestroy ()
	{
		if( GameManager.Instance) 
		{
			GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;		
		}
	}

	IEnumerator WaitForStart()
	{

		number.topColor = redCol;
		number.botColor = redCol;

		yield return new WaitForSeconds(1f);

		for(int i = timeToStart; i>0; i--)
		{
			number.text = i.ToString();
			// Lights go out from last to first: with timeToStart 3, the indices are 2, 1, 0.
			// RedLights therefore needs at least timeToStart entries.
			RedLights[i-1].SetActive(false);
			yield return new WaitForSeconds(1f);
		}

		number.topColor = greenCol;
		number.botColor = greenCol;
		number.text = "GO!";
		// These lines expect at least three green lights, and the frame lines below expect at
		// least three frames.
		GreenLights[0].SetActive(true);
		GreenLights[1].SetActive(true);
		GreenLights[2].SetActive(true);

		car.CanDrive = true;
		Debug.Log(car.Drivetrain.gear);

		yield return new WaitForSeconds(1f);

		LightFrames[0].SetActive(false);
		LightFrames[1].SetActive(false);
		LightFrames[2].SetActive(false);
        
		number.text = string.Empty;
		yield break;
	}
}
