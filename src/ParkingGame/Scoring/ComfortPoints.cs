using UnityEngine;
using System.Collections.Generic;

using ParkingGame.Gameplay;
using ParkingGame.Cameras;
using ParkingGame.Waypoints;

namespace ParkingGame.Scoring
{

	/// <summary>
	/// Used for application testing.
	/// </summary>
	/// <remarks>
	/// Calculates and keeps track of the comfort points during game play.
	/// Also handles crashes and displays messages when decreasing/increasing
	/// the comfort points.
	/// </remarks>
	public class ComfortPoints : MonoBehaviour
	{
		public enum ComfortPointsType
		{
			Doors,
			Crossroad,
			Speed,
			Sign,
			Braking,
			Crash,
			Waypoint,
			Seatbelt,
			Blinkers,
			DoubleLine,
			HeadLights,
			Wipers
		}

		static ComfortPoints _instance;
		public static ComfortPoints Instance {
			get {
				// Unity's overloaded bool test also treats a destroyed instance as missing, so the
				// scene is searched again and the result is cached until that object is destroyed.
				if (!_instance)
				{
					_instance = FindObjectOfType(typeof(ComfortPoints)) as ComfortPoints;
				}
				return _instance;
			}
		}

		/// <summary>
		/// Represents the lowest level of comfort points.
		/// </summary>
		public float minPoints;

		/// <summary>
		/// Represents the highest level of comfort points.
		/// </summary>
		public float maxPoints = 1000f;

		/// <summary>
		/// Represents the number of comfort points that the player has when the game starts.
		/// </summary>
		public float startPoints = 500f;

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player opens/closes the doors of the vehicle not at the stations.
		/// </summary>
		public Vector2 doorsPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player enters an intersection in or out of traffic.
		/// </summary>
		public Vector2 crossroadPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and  when the player exceeds the speed limit sign.
		/// </summary>
		public Vector2 speedPoints = new Vector2(5f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player passes a speed or a stop sign.
		/// </summary>
		public Vector2 signPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player makes a stop at/next one station.
		/// </summary>
		public Vector2 waypointPoints = new Vector2(40f, -10f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player uses the blinkers.
		/// </summary>
		public Vector2 blinkersPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player attaches the seatbelt.
		/// </summary>
		public Vector2 seatbeltPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player uses the headlights.
		/// </summary>
		public Vector2 headLightsPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is added pentru reward and substracted pentru penalty when
		/// the player uses the wipers and if player didn't uses them all the time while it rains/snows,
		/// the penality is substracted when the game ends.
		/// </summary>
		public Vector2 wipersPoints = new Vector2(40f, -40f);

		/// <summary>
		/// Represents the number of comfort points is substracted when the player collides with an object.
		/// </summary>
		public float crashPoints = -40;

		/// <summary>
		/// Represents the number of comfort points that the player looses when he crosses the double line.
		/// </summary>
		public float doubleLinePoints = -40;

		/// <summary>
		/// Represents the next time when the player will loose points for exceeding the speed limit.
		/// </summary>
		public float nextPenalityTimeForSpeed = 5f;

		/// <summary>
		/// Represents the next time when the player will gain points for obeying the speed limit.
		/// </summary>
		public float nextRewardTimeForSpeed = 5f;

		/// <summary>
		/// Represents the amount which the cars speed limit is changed to alow comfort points
		/// for player.
		/// </summary>
		public float allowedSpeedExced = 5f;

		/// <summary>
		/// Represents the next time when the player will loose points for not attaching the seatbelt.
		/// </summary>
		public float nextPenalityTimeForSeatbelt = 5f;

		/// <summary>
		/// Represents the next time when the player will loose points for not using the headlights.
		/// </summary>
		public float nextPenalityTimeForHeadlights = 10f;

		/// <summary>
		/// Represents the next time when the player will loose points for not using the wipers.
		/// </summary>
		public float nextPenalityTimeForWipers = 10f;

		/// <summary>
		/// Represents the next time when the player will loose points for crossing the double line.
		/// </summary>
		public float nextPenalityTimeForDoubleLine = 5f;

		/// <summary>
		/// Represents the allowed time of exceeding the speed.
		/// </summary>
		/// <remarks>
		/// If the player goes over the speed limit during the given time,
		/// he will not be fined.
		/// </remarks>
		public float allowedTimeForExceededSpeed = 1f;

		/// <summary>
		/// Represents the default speed.
		/// </summary>
		public float defaultSpeedLimit = 90f;

		/// <summary>
		/// Represents the next time when the player will loose points for a crash.
		/// </summary>
		public float nextPenalityTimeForCrash = 2f;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// Indicates the track on which the player should brake at level 9 for
		/// obtaining comfort points.
		/// </remarks>
		[HideInInspector]
		public bool trackBraking = false;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// Allows the player to brake for a determined time at a track.
		/// </remarks>
		[HideInInspector]
		public AnimationCurve brakeTimeAllowed = null;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// If true, the time the player should brake at a track is calculated in run time.
		/// </remarks>
		[HideInInspector]
		public bool contantCurveTimeCalculate = false;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// Represents the speed at which the player may safely brake when crossing a different track.
		/// </remarks>
		[HideInInspector]
		public float safeBrakingSpeed = 2f;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// Represents the next time when the player will loose points for crossing a different track
		/// with a certain speed.
		/// </remarks>
		[HideInInspector]
		public float nextPenalityTimeForBrake = 2f;

		/// <summary>
		/// Used at level 9.
		/// </summary>
		/// <remarks>
		/// Represents the  number of comfort points that the player is penalized when crossing a different track
		/// with a certain speed.
		/// </remarks>
		[HideInInspector]
		public float brakingPoints = -40;

		/// <summary>
		/// Represents the current number of comfort points.
		/// </summary>
		public float currentPoints;

		/// <summary>
		/// Represents the style used pentru messages that show penality points.
		/// </summary>
		MessageStyle penalityStyle = new MessageStyle(Color.red, true, MessageIcon.None);

		/// <summary>
		/// Represents the style used pentru messages that show bonus points.
		/// </summary>
		MessageStyle bonusStyle = new MessageStyle(UnityEngine.Color.green, true, MessageIcon.None);

		/// <summary>
		/// Represents the time of the last crash.
		/// </summary>
		float _lastCrashTime  = 0f;

		/// <summary>
		/// Represents the time when the type should stop.
		/// </summary>
		public float CurrentBrakingValue { get; set; }

		/// <summary>
		/// Represents the time when the bus should stop au next station.
		/// </summary>
		public float NextBusStopTime { get; set; }

		/// <summary>
		/// Allows the player to open/close the doors of the vehicle.
		/// </summary>
		public ChangeDoorCommand ChangeDoorButton { get; set; }

		/// <summary>
		/// True if the user attached the seatbelt, false otherwise.
		/// </summary>
		public bool Seatbelts { get; set; }

		/// <summary>
		/// True if the user attached already the seatbelt, false otherwise.
		/// </summary>
		public bool SeatbeltBonusGranted  { get; set; }

		/// <summary>
		/// True if the user used the headlights, false otherwise.
		/// </summary>
		public bool HeadLights  { get; set; }

		/// <summary>
		/// True if the user used already the headlights, false otherwise.
		/// </summary>
		public bool HeadLightsBonusGranted  { get; set; }

		/// <summary>
		/// True if the user used the wipers, false otherwise.
		/// </summary>
		bool _wipers;
		public bool Wipers
		{
			get
			{
				return _wipers;
			}
			set
			{
				_wipers = value;

				if(GameManager.Instance.Vehicle != null)
				{
					Car car = GameManager.Instance.Vehicle as Car;
					if(car.insideWipers != null)
					{
						car.insideWipers.SetBool("IsOn", _wipers);
					}
					if(car.outsideWipers != null)
					{
						car.outsideWipers.SetBool("IsOn", _wipers);
					}
				}
			}
		}

		/// <summary>
		/// True if the user used already the wipers, false otherwise.
		/// </summary>
		public bool WipersBonusGranted  { get; set; }

		/// <summary>
		/// Used by the level 13.
		/// </summary>
		/// <remarks>
		/// Represents the objects that should be disabled at the cutscene (buttons, bars).
		/// </remarks>
		public GameObject[] objectsToDisableOnCutScene = null;

		void Start()
		{
			// This handler is removed again in OnDestroy, so a destroyed component is never called
			// when a later vehicle loads.
			GameManager.Instance.VehicleLoaded += OnVehicleLoaded;

			GameObject getChangeDoorButton = GameObject.Find("ChangeDoorButton");

			if (getChangeDoorButton != null)
			{
				ChangeDoorButton = getChangeDoorButton.GetComponent<ChangeDoorCommand>();

				if (ChangeDoorButton != null)
				{
					// The door button stays hidden from scene start until a bus-stop cutscene
					// finishes and shows it again.
					ChangeDoorButton.gameObject.SetActive(false);
				}
			}
		}

		void  OnDestroy()
		{
			GameManager.Instance.VehicleLoaded -= OnVehicleLoaded;
		}

		/// <summary>
		/// Resets the comfort points and the player's state when the vehicle is loaded.
		/// </summary>
		void OnVehicleLoaded()
		{
			// Every vehicle load restarts the drive from startPoints, whatever the previous
			// attempt scored.
			currentPoints = startPoints;
			// The handler is attached to whichever vehicle has just loaded, so crashes are only
			// counted for the current vehicle.
			GameManager.Instance.Vehicle.VehicleCollision += OnVehicleCrashed;

			// Enables/disables the button which allows the player to  open/close
			// the vehicle door at levels that are test cases.
			if (ChangeDoorButton != null)
			{
				ChangeDoorButton.DoorsOpened = false;
				ChangeDoorButton.gameObject.SetActive(false);
			}

			SetupHUDForCutscene(false);

			// Stops any bus-stop cutscene still running from the previous attempt, so it cannot
			// re-enable the HUD or the door button on the new run.
			StopAllCoroutines();

			Seatbelts = false;
			SeatbeltBonusGranted = false;

			HeadLights = false;
			HeadLightsBonusGranted = false;

			Wipers = false;
			WipersBonusGranted = false;

			// Because the cooldown check compares against this value, no crash is counted until
			// ElapsedTime reaches nextPenalityTimeForCrash. With the default of 2, that means 2
			// seconds into the drive.
			_lastCrashTime = 0;
		}

		/// <summary>
		/// Called when the player collides with another obstacle.
		/// </summary>
		/// <param name="collision">
		/// A Collision class that represents the information about the collision.
		/// </param>
		void OnVehicleCrashed(Collision collision)
		{
			// One impact often raises several collision callbacks, so only one penalty is taken
			// per cooldown window. With a cooldown of 2, a crash at 10 s is counted, contacts
			// before 12 s are ignored, and the next one counted sets a new window.
			if (GameManager.Instance.ElapsedTime >= _lastCrashTime + nextPenalityTimeForCrash)
			{
				_lastCrashTime = GameManager.Instance.ElapsedTime;
				DecreasePoints(ComfortPoints.ComfortPointsType.Crash);
			}
		}

		/// <summary>
		/// Call this to raise number of comfort point.
		/// </summary>
		/// <param name="type">
		/// A ComfortPointsType value.
		/// </param>
		/// <param name="multipler">
		/// A float value: the multiplier to apply to the value added or to be added.
		/// </param>
		public void IncreasePoints(ComfortPoints.ComfortPointsType type, float multipler = 1)
		{
			// Positive amounts come from the x component of each Vector2. Types with no case here,
			// such as Crash, Braking and DoubleLine, add nothing but still pass through the clamp
			// below.
			switch (type)
			{
				case ComfortPoints.ComfortPointsType.Doors:
					currentPoints += doorsPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("关车门", bonusStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Crossroad:
					currentPoints += crossroadPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("绿灯", bonusStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Speed:
					currentPoints += speedPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("成功", bonusStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Sign:
					currentPoints += signPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("路标", bonusStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Waypoint:
					currentPoints += waypointPoints.x * multipler;

					MessageDisplayManager.Instance.DisplayMessage("准时", bonusStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Seatbelt:
					currentPoints += seatbeltPoints.x * multipler;

					MessageDisplayManager.Instance.DisplayMessage("安全带", bonusStyle, 0.1f, 1f);
					// The granted flags record that the seatbelt, headlights or wipers have
					// already been scored once for this run.
					SeatbeltBonusGranted = true;
					break;
				case ComfortPoints.ComfortPointsType.Blinkers:
					currentPoints += blinkersPoints.x * multipler;

					MessageDisplayManager.Instance.DisplayMessage("眼镜", bonusStyle, 0.1f, 1f);

					break;
				case ComfortPoints.ComfortPointsType.HeadLights:
					currentPoints += headLightsPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("车灯", bonusStyle, 0.1f, 1f);
					HeadLightsBonusGranted = true;
					break;
				case ComfortPoints.ComfortPointsType.Wipers:
					currentPoints += wipersPoints.x * multipler;
					MessageDisplayManager.Instance.DisplayMessage("雨刷", bonusStyle, 0.1f, 1f);
					WipersBonusGranted = true;
					break;
			}
			// Points are capped at maxPoints only here. Decreases are bounded separately in
			// DecreasePoints.
			currentPoints = Mathf.Min(maxPoints, currentPoints);
		}

		/// <summary>
		/// Call this to decrease the user's comfort points.
		/// </summary>
		/// <param name="type">
		/// A ComfortPointsType value.
		/// </param>
		/// <param name="multipler">
		/// A float value: the multiplier to apply to the value added or to be added.
		/// </param>
		public void DecreasePoints(ComfortPoints.ComfortPointsType type, float multipler = 1)
		{
			// Penalty amounts come from the y component or from a single negative float, so they
			// are added rather than subtracted.
			switch (type)
			{
				case ComfortPoints.ComfortPointsType.Doors:
					currentPoints += doorsPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("门没有关闭", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Crossroad:
					currentPoints += crossroadPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("红灯", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Speed:
					currentPoints += speedPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("开得太快了", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Sign:
					currentPoints += signPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("错过了路标", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Braking:
					// When braking is not being tracked, the method returns before the clamp and
					// the fail check, so points stay exactly as they were.
					if (!trackBraking) {
						return;
					}
					currentPoints += brakingPoints * multipler;
					MessageDisplayManager.Instance.DisplayMessage("太快速制动", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Crash:
					// Crash always applies the flat crashPoints amount and ignores the multiplier.
					currentPoints += crashPoints;
					MessageDisplayManager.Instance.DisplayMessage("碰撞", penalityStyle, 0.1f, 1f);
					break;
				case ComfortPoints.ComfortPointsType.Waypoint:
					MessageDisplayManager.Instance.DisplayMessage("稍等", penalityStyle, 0.1f, 1f);
					currentPoints += (int)(waypointPoints.y * multipler);
					break;
				case ComfortPoints.ComfortPointsType.Seatbelt:
					currentPoints += seatbeltPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("安全带", penalityStyle, 0.1f, 1f);
					// A penalty also sets the granted flag, so after the first penalty this item
					// is treated as already scored, just as after a bonus.
					SeatbeltBonusGranted = true;
					break;
				case ComfortPoints.ComfortPointsType.Blinkers:
					currentPoints += blinkersPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("眼镜", penalityStyle, 0.1f, 1f);

					break;
				case ComfortPoints.ComfortPointsType.DoubleLine:
					currentPoints += doubleLinePoints * multipler;
					MessageDisplayManager.Instance.DisplayMessage("双线", penalityStyle, 0.1f, 1f);

					break;
				case ComfortPoints.ComfortPointsType.HeadLights:
					currentPoints += headLightsPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("车灯", penalityStyle, 0.1f, 1f);
					HeadLightsBonusGranted = true;
					break;
				case ComfortPoints.ComfortPointsType.Wipers:
					currentPoints += wipersPoints.y * multipler;
					MessageDisplayManager.Instance.DisplayMessage("雨刷", penalityStyle, 0.1f, 1f);
					WipersBonusGranted = true;
					break;
			}
			// Points never drop below minPoints. Reaching the floor exactly counts as running out.
			currentPoints = Mathf.Max(minPoints, currentPoints);

			if (currentPoints <= minPoints)
			{
				// The failure animation is started on each penalty that lands on the floor, not
				// only the first one.
				GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
			}
		}

		/// <summary>
		/// Sets up the HUD for cut scene.
		/// </summary>
		/// <param name="isCutscene">
		/// True if it should be displayed the cut scene, false otherwise.
		/// </param>
		void SetupHUDForCutscene(bool isCutscene)
		{
			// objectsToDisableOnCutScene must not be null, because this runs on every vehicle
			// load. Empty slots are skipped.
			for(int i=0;i<objectsToDisableOnCutScene.Length;i++)
			{
				if (objectsToDisableOnCutScene[i] != null)
				{
					// Listed HUD objects are hidden during a cutscene and shown otherwise.
					objectsToDisableOnCutScene[i].SetActive(!isCutscene);
				}
			}
		}

		/// <summary>
		/// Starts the cutscene for the bus at a station.
		/// </summary>
		public void StartBussStopCutscene()
		{
			// The cutscene runs as a coroutine on this component, so StopAllCoroutines in
			// OnVehicleLoaded cancels it.
			StartCoroutine(BusStopCutScene());
		}

		/// <summary>
		/// Stop cut-scene.
		/// </summary>
		System.Collections.IEnumerator BusStopCutScene()
		{
			if (CameraSettingsManager.Instance.CurrentCamType == CameraSettingsManager.CameraType.Camera)
			{
				CameraSettingsManager.Instance.SetCameraForBusStop();
			}
			else
			{
				CameraFreeMove camFree = CameraFreeMove.Instance;
				camFree.cabinCamera.angleY = 90f;
			}

			// The active waypoint is expected to be a BusStop when this cutscene starts.
			BusStop currentStop = WaypointManager.Instance.ActiveWaypoint as BusStop;
			// The next stop is activated before the wait, so VisitedAll below already reflects
			// this stop.
			currentStop.ActivateNextBusStop();

			SetupHUDForCutscene(true);

			// The HUD stays hidden and the camera stays on the stop for 5 seconds.
			yield return new WaitForSeconds(5f);

			if(WaypointManager.Instance.VisitedAll)
			{
				// The last stop ends the level with the default result and stops the engine, so
				// the camera and HUD are not restored.
				GameManager.Instance.PlayEndGameAnimation();
				GameManager.Instance.Vehicle.StopEngine();
			}
			else
			{
				if(CameraSettingsManager.Instance.CurrentCamType == CameraSettingsManager.CameraType.Camera)
				{
					CameraSettingsManager.Instance.ForceCameraPosition(CameraSettingsManager.Instance.LastOutsideCameraSettings);
				}
				else
				{
					CameraFreeMove camFree = CameraFreeMove.Instance;
					camFree.cabinCamera.angleY = 0f;
				}

				// The camera returns first, then the HUD reappears 1 second later.
				yield return new WaitForSeconds(1f);


				SetupHUDForCutscene(false);

				currentStop.ResetTargeTime();
				// ChangeDoorButton must have been found in Start, because it is dereferenced here
				// without a check.
				ChangeDoorButton.gameObject.SetActive(true);
			}
		}
	}
}
