using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the steering setups and applies the current one: the chosen steering type shows only
/// its control objects; the hand-side objects, placed for the setup's default hand, are mirrored
/// (their x about their parent) while the other hand is chosen.
/// At start the setup at currentSetupIndex is loaded (SteeringSetupLoaded) and set
/// (SteeringSetupSet), which lets the steering controls read their saved choices.
/// </summary>
public class SteeringOptionsManager : MonoBehaviour
{
	private static SteeringOptionsManager instance;

	public static SteeringOptionsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SteeringOptionsManager)) as SteeringOptionsManager;
				if (instance == null)
				{
					instance = new GameObject("SteeringOptionsManager").AddComponent<SteeringOptionsManager>();
				}
			}
			return instance;
		}
	}

	public List<SteeringSetup> steeringSetups = new List<SteeringSetup>();
	public int currentSetupIndex;

	public event Action SteeringSetupSet;
	public event Action SteeringSetupLoaded;

	public SteeringSetup CurrentSteeringSetup { get; private set; }

	// The hand the hand-side objects are placed for now.
	private SteeringHand shownHand;

	public void SetSteeringHand(SteeringHand hand)
	{
		if (CurrentSteeringSetup == null || CurrentSteeringSetup.handSideObjects == null || hand == shownHand)
		{
			return;
		}
		shownHand = hand;
		foreach (Transform sideObject in CurrentSteeringSetup.handSideObjects)
		{
			if (sideObject != null)
			{
				Vector3 position = sideObject.localPosition;
				position.x = -position.x;
				sideObject.localPosition = position;
			}
		}
	}

	public void SetSteeringType(int type)
	{
		if (CurrentSteeringSetup == null || CurrentSteeringSetup.typeObjects == null)
		{
			return;
		}
		for (int i = 0; i < CurrentSteeringSetup.typeObjects.Length; i++)
		{
			if (CurrentSteeringSetup.typeObjects[i] != null)
			{
				CurrentSteeringSetup.typeObjects[i].SetActive(i == type);
			}
		}
	}

	private void Awake()
	{
		// The scene's own manager takes over from one made on demand (e.g. while the last scene was
		// torn down), so the scene's setups are the ones applied.
		instance = this;
		if (steeringSetups.Count == 0)
		{
			steeringSetups.Add(new SteeringSetup());
		}
	}

	private void Start()
	{
		currentSetupIndex = Mathf.Clamp(currentSetupIndex, 0, steeringSetups.Count - 1);
		CurrentSteeringSetup = steeringSetups[currentSetupIndex];
		shownHand = CurrentSteeringSetup.defaultHand;

		if (SteeringSetupLoaded != null)
		{
			SteeringSetupLoaded();
		}
		if (SteeringSetupSet != null)
		{
			SteeringSetupSet();
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
