/*
 * Marks a trigger volume that the player's vehicle must pass through, and owns the particle visual
 * for it. On Start it registers with WaypointManager, which subscribes to WaypointVisited.
 * OnTriggerEnter from a Vehicle-layer collider raises that event, and the manager decides whether
 * the visit counts and drives visibility through SetActive. The visual is built once: in Awake
 * when a vehicle already exists, otherwise on the first VehicleLoaded event. Index and visual type
 * round-trip through elementParameters, with the visual type stored as its integer value.
 */
using ParkingGame.Levels;
using ParkingGame.Gameplay;
using ParkingGame.Traffic_v2;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ParkingGame.Waypoints
{
	public class Waypoint : LevelElement
	{
		public string waypointVisualPath = "Prefabs/Particles/waypoint";
		/// <summary>
		/// SetupVisual indexes this array with the integer value of waypointVisualType, so each
		/// path's position must match its enum value; a type whose value lies past the end falls
		/// back to waypointVisualPath.
		/// </summary>
		public string[] waypointVisualPathTab = new string[4] {"Prefabs/Particles/waypoint", "Prefabs/Particles/WayPointRoundNew", "Prefabs/Particles/WayPointLetter", "Prefabs/Particles/WayPointColumn"};
		public WaypointVisual waypointVisualInstance;
		public WaypointVisualType waypointVisualType;
		
		/// <summary>
		/// Position in the manager's route. The manager compares it with ActiveWaypointIndex and
		/// looks waypoints up by it, so indices are expected to run 0, 1, 2 without gaps. It stays
		/// -1 until loaded from elementParameters.
		/// </summary>
		[WaypointIndexAttribute]
		public int index = -1;

		protected int vehicleLayer;

		#region PROPERTIES
		public int Index
		{
			get
			{
				return index;
			}
			// The manager sorts by Index only when a waypoint registers, so a change after Start
			// leaves the manager's list order as it was.
			set
			{
				index = value;
			}
		}
		public int Group { get; set; }
		
		private TrafficPointData _trafficPoint;

		/// <summary>
		/// The attached collider is expected to be a BoxCollider, because Center and SetupVisual
		/// read its center and size.
		/// </summary>
		private BoxCollider BoxCollider
		{
			get
			{
				return GetComponent<Collider>() as BoxCollider;
			}
		}
		
		public Vector3 Center
		{
			get
			{
				return transform.position + BoxCollider.center;
			}
		}

		public bool IsVisited { get; set; }
		#endregion

		#region INITIALIZATION
		protected override void Awake()
		{
			base.Awake ();
			
			vehicleLayer = LayerMask.NameToLayer("Vehicle");
			
			// Builds the visual now if the vehicle exists, otherwise waits for VehicleLoaded;
			// InitVisuals unsubscribes itself so it runs at most once.
			if (GameManager.Instance.Vehicle != null)
			{
				InitVisuals();
			}else
				GameManager.Instance.VehicleLoaded += InitVisuals;
		}
		
		protected virtual void Start()
		{
			if (WaypointManager.Instance != null)
			{
				WaypointManager.Instance.RegisterClient(this);
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (WaypointManager.Instance != null)
			{
				WaypointManager.Instance.RemoveClient(this);
			}
			
			// Dropping subscribers here also releases the manager's handler when RemoveClient was
			// skipped because the manager was already gone.
			WaypointVisited = null;
			
			if (GameManager.Instance != null)
			{
				// Needed when the vehicle never loaded, because InitVisuals then never ran to
				// unsubscribe itself.
				GameManager.Instance.VehicleLoaded -= InitVisuals;
			}
		}
		#endregion
		
		#region CONTROLLING
		public virtual void OnTriggerEnter(Collider collider)
		{
			// Pause blocks visits here, and the manager further ignores any waypoint that is not
			// the active one.
			if(collider.gameObject.layer == vehicleLayer && !GameManager.Instance.IsPaused)
			{
				VisitWaypoint();
			}
		}
		#endregion
		
		#region VISUALS

		public override void ResetObjectState()
		{
			base.ResetObjectState();
			
			IsVisited = false;
			
			// Zero visibility also disables the visual, so a reset waypoint is fully hidden until
			// the manager highlights it again.
			SetActive(0f);
		}

		private void InitVisuals()
		{
			GameManager.Instance.VehicleLoaded -= InitVisuals;
			
			SetupVisual();
		}
		protected virtual void SetupVisual()
		{
			// Visuals are spawned only in play mode, so edit-mode waypoints have no visual
			// instance.
			if(Application.isPlaying)
			{
				switch(waypointVisualType)
				{
				case WaypointVisualType.Ring:
				{
					if(waypointVisualPathTab.Length > (int)waypointVisualType)
					{
						GameObject go = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if(go != null)
						{
							go = Instantiate(go);
							waypointVisualInstance = go.GetComponent<WaypointVisual>();
							BoxCollider boxCollider = GetComponent<Collider>() as BoxCollider;
							Vector3 colliderSize = Vector3.Scale(boxCollider.size, transform.localScale);
							waypointVisualInstance.Size = colliderSize;
							waypointVisualInstance.Position = transform.position;
							waypointVisualInstance.transform.localRotation = transform.localRotation;
							waypointVisualInstance.transform.parent = transform;
							// Applied after parenting, so the ring is scaled relative to the
							// waypoint's own transform.
							waypointVisualInstance.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
							
							ParticleWaypointVisualCircle pwvc = waypointVisualInstance.GetComponent<ParticleWaypointVisualCircle>();
							
							if(pwvc != null)
							{
								foreach(ParticleSystem ps in pwvc.particles)
								{
									// Particle size is a third of the scaled collider width:
									// size.x 3 with localScale.x 2 gives a width of 6 and a
									// startSize of 2.
									ps.startSize = colliderSize.x/3f;
								}
							}
							
							SetActive(0f);
						}
					}
						break;
				}
				case WaypointVisualType.Column:
				{
					if(waypointVisualPathTab.Length > (int)waypointVisualType)
					{
						GameObject go = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if(go != null)
						{
							go = Instantiate(go);
							waypointVisualInstance = go.GetComponent<WaypointVisual>();
							BoxCollider boxCollider = GetComponent<Collider>() as BoxCollider;
							Vector3 colliderSize = Vector3.Scale(boxCollider.size, transform.localScale);
							waypointVisualInstance.Size = colliderSize;
							// Drops the column below the waypoint by a quarter of its Size.y; for
							// example, a scaled height of 4 moves it down 1 unit.
							waypointVisualInstance.Position = transform.position + Vector3.down*waypointVisualInstance.Size.y/4;
							waypointVisualInstance.transform.localRotation = transform.localRotation;
							waypointVisualInstance.transform.parent = transform;
							
							SetActive(0f);
						}
					}
					break;
				}
				
				
				case WaypointVisualType.Letterbox:
				{
					if(waypointVisualPathTab.Length > (int)waypointVisualType)
					{
						GameObject go = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if(go != null)
						{
							go = Instantiate(go);
							waypointVisualInstance = go.GetComponent<WaypointVisual>();
							BoxCollider boxCollider = GetComponent<Collider>() as BoxCollider;
							Vector3 colliderSize = Vector3.Scale(boxCollider.size, transform.localScale);
							waypointVisualInstance.Size = colliderSize;
							waypointVisualInstance.Position = transform.position;
							waypointVisualInstance.transform.localRotation = transform.localRotation;
							waypointVisualInstance.transform.parent = transform;
							SetActive(0f);
						}
					}
				}	
				break;
				}
				
				// Fallback for Default, a missing prefab, or a type beyond the path array. It
				// loads the single waypointVisualPath prefab with the same sizing and parenting,
				// but with no offset or rescale.
				if(waypointVisualInstance == null)
				{
					GameObject go = Resources.Load(waypointVisualPath) as GameObject;
					go = Instantiate(go);
					waypointVisualInstance = go.GetComponent<WaypointVisual>();
					BoxCollider boxCollider = GetComponent<Collider>() as BoxCollider;
					Vector3 colliderSize = Vector3.Scale(boxCollider.size, transform.localScale);
					waypointVisualInstance.Size = colliderSize;
					waypointVisualInstance.Position = transform.position;
					waypointVisualInstance.transform.localRotation = transform.localRotation;
					waypointVisualInstance.transform.parent = transform;
					SetActive(0f);
				}
				
			}
		}

		public virtual void SetActive(float visibility)
		{
			if(waypointVisualInstance)
			{
				waypointVisualInstance.Visibility = visibility;
				
				// Any non-zero visibility enables the visual, and exactly zero disables it.
				if(visibility == 0f)
					waypointVisualInstance.Enabled = false;
				else
					waypointVisualInstance.Enabled = true;
			}
		}

		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			
			if (elementParameters != null)
			{
				// index is read unconditionally, while visualType falls back to Default when
				// absent, so data without a visual type still loads.
				Index = (int)elementParameters["index"];
				if (elementParameters.ContainsKey("visualType"))
				{
					waypointVisualType = (WaypointVisualType)elementParameters["visualType"];
				}else
					waypointVisualType = WaypointVisualType.Default;
			}
		}

		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			if (elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
			elementParameters["index"] = Index;
			// Stored as an int; ElementParametersLoaded casts it back to the enum.
			elementParameters["visualType"] = (int)waypointVisualType;
		}
		#endregion
		
		#region EVENTS
		/// <summary>
		/// Only raises the event; because the method is virtual, subclasses can add behaviour
		/// before the manager is notified.
		/// </summary>
		public virtual void VisitWaypoint()
		{
			OnWaypointVisited ();
		}
		
		public event Action<Waypoint> WaypointVisited;

		void OnWaypointVisited ()
		{
			if (WaypointVisited != null)
				WaypointVisited (this);
		}
		
		/// <summary>
		/// Called by the manager each time it assigns this waypoint as ActiveWaypoint; empty here
		/// so subclasses can react.
		/// </summary>
		public virtual void OnBecameActive ()
		{
		}
		
		#endregion
	}
}
