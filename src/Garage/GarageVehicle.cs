/*
 * Represents one selectable garage car: its vehicle type, its bodywork paint, its camera zoom
 * distance and its slide-in and slide-out animation. Awake builds the shown and hidden positions
 * from inspector values and parks the car hidden. It also records each wheel's rest rotation and a
 * rotation turned 170 degrees about x (sign from wheelsAnimDir). Show and Hide run coroutines that
 * slide the car toward the chosen target and turn the wheels toward the matching rotation set;
 * Show also moves the garage camera to cameraAnchor. Color changes go through CurrentColorID,
 * which writes to the car's shared materials.
 */
using UnityEngine;
using System.Collections;
using Settings;
using Tools;

namespace Garage
{
	public class GarageVehicle : MonoBehaviour
	{
        public VehicleType vehicleType;

		public Material bodyworkGarage;
		public Material bodyworkGameplay;
	
		public float cameraZPos;
		public Color defaultColor;
		public GameObject CameraPosition;
		public Transform cameraTrans;
		public Transform cameraAnchor;
		public Transform[] wheels;
		public Quaternion[] startRotations;
		public Quaternion[] shownRotations;
		public Quaternion[] tempRotations;
		public int wheelsAnimDir = 1;
		public float carHiddenZ;
		public float carShownZ;
		public float carHiddenX;
		public float carShowX;
		private Vector3 hiddenPosition;
		private Vector3 shownPosition;
		private Vector3 startPosition;
		private Vector3 targetPosition;

		public GarageVehicleSerializableParameters serializableParameters;

		/// <summary>
		/// Reads 0 when no serializable parameters are attached; the setter is ignored in that
		/// case.
		/// </summary>
		public int CurrentColorID
		{
			get
			{
				if( serializableParameters != null )
				{
					return serializableParameters.currentColorID;
				}
				else
				{
					return 0;
				}
			}

			set
			{
				if( serializableParameters != null )
				{
					serializableParameters.currentColorID = value;

					// Color ID 0 means the default color. Otherwise both the garage and gameplay
					// materials take the list color.
					if( serializableParameters.currentColorID == 0 )
					{
						// Writing Material.color on a referenced material changes every renderer
						// that shares it, not just this car.
						if( bodyworkGarage )
						{
							bodyworkGarage.color = defaultColor;
						}

						if( bodyworkGameplay )
						{
							bodyworkGameplay.color = defaultColor;
						}
					}
					else 
					{
						if( bodyworkGarage )
						{
							bodyworkGarage.color = GarageColorsList.Instance.GetColor( serializableParameters.currentColorID );
						}

						if( bodyworkGameplay )
						{
							bodyworkGameplay.color = GarageColorsList.Instance.GetColor( serializableParameters.currentColorID );
						}
					}
				}
			}
		}

		public float MaxWidth { get; private set; }

		private void Awake()
		{
			// Only x and z come from the inspector; y keeps the placed height.
			shownPosition = new Vector3( carShowX, transform.localPosition.y, carShownZ );
			hiddenPosition = new Vector3( carHiddenX, transform.localPosition.y, carHiddenZ );
			transform.localPosition = hiddenPosition;
			startPosition = transform.localPosition;

			CalculateMaxWidth();

			// Requires an object named "GarageCamera" in the scene; Awake throws otherwise.
			CameraPosition = GameObject.Find( "GarageCamera");
			cameraTrans = CameraPosition.transform;

			startRotations = new Quaternion[ wheels.Length ];
			shownRotations = new Quaternion[ wheels.Length ];
			tempRotations = new Quaternion[ wheels.Length ];
			
			for( int i = 0; i < startRotations.Length; i++ )
			{
				startRotations [i] = wheels [i].localRotation;
				// Adds 170 degrees about x to the rest angles; wheelsAnimDir of -1 turns the other
				// way.
				shownRotations[i] = Quaternion.Euler( wheels[ i ].localRotation.eulerAngles + new Vector3(170 * wheelsAnimDir, 0.0f, 0.0f ) );
			}
		}
		
		private void Start()
		{

		}

		/// <summary>
		/// Eases time from 0 to 1. The step is fixedDeltaTime × 3 × sin(time·π) + 0.001, shrunk by
		/// (1 − time/2). At time 0.5 with a 0.02 step this gives 0.061 × 0.75 ≈ 0.046. Lerp clamps
		/// overshoot past 1.
		/// </summary>
		private IEnumerator ShowAnim()
		{
			float time = 0.0f;
			// Starts from wherever the car and wheels are now, so a show that interrupts a hide
			// continues smoothly.
			Vector3 startPosition = transform.localPosition;
			Quaternion startCameraRotation = cameraTrans.rotation;
			Vector3 startCameraPosition = cameraTrans.position;

			for( int i = 0; i < wheels.Length; ++i )
			{
				tempRotations[ i ] = wheels[ i ].localRotation;
			}

			while( time < 1 )
			{
				float t = Time.fixedDeltaTime*3*Mathf.Sin( time * Mathf.PI ) + 0.001f;
				t *= (1.0f - time/2);

				time += t;
				
				for( int i = 0; i < wheels.Length; ++i)
				{
					wheels[ i ].localRotation = Quaternion.Lerp( tempRotations[ i ], shownRotations[ i ], time );
				}

				transform.localPosition = Vector3.Lerp( startPosition, targetPosition, time );

				cameraTrans.position = Vector3.Lerp( startCameraPosition, cameraAnchor.position, time ); 
				cameraTrans.rotation = Quaternion.Lerp( startCameraRotation, cameraAnchor.rotation, time ); 

				yield return null; 
			}

			// Snaps exactly to the target, since the last step can overshoot 1.
			transform.localPosition = targetPosition;		
		}

		private IEnumerator HideAnim()
		{
			float time = 0.0f;
			Vector3 startPosition = transform.localPosition;

			for( int i = 0; i < wheels.Length; ++i )
			{
				tempRotations[ i ] =  wheels[ i ].localRotation;
			}

			while( time < 1 )
			{
				float t = Time.fixedDeltaTime*3*Mathf.Sin( time * Mathf.PI ) + 0.001f;
			
				time += t;

				for( int i = 0; i < wheels.Length; ++i)
				{
					wheels[ i ].localRotation = Quaternion.Lerp( tempRotations[ i ], startRotations[ i ], time );
				}

				transform.localPosition = Vector3.Lerp( startPosition, targetPosition, time );

				yield return null; 
			}
			
			transform.localPosition = targetPosition;		
		}

		/// <summary>
		/// Stopping both coroutines by name first keeps show and hide from fighting. targetPosition
		/// is set before the start because both coroutines read it.
		/// </summary>
		private void StartShowAnim()
        {
			StopCoroutine( "ShowAnim" );
			StopCoroutine( "HideAnim" );
			targetPosition = shownPosition;
			StartCoroutine( "ShowAnim" );
		}
        private void StartHideAnim()
        {
			StopCoroutine( "HideAnim" );
			StopCoroutine( "ShowAnim" );
			targetPosition = hiddenPosition;
			StartCoroutine( "HideAnim" );
		}

		public void Show()
		{
            StartShowAnim();

            // Self-assignment runs the setter, repainting the shared materials with this car's
            // saved color as it comes on display.
            CurrentColorID = CurrentColorID;
		}
        /// <summary>
        /// Tweens the object named "Camera" to x from cameraAnchor, or from the start position when
        /// no anchor is set, and y five units higher, keeping its z.
        /// </summary>
        private void ChangePosition()
        {
            CameraPosition = GameObject.Find("Camera");
            GameObjectAnimation goa = CameraPosition.GetComponent<GameObjectAnimation>();

            goa.Stop();

            goa.animationData[0].positionFrom = CameraPosition.transform.localPosition;
            goa.animationData[0].positionTo = CameraPosition.transform.localPosition;

            if (cameraAnchor == null)         
            {
                goa.animationData[0].positionTo.x = startPosition.x;
                goa.animationData[0].positionTo.y = startPosition.y + 5.0f;
            }
            else
            {
                goa.animationData[0].positionTo.x = cameraAnchor.localPosition.x;
                goa.animationData[0].positionTo.y = cameraAnchor.localPosition.y + 5.0f;
            }

            goa.Play();
        }

		public void Hide()
		{
			StartHideAnim();
		}

		/// <summary>
		/// Largest half-extent over every child mesh's local bounds, ignoring transform scale; with
		/// no meshes the result is 0.
		/// </summary>
		private void CalculateMaxWidth()
		{
			float maxMeshSize = 0.0f;
			MeshFilter[] meshes = GetComponentsInChildren<MeshFilter>();

			foreach( MeshFilter mf in meshes )
			{
				float maxComponent = Mathf.Max( new float[] { mf.sharedMesh.bounds.extents.x, mf.sharedMesh.bounds.extents.y, mf.sharedMesh.bounds.extents.z } );

				if( maxComponent > maxMeshSize )
				{
					maxMeshSize = maxComponent;
				}
			}

			MaxWidth = maxMeshSize;
		}
	}
}
