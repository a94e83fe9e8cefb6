/*
 * Keeps the player's steering hand and steering type for the current steering setup, saved in
 * remote prefs under keys built from that setup. When the options manager signals that a setup is
 * set, Init reads both values, falling back to the setup's defaults. The setters then save them,
 * pass them to the options manager and raise the Changed events, after which Init raises the Set
 * events. Init therefore raises Changed before Set, while a direct setter call raises only
 * Changed.
 */
using System;
using PluginAgents;
using UnityEngine;

public class SteeringButtonsControll : MonoBehaviour
{
	
	/// <summary>
	/// Found once with FindObjectOfType and cached. It stays null when no such object is in the
	/// scene.
	/// </summary>
	private static SteeringButtonsControll instance;
	
	[HideInInspector]
	public SteeringHand steeringHand;
	
	[HideInInspector]
	public bool wasHandSet;
	
	[HideInInspector]
	public int steeringType;
	
	[HideInInspector]
	public bool wasTypeSet;
	
	private int steeringLayout;
	
	public static SteeringButtonsControll Instance
	{
		get
		{
			if (SteeringButtonsControll.instance == null)
			{
				SteeringButtonsControll.instance = (UnityEngine.Object.FindObjectOfType(typeof(SteeringButtonsControll)) as SteeringButtonsControll);
			}
			return SteeringButtonsControll.instance;
		}
	}                           
	
	public string SteeringHandPrefKey
	{
		get
		{
			if (SteeringOptionsManager.Instance != null && SteeringOptionsManager.Instance.CurrentSteeringSetup != null)
			{
				// Prefixes the enum name to the setup's string form. With no active setup it
				// returns an empty string, and the setters skip saving in that case.
				return PrefNamesInt.SteeringHand.ToString() + SteeringOptionsManager.Instance.CurrentSteeringSetup.ToString();
			}
			return string.Empty;
		}
	}
	
	public string SteeringTypePrefKey
	{
		get
		{
			if (SteeringOptionsManager.Instance != null && SteeringOptionsManager.Instance.CurrentSteeringSetup != null)
			{
				return PrefNamesInt.SteeringType.ToString() + SteeringOptionsManager.Instance.CurrentSteeringSetup.ToString();
			}
			return string.Empty;
		}
	}
	
	private void Awake()
	{
		// Added here and removed in OnDestroy. Awake needs the options manager to exist already.
		SteeringOptionsManager.Instance.SteeringSetupSet += new Action(this.Init);
	}
	
	private void OnDestroy()
	{
		if (SteeringOptionsManager.Instance != null)
		{
			SteeringOptionsManager.Instance.SteeringSetupSet -= new Action(this.Init);
		}
	}
	
	private void Init()
	{
		// Reads the stored integer for this setup and casts it to SteeringHand, using the setup's
		// default hand when nothing is stored.
		this.steeringHand = (SteeringHand)RemotePrefsAgent.GetInt(this.SteeringHandPrefKey, (int)SteeringOptionsManager.Instance.CurrentSteeringSetup.defaultHand);
		this.steeringType = RemotePrefsAgent.GetInt(this.SteeringTypePrefKey, SteeringOptionsManager.Instance.CurrentSteeringSetup.defaultType);
		// Passing the read values back through the setters saves them, so the defaults get stored
		// on the first run.
		this.SetSteeringHand(this.steeringHand);
		this.SetSteeringType(this.steeringType);
		this.OnSteeringHandSet(this.steeringHand);
		this.OnSteeringTypeSet(this.steeringType);
	}
	
	public void SetSteeringHand(SteeringHand val)
	{
		// Without an active setup the call is ignored: the field keeps its value and no event
		// fires.
		if (SteeringOptionsManager.Instance != null && SteeringOptionsManager.Instance.CurrentSteeringSetup != null)
		{
			this.steeringHand = val;
			RemotePrefsAgent.SetInt(this.SteeringHandPrefKey, (int)this.steeringHand);
			SteeringOptionsManager.Instance.SetSteeringHand(this.steeringHand);
			this.OnSteeringHandChanged(this.steeringHand);
		}
	}
	
	public void SetSteeringType(int val)
	{
		if (SteeringOptionsManager.Instance != null && SteeringOptionsManager.Instance.CurrentSteeringSetup != null)
		{
			this.steeringType = val;
			RemotePrefsAgent.SetInt(this.SteeringTypePrefKey, this.steeringType);
			SteeringOptionsManager.Instance.SetSteeringType(this.steeringType);
			this.OnSteeringTypeChanged(this.steeringType);
		}
	}
	
	public event Action<SteeringHand> SteeringHandSet;
	
	private void OnSteeringHandSet(SteeringHand val)
	{
		if (this.SteeringHandSet != null)
		{
			this.SteeringHandSet(val);
		}
	}
	
	public event Action<int> SteeringTypeSet;
	
	private void OnSteeringTypeSet(int val)
	{
		if (this.SteeringTypeSet != null)
		{
			this.SteeringTypeSet(val);
		}
	}
	
	public event Action<SteeringHand> SteeringHandChanged;
	
	private void OnSteeringHandChanged(SteeringHand val)
	{
		if (this.SteeringHandChanged != null)
		{
			this.SteeringHandChanged(val);
		}
	}
	
	public event Action<int> SteeringTypeChanged;
	
	private void OnSteeringTypeChanged(int val)
	{
		if (this.SteeringTypeChanged != null)
		{
			this.SteeringTypeChanged(val);
		}
	}
}
