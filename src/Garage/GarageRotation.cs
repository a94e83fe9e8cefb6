/*
 * Turns one chosen transform, either the outside camera's parent or the platform, about the
 * vertical axis every LateUpdate, and zooms the outside camera when the garage vehicle changes.
 * The per-frame work goes through the AngleCalculationMethod delegate, which the touch handlers
 * swap. Touch down selects drag-driven rotation and touch up or cancel selects the idle spin.
 * RotableObjects.None pins the delegate to NOP. platformRotationAngle carries the rotation speed
 * from frame to frame, so speed eases between drag and idle instead of jumping.
 */
using UnityEngine;
using System;

namespace Garage
{
	public class GarageRotation : TouchSurface
	{
		public enum RotableObjects
		{
			None = 0,
			OutsideCamera,
			Platform
		}

		private Transform trans;
		private Vector3 axis;
		private float platformRotationAngle;
		/// <summary>
		/// Upper bound, in degrees per frame, for drag rotation.
		/// </summary>
		private float maxAngle = 10.0f;
		/// <summary>
		/// Idle spin in degrees per frame. Drag speed never goes below this value, and the idle
		/// state eases back to it.
		/// </summary>
		private float defaultAngle = 0.15f;
		/// <summary>
		/// -1 marks "no previous touch position", so the first frame of a drag only records a
		/// position.
		/// </summary>
		private float lastTouchPos = -1.0f;
		private ObserverTouch touch;

		public RotableObjects rotableObject;
		public Transform outsideCameraParent;
		public Transform platformParent;
		/// <summary>
		/// Holds NoTouchAngleCalculation, TouchAngleCalculation or NOP; LateUpdate calls it
		/// unconditionally, so it must be set before the first frame (Awake does this).
		/// </summary>
		private Action< ObserverTouch > AngleCalculationMethod;
		public bool switchRotationDirection;
		public bool zoomCamera = true;
		public Camera outsideCamera;
		public Transform platformObject;
		public float targetCarViewportWidth = 0.8f;

		protected override void Awake()
		{
			base.Awake();

			platformRotationAngle = defaultAngle;

			// Vector3.up and Vector3.down give opposite spin directions for the same positive
			// angle.
			if( switchRotationDirection )
			{
				axis = Vector3.up;
			}
			else 
			{
				axis = Vector3.down;
			}

			switch( rotableObject )
			{
				case RotableObjects.OutsideCamera:
				{
					trans = outsideCameraParent;
					AngleCalculationMethod = NoTouchAngleCalculation;
				}
				break;
				
				case RotableObjects.Platform:
				{
					trans = platformParent;
					AngleCalculationMethod = NoTouchAngleCalculation;
				}
				break;

				// None leaves trans null, so NOP must be the only method reachable in this mode;
				// both rotate methods would dereference trans.
				case RotableObjects.None:
				{
					platformRotationAngle = 0.0f;
					trans = null;
					AngleCalculationMethod = NOP;
				}
				break;
			}

			if( zoomCamera )
			{
				// Subscribed in Awake so that even the initial GarageVehicleChanged raised during
				// manager initialization reaches ZoomCamera; Start also zooms once directly for
				// the vehicle current at that time.
				GarageManager.Instance.GarageVehicleChanged += ZoomCamera;
			}
		}

		protected override void Start()
		{
			base.Start();

			if( zoomCamera )
			{
				Debug.Log(GarageVehiclesList.Instance.CurrentGarageVehicle.name);
				ZoomCamera( GarageVehiclesList.Instance.CurrentGarageVehicle ) ;
			}
		}

		private void LateUpdate()
		{
			// Receives the last touch stored by the collider handlers; in idle mode it may be
			// null, which the idle method ignores.
			AngleCalculationMethod( touch );
		}

		private void OnDestroy()
		{
			if( GarageManager.Instance != null )
			{
				GarageManager.Instance.GarageVehicleChanged -= ZoomCamera;
			}
		}
		
		/// <summary>
		/// Maps horizontal finger travel to degrees: a tenth of the screen width gives maxAngle.
		/// With a 1000 px screen, delta 50 gives 0.5 × 10 = 5; delta 300 gives 30, clamped to 10;
		/// delta 0 gives 0, raised to 0.15.
		/// </summary>
		private float CalculateAngle( float delta )
		{
			// calculate angle when player moves finger from side to side of the screen 
			float percent = Mathf.Abs( delta ) / (Screen.width / 10f);

			// rotate the the amount limited to max angle
			// there is always a default angle which end animated wheel rotation back to normal state
			float angle = percent * maxAngle;
			
			return Mathf.Clamp( angle, defaultAngle, maxAngle );
		}
		
		private void NoTouchAngleCalculation( ObserverTouch touch )
		{
			// Resetting here means the next drag starts fresh instead of measuring from where the
			// previous drag ended.
			lastTouchPos = -1.0f;
			
			//return to normal angle, wihtout touch
			platformRotationAngle = Mathf.Lerp( platformRotationAngle, defaultAngle, 0.04f );
			// Eases speed 4% per frame toward the idle value, e.g. 10 becomes 10 + (0.15 − 10) ×
			// 0.04 = 9.606 after one frame.
			trans.Rotate( axis, platformRotationAngle );
		}
		
		private void TouchAngleCalculation( ObserverTouch touch )
		{
			// Skipped on the first dragged frame, when lastTouchPos is still -1, so that frame
			// keeps the current speed.
			if( lastTouchPos > 0.0f )
			{
				// calculate the distance traveled during the last frame
				float delta = touch.position.x - lastTouchPos;
				
				float calculatedAngle = CalculateAngle( delta );
			
				// check if the delta was positive or negative and lerp the platform angle accordingly
				if( delta > 0.1f )
				{
					platformRotationAngle = Mathf.Lerp( platformRotationAngle, calculatedAngle, 0.2f );
				}
				else if( delta < -0.1f )
				{
					platformRotationAngle = Mathf.Lerp( platformRotationAngle, -calculatedAngle, 0.2f );
				}
				else 
				{
					// Movement within ±0.1 px counts as holding still and eases the spin toward a
					// stop, so a held finger brakes the rotation.
					platformRotationAngle = Mathf.Lerp( platformRotationAngle, 0.0f, 0.2f );
				}
			}
			
			lastTouchPos = touch.position.x;
			trans.Rotate( axis, platformRotationAngle );
		}

		private void NOP( ObserverTouch ot )
		{
			
		}
		
		public override void HandleColliderMoving( ObserverTouch touch )
		{
			base.HandleColliderMoving( touch );
			// Keeps the latest touch so the next LateUpdate measures travel from it.
			this.touch = touch;
		}

		/// <summary>
		/// Touching starts drag-driven rotation, except in None mode, which stays inert.
		/// </summary>
		public override void HandleColliderTouchDown( ObserverTouch touch )
		{
			base.HandleColliderTouchDown( touch );
			
			if( rotableObject == RotableObjects.None )
			{
				AngleCalculationMethod = NOP;
			}
			else 
			{
				AngleCalculationMethod = TouchAngleCalculation;
			}

			this.touch = touch;
		}
		
		public override void HandleColliderTouchUp( ObserverTouch touch )
		{
			// Releasing returns to the idle ease-back. Clearing touch means LateUpdate passes null
			// from now on.
			base.HandleColliderTouchUp( touch );
			
			if( rotableObject == RotableObjects.None )
			{
				AngleCalculationMethod = NOP;
			}
			else 
			{
				AngleCalculationMethod = NoTouchAngleCalculation;
			}

            touch = null;
        }

		public override void HandleColliderTouchCancel( ObserverTouch touch )
		{
			base.HandleColliderTouchCancel( touch );

			if( rotableObject == RotableObjects.None )
			{
				AngleCalculationMethod = NOP;
			}
			else 
			{
				AngleCalculationMethod = NoTouchAngleCalculation;
			}

			touch = null;
		}

		/// <summary>
		/// Targets a local camera position of (0, 0, cameraZPos) from the vehicle's own setting. It
		/// tweens there from the current local position through the first GameObjectAnimation
		/// entry, and does nothing when the camera has no GameObjectAnimation.
		/// </summary>
		public void ZoomCamera( GarageVehicle garageVehicle )
		{
			GameObjectAnimation animation = outsideCamera.GetComponent<GameObjectAnimation>();

            if ( animation )
                animation.Stop();

			Vector3 targetPosition = garageVehicle.cameraZPos * Vector3.forward;
			
			if( animation != null )
            {
				animation.Stop();
				animation.animationData[0].positionFrom = outsideCamera.transform.localPosition;
				animation.animationData[0].positionTo = targetPosition;
				animation.Play();
			}
		}

		/// <summary>
		/// Derives a zoom offset from the vehicle's measured size instead of a stored position,
		/// aiming for it to fill targetCarViewportWidth of the viewport. It returns early when
		/// PlacementManager has no camera.
		/// </summary>
		private void ZoomCameraOld( GarageVehicle garageVehicle )
		{
			if( PlacementManager.Instance.Cam == null )
			{
				return;
			}
			
			GameObjectAnimation animation = outsideCamera.GetComponent<GameObjectAnimation>();
			
			if( animation != null )
			{
				animation.Stop();
			}

            // MaxWidth is a half-extent, so these edges sit on either side of the vehicle along
            // the camera's right axis.
            Vector3 rightEdge = garageVehicle.transform.position + outsideCamera.transform.right * garageVehicle.MaxWidth;
            Vector3 leftEdge = garageVehicle.transform.position - outsideCamera.transform.right * garageVehicle.MaxWidth;
            Vector3 leftEdgeViewport = outsideCamera.WorldToViewportPoint( leftEdge );
            Vector3 rightEdgeViewport = outsideCamera.WorldToViewportPoint( rightEdge );
            float currentCarViewportWidth = Mathf.Abs( rightEdgeViewport.x - leftEdgeViewport.x );
            float distToObject = Vector3.Distance( outsideCamera.transform.position, garageVehicle.transform.position );
            // The desired width is scaled by the screen aspect relative to 4:3, so wider screens
            // ask for a proportionally wider vehicle.
            float targetWidth =  targetCarViewportWidth * ((float)Screen.width / Screen.height) / (4.0f / 3.0f);
            // Viewport width falls roughly in inverse proportion to distance. For example, at
            // distance 10 with width 0.4 and target 0.8, the new distance is 10 × 0.4 / 0.8 = 5.
            float targetDist = distToObject * currentCarViewportWidth / targetWidth;
			Vector3 forward = outsideCamera.transform.InverseTransformDirection( outsideCamera.transform.forward );
			Vector3 displacement = -forward * ( targetDist - distToObject );
			float angle = Vector3.Angle( outsideCamera.transform.forward, Vector3.down ) * Mathf.Deg2Rad;
			// Splits the move length between local y and z using the angle between the camera's
			// view and straight down. In the example above the displacement is (0, 0, 5) and its
			// sign is positive.
			Vector3 targetOffset = new Vector3( 0.0f, -Mathf.Sign( displacement.z ) * Mathf.Cos( angle ) * displacement.magnitude, Mathf.Sign( displacement.z ) * Mathf.Sin( angle ) * displacement.magnitude );			

			if( animation != null )
			{
				animation.Stop();
				animation.animationData[0].positionFrom = outsideCamera.transform.localPosition;
				animation.animationData[0].positionTo = targetOffset;
				animation.Play();
			}
			else 
			{
				// Without an animation the offset is added to the current position at once.
				outsideCamera.transform.localPosition += targetOffset;
			}
		}
	}
}
