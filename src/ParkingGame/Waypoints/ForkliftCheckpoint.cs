/*
 * Runs a parking checkpoint where the player stops a forklift-carried truck, and any trailers, on
 * marked outlines to start a forklift animation. Once the vehicle is loaded, Update runs each
 * frame while this is the active waypoint. It measures speed and a precision score built from
 * distances and optional angles to the outlines. When the vehicle is stopped and precise enough,
 * TriggerAnimation starts the forklift and disables Update. The forklift's AnimationEnded event
 * then calls WaitForAnimationFinish. The floating label moves from STOP to WAIT to GO as the
 * shared flags isActive and playedAnimation change, and it shows TURN AROUND when the vehicle
 * stops while facing away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParkingGame.Gameplay;
using PortCustoms;
using ParkingGame.Cameras;
using ParkingGame.Levels;

namespace ParkingGame.Waypoints
{
	public class ForkliftCheckpoint : Waypoint, IParkingPoint
	{
		/// <summary>
		/// Threshold that ParkingPrecision must reach, from 0 to 1. With angles excluded, the
		/// default 0.7 means the summed distance must be at most 6 m, since (20 - 6) / 20 = 0.7.
		/// </summary>
		public float requiredPrecision = 0.7f;
		public GameObject timerObj;
		public Vector3 textOffset;
		public bool includeAngleInCalculation;

		private const string goText = "GO!";
		private const string waitText = "WAIT!";
		private const string stopText = "STOP!";
		private const string warningText = "TURN AROUND!";

		/// <summary>
		/// Spawned copy of timerObj; OnDestroy destroys it.
		/// </summary>
		private GameObject timerObjectInstance;

		public bool IsInFinishZone { get; private set; }
		/// <summary>
		/// Remembers whether ShowBusIndicator was raised, so Show and Hide fire only on a change.
		/// </summary>
		private bool IsBusIndicator = false;

		public float RequiredPrecision
		{
			get
			{
				return this.requiredPrecision;
			}
		}
		public float ParkingPrecision { get; private set; }
		public bool IsInFinishZoneStopped { get; private set; }

		public event Action<ForkliftCheckpoint> ParkingStarted;
		public event Action<ForkliftCheckpoint> ShowBusIndicator;
		public event Action<ForkliftCheckpoint> HideBusIndicator;

		private exSpriteFont timer;

		public float checkpointTimeLeft;
		private float checkpointTimeStart;
		/// <summary>
		/// Number of vehicle-layer colliders inside the trigger. Only the first enter and the last
		/// exit act on it.
		/// </summary>
		private int collidersCount;

		private GameObject truckPlacement;
		private GameObject[] trailerPlacement;
		private GameObject vehiclePlacement;

		/// <summary>
		/// The distance at which the distance score falls to 0; it scales linearly up to 1 at 0 m.
		/// </summary>
		private float maxRewardedDistance = 20; // meters
		private float[] distances;
		private float distance;
		private float distanceMultiplier;

		/// <summary>
		/// The summed angle, in degrees, at which the angle score falls to its 0.05 floor offset.
		/// </summary>
		public float maxApproachAngle = 20; // degrees
		private float[] angles;
		private float alignment;
		private float angleMultiplier;


		[HideInInspector]
		public bool isActive;
		[HideInInspector]
		public bool playedAnimation;

		private ForkliftController forkliftController;
		private MeshRenderer directionArrow;
		public ForkliftCameraAnimationType animationType;
		private ForkliftCameraAnimation myCameraAnimation;

		protected override void Start()
		{
			base.Start();
			// If the vehicle already exists, the setup runs at once. Otherwise it waits for the
			// load events. LevelLoaded unsubscribes itself after it runs.
			if (GameManager.Instance.Vehicle != null)
			{
				this.InitTextObject();
				this.HandleVehicleLoaded();
			}
			else
			{
				GameManager.Instance.LevelLoaded += this.LevelLoaded;
				GameManager.Instance.VehicleLoaded += this.HandleVehicleLoaded;
			}
			
			if (this.animationType != ForkliftCameraAnimationType.None)
				this.myCameraAnimation = new ForkliftCameraAnimation(this, this.animationType);
			
			this.playedAnimation = false;
		}

		private void LevelLoaded()
		{
			GameManager.Instance.LevelLoaded -= this.LevelLoaded;

			VehicleVisualPlacement vehiclePlacement = transform.GetComponent<VehicleVisualPlacement>();
			if (vehiclePlacement != null)
			{
				if (vehiclePlacement.pointerArrow != null)
				{
					directionArrow = vehiclePlacement.pointerArrow.GetComponentInChildren<MeshRenderer>();
					if (directionArrow != null)
					{
						// Shrinks the arrow to 60% and keeps it hidden until SetProperText or
						// SetActive shows it.
						directionArrow.transform.localScale *= 0.6f;
						directionArrow.enabled = false;
					}
				}
			}
			InitTextObject();
		}

		private void HandleVehicleLoaded()
		{
			// Without a ForkliftController, the component disables itself, so Update stops. The
			// end-zone and precision values are still computed once here.
			forkliftController = GameManager.Instance.Vehicle.GetComponentInChildren<ForkliftController>();
			if (forkliftController == null)
			{
				Debug.LogError("No forklift controller on the scene!");
				this.enabled = false;
			}
			else
			{
				forkliftController.AnimationEnded += this.WaitForAnimationFinish;
			}
			CalculateEndZone();
			// Calling GetTruckPlacement here also fills vehiclePlacement, and SetActive does
			// nothing until that field is set.
			CalculateParkingPrecision();

		}

		private void WaitForAnimationFinish()
		{
			// Acts only after TriggerAnimation has set isActive, so an AnimationEnded event from
			// an earlier run is ignored.
			if (isActive)
			{
				if (timer != null)
				{
					timer.text = goText;
				}
				isActive = false;
				playedAnimation = true;
				if (myCameraAnimation != null)
					myCameraAnimation.EndAnimation();
			}
		}

		void InitTextObject()
		{
			if (this.timerObj != null)
			{
				timerObjectInstance = UnityEngine.Object.Instantiate(this.timerObj);
				// Falls back to 5 units when there is no visual. The cab-camera offset then places
				// the label 6 units ahead of the checkpoint.
				float checkpointLength = 5.0f;
				if (waypointVisualInstance != null)
				{
					checkpointLength = waypointVisualInstance.Size.z;
				}

				timer = timerObjectInstance.transform.GetChild(0).GetComponent<exSpriteFont>();
				if (timer != null)
					timer.text = String.Empty;
				
				TranslatePosition translatePosition = timerObjectInstance.AddComponent<TranslatePosition>();
				translatePosition.guiCam = Camera.main;
				translatePosition.worldCam = CameraSettingsManager.Instance.CarCamera.camera;
				translatePosition.worldTarget = transform;
				// The cab-camera label sits 1.2 checkpoint lengths forward and 3 units up, shifted
				// by textOffset. The outside-camera label sits 4 units up.
				translatePosition.targetOffsetCabCam = checkpointLength * 1.2f * translatePosition.worldTarget.forward + translatePosition.worldTarget.up * 3.0f + textOffset;
				translatePosition.targetOffsetOutsideCam = translatePosition.worldTarget.up * 4 + textOffset;
				translatePosition.scaleWithDistance = true;
				translatePosition.guiCamDepthOffset = 32.0f;
			}
		}

		public void TriggerAnimation()
		{
			forkliftController.StartForklift();
			if (myCameraAnimation != null)
				myCameraAnimation.Animate();
			// Disabling the component stops Update, so the trigger cannot fire twice in a row. The
			// next first collider entry enables it again.
			this.enabled = false;
			// Calls the base visit directly, which skips this class's override and its
			// ParkingStarted event.
			base.VisitWaypoint();
			if (this.directionArrow != null)
				directionArrow.enabled = false;
			isActive = true;
			if (timer != null)
			{
				timer.text = waitText;
			}
		}

		private bool IsFacingBackwards()
		{
			float angle = 0;
			if (GameManager.Instance.Vehicle != null)
			{
				angle = Vector3.Angle(GameManager.Instance.Vehicle.transform.forward, truckPlacement.transform.forward);
			}
			// Compares the vehicle's forward direction with the cab outline's. More than 90
			// degrees counts as reversed.
			return angle > 90f;
		}
		
		void Update()
		{
			if (!GameManager.Instance.IsGameStarted  || GameManager.Instance.Vehicle == null || WaypointManager.Instance.ActiveWaypoint != this)
			{
				return;
			}
			// CalculateEndZone runs before EndZone. EndZone reads ParkingPrecision from the
			// previous frame or from HandleVehicleLoaded.
			CalculateEndZone();

			if (EndZone() && isActive == false && playedAnimation == false)
			{
				TriggerAnimation();
				if (IsBusIndicator == false)
				{
					OnShowBusIndicator();
					IsBusIndicator = true;
				}
			}
			else
			{
				CalculateParkingPrecision();
				if (timer != null)
				{
					if (IsInFinishZone)
					{
						// Sets the warning only when the vehicle has stopped in the zone facing
						// backwards. Once set, the warning stays until another path changes the
						// text.
						if (IsInFinishZoneStopped && timer.text != warningText)
						{
							if (IsFacingBackwards())
								timer.text = warningText;
						}
					}
					else if (timer.text != stopText)
					{
						timer.text = stopText;
					}
				}
				if (IsBusIndicator == true)
				{
					OnHideBusIndicator();
					IsBusIndicator = false;
				}
			}
		}

		/// <summary>
		/// The first vehicle collider to enter enables Update and marks the finish zone through
		/// VisitWaypoint. Extra colliders only raise the count.
		/// </summary>
		public override void OnTriggerEnter(Collider collider)
		{
			// If the forklift, which holds the truck is on the right place, we consider the truck has arrived.
			if (collider.gameObject.layer == vehicleLayer)
			{
				if (collidersCount == 0)
				{
					this.enabled = true;
					this.VisitWaypoint();
				}
				collidersCount += 1;
			}
		}

		public void OnTriggerExit(Collider collider)
		{
			if (collider.gameObject.layer == vehicleLayer)
			{
				collidersCount -= 1;
				if (collidersCount == 0)
				{
					IsInFinishZone = false;
				}

				// Clears GO when the vehicle drives off after the animation, so the label does not
				// linger.
				if (timer != null && timer.text == goText)
				{
					timer.text = string.Empty;
				}
			}
		}		
		
		protected override void OnDestroy()
		{
			// Destroys the spawned label and removes every event subscription, so no handler runs
			// on a destroyed checkpoint.
			timer = null;
			if (timerObjectInstance != null)
				GameObject.Destroy(timerObjectInstance);
			base.OnDestroy();
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= this.LevelLoaded;
				GameManager.Instance.VehicleLoaded -= this.HandleVehicleLoaded;
			}

			if (forkliftController != null)
			{
				forkliftController.AnimationEnded -= this.WaitForAnimationFinish;
			}

			if (this.myCameraAnimation != null)
				this.myCameraAnimation.UnregisterFromEvents();
		}

		/// <summary>
		/// Sets the label and arrow from the state. Not started means STOP with the arrow shown.
		/// Animating means WAIT. Finished, or not the active waypoint, means empty with the arrow
		/// hidden.
		/// </summary>
		public void SetProperText()
		{
			if (timer != null)
			{
				if (WaypointManager.Instance.ActiveWaypoint == this)
				{
					if (isActive == false && playedAnimation == false)
					{
						timer.text = stopText;
						if (this.directionArrow != null)
							directionArrow.enabled = true;
					}
					else if (isActive == true && playedAnimation == false)
					{
						timer.text = waitText;
					}
					else
					{
						if (this.directionArrow != null)
							directionArrow.enabled = false;
						timer.text = String.Empty;
					}
				}
				else
				{
					if (this.directionArrow != null)
						directionArrow.enabled = false;
					timer.text = String.Empty;
				}
			}
		}

		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			if (elementParameters != null)
			{
				// requiredPrecision is read with the indexer, so it must be present. textOffset, a
				// three-element float array, and animationType, an int, are optional.
				requiredPrecision = (float)elementParameters["requiredPrecision"];

				object obj;
				if (elementParameters.TryGetValue("textOffset", out obj))
				{
					textOffset.x = ((float[])obj)[0];
					textOffset.y = ((float[])obj)[1];
					textOffset.z = ((float[])obj)[2];
				}

				obj = null;
				if (elementParameters.TryGetValue("animationType", out obj))
				{
					animationType = (ForkliftCameraAnimationType)(int)obj;
				}
			}
		}

		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			if (elementParameters == null)
				elementParameters = new Dictionary<object, object>();

			// Writes the same key names and shapes that ElementParametersLoaded reads back.
			elementParameters["requiredPrecision"] = requiredPrecision;
			elementParameters["textOffset"] = new float[] { textOffset.x, textOffset.y, textOffset.z };
			elementParameters["animationType"] = (int)animationType;
		}

		public override void ResetObjectState()
		{
			base.ResetObjectState();
			if (timer != null)
			{
				timer.text = string.Empty;
			}
			if (this.myCameraAnimation != null)
				this.myCameraAnimation.ResetState(this);
			// Returns the counter, flags and label to their pre-arrival state, so the checkpoint
			// can be played again.
			collidersCount = 0;
			IsBusIndicator = false;

			if (this.directionArrow != null)
				directionArrow.enabled = false;
			this.enabled = false;
			IsInFinishZone = false;
			isActive = false;
			playedAnimation = false;
		}

		public override void SetActive(float visibility)
		{
			// Does nothing until both the visual and vehiclePlacement exist. vehiclePlacement is
			// filled only by GetTruckPlacement.
			if (waypointVisualInstance && vehiclePlacement)
			{
				if (visibility == 0.0f)
				{
					this.enabled = false;
					waypointVisualInstance.Enabled = false;
					truckPlacement.SetActive(false);
					if (timer != null)
					{
						// Keeps the WAIT label while the animation is running, even when the
						// checkpoint is hidden.
						if (!isActive)
						{
							timer.text = String.Empty;
						}
					}
				}
				else
				{
					if (waypointVisualInstance.Enabled == false)
					{
						waypointVisualInstance.Enabled = true;
					}
					if (timer != null)
					{
						if (!isActive && WaypointManager.Instance.ActiveWaypoint == this)
						{
							timer.text = stopText;
							if (this.directionArrow != null)
								directionArrow.enabled = true;
						}
					}
					waypointVisualInstance.Visibility = visibility;
					vehiclePlacement.SetActive(true);
					truckPlacement.SetActive(true);
				}
			}
		}

		public override void VisitWaypoint()
		{
			Debug.Log("VISIT WAYPOINT " + IsVisited);
			// Marks the finish zone and raises ParkingStarted only for the active waypoint that is
			// not yet visited.
			if (IsVisited == false)
			{
				if (WaypointManager.Instance.ActiveWaypoint == this)
				{
					this.IsInFinishZone = true;
					this.OnParkingStarted();
				}
			}
		}

		protected override void SetupVisual()
		{
			if (Application.isPlaying)
			{
				GameObject waypointPrefab = Resources.Load(waypointVisualPath) as GameObject;

				waypointPrefab = Instantiate(waypointPrefab);

				waypointVisualInstance = waypointPrefab.GetComponent<WaypointVisual>();


				var waypointCollider = GetComponent<Collider>() as BoxCollider;
				var coSize = GameManager.Instance.VehicleSize.totalBounds.size;
				// The visual takes the vehicle's full bounds.
				waypointVisualInstance.Size = coSize;

				coSize.y = waypointCollider.size.y;
				// Dividing by the local scale makes the collider's world footprint match the
				// vehicle's while keeping its height. For example, a 4 m width on a scale of 2
				// gives a local size of 2.
				coSize.x = coSize.x / transform.localScale.x;
				coSize.z = coSize.z / transform.localScale.z;
				waypointCollider.size = coSize;
				
				waypointVisualInstance.Position = transform.position;
				waypointVisualInstance.transform.localRotation = transform.localRotation;
				waypointVisualInstance.Enabled = false;

				waypointVisualInstance.transform.parent = transform;
			}
		}
		private void CalculateEndZone()
		{
			// The vehicle counts as stopped when its Velocity is below 0.22.
			IsInFinishZoneStopped = GameManager.Instance.Vehicle.Velocity < 0.22f;
		}
		private void CalculateParkingPrecision()
		{
			ParkingPrecision = CalculatePrecisionMultiplayer();
		}

		private bool EndZone()
		{
			return IsInFinishZoneStopped && this.ParkingPrecision >= requiredPrecision;
		}

		public float CalculatePrecisionMultiplayer()
		{
			// get position
			distances = CalculateDistances(this.GetTruckPlacement(), GetTrailerPlacement());
			// Adds the cab distance to the average trailer distance. For example, 4 + 1 = 5 gives
			// a distance score of (20 - 5) / 20 = 0.75.
			distance = distances.Sum();

			distanceMultiplier = Mathf.Clamp01((maxRewardedDistance - this.distance) / maxRewardedDistance);

			if (!includeAngleInCalculation)
			{
				return distanceMultiplier;
			}

			// get angle
			angles = CalculateAngles(this.GetTruckPlacement(), GetTrailerPlacement());
			alignment = angles.Sum();

			// For example, angles summing to 10 give (20 - 10) / 20 + 0.05 = 0.55. The result is
			// then (0.75 + 0.55 × 0.75) / 2 ≈ 0.58. Because the angle score is at most 1, the
			// result never exceeds the distance score.
			angleMultiplier = Mathf.Clamp01((maxApproachAngle - this.alignment) / maxApproachAngle + 0.05f);

			return (distanceMultiplier + angleMultiplier * distanceMultiplier) / 2;
		}

		private float[] CalculateAngles(GameObject truckPlacement, GameObject[] trailerPlacement)
		{
			float angleFrontPart = 0;
			float angleTrailerPart = 0;
			// front part
			if (GameManager.Instance.Vehicle != null)
			{
				angleFrontPart = Vector3.Angle(GameManager.Instance.Vehicle.transform.forward, truckPlacement.transform.forward);
			}

			// trailer part
			if (GameManager.Instance.Trailers != null)
			{
				float angle = 0;
				// Pairs trailers and outlines by index, so trailerPlacement needs at least as many
				// entries as Trailers.
				for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
				{
					angle += Vector3.Angle(GameManager.Instance.Trailers[i].transform.forward, trailerPlacement[i].transform.forward);
				}
				angleTrailerPart = angle / GameManager.Instance.Trailers.Length;
			}

			return new float[] { angleFrontPart, angleTrailerPart };
		}
		
		public float[] CalculateDistances()
		{
			return CalculateDistances(this.GetTruckPlacement(), GetTrailerPlacement());
		}
		private GameObject[] GetTrailerPlacement()
		{
			if (trailerPlacement == null)
			{
				// Cached on first use from VehicleVisualPlacement.
				trailerPlacement = transform.GetComponent<VehicleVisualPlacement>().trailerOutlines;
			}
			return trailerPlacement;
		}
		private GameObject GetTruckPlacement()
		{
			if (truckPlacement == null)
			{
				truckPlacement = transform.GetComponent<VehicleVisualPlacement>().cabOutline;
				vehiclePlacement = transform.GetComponent<VehicleVisualPlacement>().vehiclePlacement;
			}
			return truckPlacement;
		}
		
		private float[] CalculateDistances(GameObject truckPlacement, GameObject[] trailerPlacement)
		{
			float distanceFrontPart = 0;
			float distanceTrailerPart = 0;

			Vector3 truckPosition = GameManager.Instance.Vehicle.transform.position;
			// Zeroing y measures distances on the ground plane only, so height differences do not
			// count.
			truckPosition.y = 0;
			
			Vector3 placementPosition = truckPlacement.transform.position;
			placementPosition.y = 0;

			// front part
			if (GameManager.Instance.Vehicle != null)
			{
				distanceFrontPart = Vector3.Distance(truckPosition, placementPosition);
			}

			// trailer part
			if (GameManager.Instance.Trailers != null)
			{
				float distance = 0.0f;
				for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
				{
					Vector3 trailerPosition = GameManager.Instance.Trailers[i].transform.position;
					Vector3 trailerPlacementPosition = trailerPlacement[i].transform.position;
					
					trailerPosition.y = 0;
					trailerPlacementPosition.y = 0;
					
					distance += Vector3.Distance(trailerPosition, trailerPlacementPosition);
				}
				distanceTrailerPart = distance / GameManager.Instance.Trailers.Length;
			}
			
			return new float[] { distanceFrontPart, distanceTrailerPart };
		}

		private void OnParkingStarted()
		{
			if (ParkingStarted != null)
				ParkingStarted(this);
		}

		private void OnShowBusIndicator()
		{
			if (ShowBusIndicator != null)
				ShowBusIndicator(this);
		}

		private void OnHideBusIndicator()
		{
			if (HideBusIndicator != null)
				HideBusIndicator(this);
		}
	}
}
