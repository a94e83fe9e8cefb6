using ParkingGame.Core;
using UnityEngine;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// Shows a lift ride through the lift camera: while the lift moves the camera looks from above
	/// the lift, with the destination floor switched on; when it arrives the camera stands at that
	/// floor's camera point and control goes back to the car camera.
	/// </summary>
	public class LiftCameraHandler
	{
		public bool isWorking;

		private readonly Transform[] floorCameraPositions;
		private readonly Transform aboveLiftCameraPosition;
		private readonly LiftCameraController cameraController;
		private readonly LiftAnimation liftAnimation;
		private readonly LiftAnimationTrigger animationTrigger;
		private readonly LiftFloorSwitcher floorSwitcher;
		private LiftLevelSequence currentSequence;

		public LiftCameraHandler(Transform[] floorCameraPositions, Transform aboveLiftCameraPosition, LiftCameraController cameraController, LiftAnimation liftAnimation, LiftAnimationTrigger animationTrigger, LiftFloorSwitcher floorSwitcher)
		{
			this.floorCameraPositions = floorCameraPositions;
			this.aboveLiftCameraPosition = aboveLiftCameraPosition;
			this.cameraController = cameraController;
			this.liftAnimation = liftAnimation;
			this.animationTrigger = animationTrigger;
			this.floorSwitcher = floorSwitcher;
		}

		public void TurnOnCamera(LiftLevelSequence sequence)
		{
			// Only a ride that is under way is shown, and not while the car is still on the trigger.
			if (sequence == null || cameraController == null || (liftAnimation != null && !liftAnimation.isAnimating) || animationTrigger == null)
			{
				return;
			}
			currentSequence = sequence;
			isWorking = true;
			if (floorSwitcher != null)
			{
				floorSwitcher.SwitchFloor(sequence.endFloor, true);
			}
			cameraController.MoveTo(aboveLiftCameraPosition);
			LiftCameraController.IsActive = true;
		}

		public void HandleAnimationEnded()
		{
			if (!isWorking)
			{
				return;
			}
			if (currentSequence != null && floorCameraPositions != null && currentSequence.endFloor >= 0 && currentSequence.endFloor < floorCameraPositions.Length)
			{
				cameraController.MoveTo(floorCameraPositions[currentSequence.endFloor]);
			}
			ResetState();
		}

		public void ResetState()
		{
			isWorking = false;
			currentSequence = null;
			LiftCameraController.IsActive = false;
		}
	}
}
