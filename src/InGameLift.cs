/*
 * Moves a lift platform between per-floor heights by following a per-level list of sequences. On
 * level load it resets its state and asks the LiftLevelManager for the config matching its
 * identifier. Without a config it parks at the default floor; with one it snaps to the first
 * sequence's starting floor and arms its child trigger. A car staying in that trigger, or the
 * triggerSequence flag, starts the next sequence. When the animation ends, the floor and sequence
 * index advance and the trigger is rearmed, wrapping to the first sequence after the last.
 * PrepareForRewind and PlayAnimationAfterRewind bracket outside state restoration through
 * SetValues.
 */
using UnityEngine;
using ParkingGame.Vehicles;
using ParkingGame.Gameplay;
using ParkingGame.Core;

public class InGameLift : MonoBehaviour
{
	private LiftLevelManager liftManager;
	/// <summary>
	/// Null when no manager exists or the manager has no config for this lift; Update and
	/// PlayAnimationAfterRewind check it before use.
	/// </summary>
	private LiftLevelConfig myConfig;
	/// <summary>
	/// The sequence the next animation will play; while null, TriggerNextSequence does nothing.
	/// </summary>
	private LiftLevelSequence currentSequence;
	public LiftFloorSwitcher myLiftFloorSwitcher;
	private LiftCameraHandler myCameraHandler;
	/// <summary>
	/// Camera support needs one entry per floor height, with no null entries, plus
	/// aboveLiftCameraPosition (see CheckCameraSupport).
	/// </summary>
	public Transform[] liftCameraPositions;
	public Transform aboveLiftCameraPosition;
	private Rigidbody myRigidbody;

	[HideInInspector]
	public Transform myTransform;
	private Vehicle targetCar;
	public LiftIdentifier myLiftIdentifier;

	[Range(0.01f, 1f)]
	public float speed = 0.2f;
	/// <summary>
	/// Local Y heights indexed by floor number; GetFloorPosition clamps indices outside this array.
	/// </summary>
	public float[] floorYPosition = new float[3];
	/// <summary>
	/// Floor restored by ResetValues and ReturnToStartingPosition.
	/// </summary>
	public int defaultFloor;
	[HideInInspector]
	public int currentFloor;
	[HideInInspector]
	public int currentSequenceNumber;

	private LiftAnimation myLiftAnimation;
	private LiftAnimationTrigger myAnimationTrigger;
	[HideInInspector]
	public bool triggered;

	private bool liftSupportsCamera;

	/// <summary>
	/// While set, Update starts the next sequence on any frame with a config and no running
	/// animation; HandleAnimationEnded and ResetValues clear it.
	/// </summary>
	public bool triggerSequence;

	// Use this for initialization
	void Start()
	{
		myTransform = transform;
		myLiftAnimation = new LiftAnimation();
		myAnimationTrigger = GetComponentInChildren<LiftAnimationTrigger>();
		// Evaluated once here, so later changes to the camera arrays do not change camera support.
		liftSupportsCamera = CheckCameraSupport();
		myLiftAnimation.AnimationEnded += HandleAnimationEnded;

		// Falls back to a switcher on a parent object when none is assigned.
		if (myLiftFloorSwitcher == null)
		
			myLiftFloorSwitcher = GetComponentInParent<LiftFloorSwitcher>();
		
		// Without a GameManager, LevelLoaded never fires, so no config is fetched and the lift
		// never sets itself up.
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded += GameManager_Instance_LevelLoaded;
			GameManager.Instance.GameRestart += GameManager_Instance_GameRestart;
		}

		if(myAnimationTrigger != null)
		{
			myAnimationTrigger.CarInCollider += MyAnimationTrigger_CarInCollider;
			myAnimationTrigger.CarStayedInCollider += MyAnimationTrigger_CarStayedInCollider;
		}
		myRigidbody = GetComponent<Rigidbody>();
	}
    void Update()
    {
		if (triggerSequence)
		{
			// The isAnimating check stops a running animation from being restarted each frame.
			if(myConfig != null && !myLiftAnimation.isAnimating)
			{
				TriggerNextSequence();
			}
		}
	}

	private void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= GameManager_Instance_LevelLoaded;
			GameManager.Instance.GameRestart -= GameManager_Instance_GameRestart;
		}
		if (myLiftAnimation != null)
		{
			myLiftAnimation.AnimationEnded -= HandleAnimationEnded;
		}
		if(myAnimationTrigger != null)
		{
			myAnimationTrigger.CarInCollider -= MyAnimationTrigger_CarInCollider;
			myAnimationTrigger.CarStayedInCollider -= MyAnimationTrigger_CarStayedInCollider;
		}
	}
	private bool CheckCameraSupport()
    {
		if(aboveLiftCameraPosition == null)
        {
			return false;
        }

		if (liftCameraPositions != null && floorYPosition != null && liftCameraPositions.Length == floorYPosition.Length)
        {
			for(int i=0;i<liftCameraPositions.Length;++i)
            {
				if(liftCameraPositions[i] == null)
                {
					return false;
                }
            }
			return true;
        }

		return false;
	}
	/// <summary>
	/// Turns on the current floor and turns off every other index up to the floorYPosition length.
	/// </summary>
	private void EnableOnlyCurrentFloor()
    {
		if(myLiftFloorSwitcher != null)
        {
			for(int i=0; i< floorYPosition.Length;++i)
            {
				if (i != currentFloor)
                {
					myLiftFloorSwitcher.SwitchFloor(i, false);
                } else
                {
					myLiftFloorSwitcher.SwitchFloor(i, true);
				}
            }
        }
    }
	private void EnableMyFloor()
	{
		if (myLiftFloorSwitcher != null)
		{
			myLiftFloorSwitcher.SwitchFloor(currentFloor, true);
		}
	}
	private void SetupLift()
	{
		// ResetValues has just set the index to 0, so this picks the first sequence;
		// sequenceOfLift must not be empty.
		currentSequence = myConfig.sequenceOfLift[currentSequenceNumber];
		currentFloor = currentSequence.startingFloor;
		EnableMyFloor();
		myLiftAnimation.SetAnimationParameters(speed,
			GetFloorPosition(currentSequence.startingFloor),
			GetFloorPosition(currentSequence.endFloor),
			this, myTransform, false);
		// Snaps straight to the starting height so the lift does not start mid-shaft.
		MoveToTransform(currentFloor);
		myAnimationTrigger.EnableTrigger();
	}
	private void ReturnToStartingPosition()
    {
		currentFloor = defaultFloor;
		currentSequenceNumber = 0;
		EnableMyFloor();
		MoveToTransform(currentFloor);
	}
	private float GetFloorPosition(int floor)
    {
		// Out-of-range floors are clamped with a warning; with three heights, floor 5 reads index
		// 2 and floor -1 reads index 0.
		if (floor < 0)
        {
			Debug.LogWarning("InGameLift: Requested not existing floor!");
			floor = 0;
        } else if (floor >= floorYPosition.Length)
        {
			Debug.LogWarning("InGameLift: Requested not existing floor!");
			floor = floorYPosition.Length - 1;
		}
		return floorYPosition[floor];
    }

	private void MoveToTransform(int floor)
	{
		// Only the local Y changes, so the lift keeps its X and Z within its parent.
		Vector3 position = myTransform.localPosition;
		position.y = GetFloorPosition(floor);
		myTransform.localPosition = position;
	}
	public void TriggerNextSequence()
    {
		if (currentSequence != null)
		{
			// The endpoints are refreshed from currentSequence each time because it changes after
			// every finished animation.
			myLiftAnimation.SetAnimationParameters(GetFloorPosition(currentSequence.startingFloor),
													GetFloorPosition(currentSequence.endFloor), false);
			triggered = true;
			myLiftAnimation.StartAnimation();

			// Skipped while the handler is already working, so a camera move in progress is not
			// restarted.
			if (liftSupportsCamera && myCameraHandler != null && !myCameraHandler.isWorking)
			{
				myCameraHandler.TurnOnCamera(currentSequence);
			}
		}
	}

	/// <summary>
	/// Centres the car over the trigger's visualizer on X and Z and keeps its height.
	/// </summary>
	private void MoveCarToMiddleOfLift()
    {
		if(myAnimationTrigger.myVisualizer != null)
        {
			Vehicle car = GameManager.Instance.Vehicle;
			Transform visual = myAnimationTrigger.myVisualizer.transform;
			Vector3 carPosition = car.transform.position;
			carPosition.x = visual.position.x;
			carPosition.z = visual.position.z;
			car.transform.position = carPosition;
		}
    }

	private void ResetValues()
    {
		// var reset (referenced on each new scene)
		currentFloor = defaultFloor;
		currentSequenceNumber = 0;
		triggered = false;
		liftManager = null;
		myConfig = null;
		currentSequence = null;
		myCameraHandler = null;
		if (myLiftAnimation != null)
		{
			myLiftAnimation.ResetValues();
		}
		if(myAnimationTrigger != null)
        {
			myAnimationTrigger.DisableTrigger();
        }
		if(myRigidbody != null)
        {
			// Restores the interpolation that PrepareForRewind turns off.
			myRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		}
		
		triggerSequence = false;
	}
	/// <summary>
	/// After this method execute is need to be called method PlayAnimationAfterRewind() 
	/// </summary>
	public void PrepareForRewind()
    {
		if (myLiftAnimation != null)
		{
			myLiftAnimation.ResetValues();
		}
		if (myCameraHandler != null)
        {
			myCameraHandler.ResetState();
			myCameraHandler.isWorking = false;
        }
		if(myAnimationTrigger != null)
        {
			myAnimationTrigger.DisableTrigger();
		}
		if(myRigidbody != null)
        {
			// Interpolation stays off until PlayAnimationAfterRewind or ResetValues turns it back
			// on.
			myRigidbody.interpolation = RigidbodyInterpolation.None;
		}
	}

	/// <summary>
	/// Call this to play the animations after the lift was rewinded
	/// </summary>
	public void PlayAnimationAfterRewind()
    {
		if (myRigidbody != null)
		{
			myRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		}
		if (myConfig != null && myConfig.sequenceOfLift != null)
		{
			// Picks the sequence from the index that SetValues restored.
			currentSequence = myConfig.sequenceOfLift[currentSequenceNumber];
			// A lift rewound to mid-ride restarts that sequence's animation; otherwise it only
			// waits for a car again.
			if (triggered)
			{
				TriggerNextSequence();
			}
			else
			{
				myAnimationTrigger.EnableTrigger();
			}
		}
	}
	/// <summary>
	/// Writes the recorded state directly, without touching the animation, trigger or camera.
	/// </summary>
	public void SetValues(float currentY, int currentFloor, int currentSequenceNumber, bool currentTriggered)
	{
		Vector3 position = myTransform.localPosition;
		position.y = currentY;
		myTransform.localPosition = position;
		this.currentFloor = currentFloor;
		this.currentSequenceNumber = currentSequenceNumber;
		triggered = currentTriggered;
	}

	void GameManager_Instance_LevelLoaded()
    {
		ResetValues();
		liftManager = LiftLevelManager.Instance;
		// A camera handler is built per level, only when the camera arrays passed
		// CheckCameraSupport and a controller exists.
		if (liftSupportsCamera && LiftCameraController.Instance != null)
		{
			myCameraHandler = new LiftCameraHandler(liftCameraPositions, aboveLiftCameraPosition, LiftCameraController.Instance, myLiftAnimation, myAnimationTrigger, myLiftFloorSwitcher);
		}
		if (liftManager != null)
		{
			myConfig = liftManager.getMyConfig(myLiftIdentifier);
        } else {
			// With no manager there is no config, so the lift parks at its default floor.
			ReturnToStartingPosition();
        }

		if (myConfig == null)
		{
			// ResetValues already set currentFloor to defaultFloor, so this snaps the lift back
			// only when defaultFloor is nonzero.
			if (currentFloor != 0)
			{
				ReturnToStartingPosition();
			}
			
			myAnimationTrigger.DisableTrigger();
		} else
        {
			SetupLift();

		}
	}
	private void GameManager_Instance_GameRestart()
	{
	}
	private bool CheckIfHasNextSequence()
	{
		// Called after the index is incremented; with three sequences, the index is 3 after the
		// third one ends, so this returns false and the lift wraps to the first.
		return currentSequenceNumber < myConfig.sequenceOfLift.Length;
	}
	private void DisableLift()
    {
		// With the sequence cleared, TriggerNextSequence does nothing.
		currentSequence = null;
		myAnimationTrigger.DisableTrigger();
	}
	private void ReturnToFirstSequence()
    {
		currentSequenceNumber = 0;
		currentSequence = myConfig.sequenceOfLift[currentSequenceNumber];
		myAnimationTrigger.EnableTriggerAfterWaiting();
	}

	void HandleAnimationEnded()
	{
		// Requires currentSequence to be set, which TriggerNextSequence already required in order
		// to start the animation.
		currentFloor = currentSequence.endFloor;
		currentSequenceNumber++;
		if (liftSupportsCamera && myCameraHandler != null)
		{
			myCameraHandler.HandleAnimationEnded();

		}
		if (CheckIfHasNextSequence())
		{
			currentSequence = myConfig.sequenceOfLift[currentSequenceNumber];
			// Rearms the trigger through its waiting variant instead of immediately.
			myAnimationTrigger.EnableTriggerAfterWaiting();
		}
		else
		{
			ReturnToFirstSequence();
		}
		triggered = false;
		triggerSequence = false;
	}
	void MyAnimationTrigger_CarStayedInCollider()
	{
		TriggerNextSequence();
		MoveCarToMiddleOfLift();
		// The trigger stays disabled during the ride until HandleAnimationEnded rearms it.
		myAnimationTrigger.DisableTrigger();
	}

	void MyAnimationTrigger_CarInCollider()
	{
	}
}
