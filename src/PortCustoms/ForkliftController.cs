/*
 * Runs a two-stage loading sequence for a vehicle. When unloaded, it fades the crate in and then
 * plays the forklift's opening move; when loaded, it plays the closing move and then fades the
 * crate out. Each stage's AnimationEnded event starts the next one through the two handlers. These
 * read isLifted to tell the directions apart, because isLifted flips only in OnAnimationEnded
 * after the whole sequence. While the sequence runs, the drivetrain's wheels are blocked and
 * LiftCameraController is active. The class also hides its child mesh renderers in the Cabin
 * camera and brings them back when the camera leaves it.
 */
using System;
using UnityEngine;
using ParkingGame.UI;
using ParkingGame.Core;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;

namespace PortCustoms
{
    public class ForkliftController : MonoBehaviour
    {
        public event Action AnimationStarted;
        public event Action AnimationEnded;

        public PortScriptAnimations forkliftAnimation;
        public CrateAnimation crateAnimation;
        public CarController carController;

        private Drivetrain carDrivetrain;

        /// <summary>
        /// This flips once per finished sequence, and StartForklift reads it to choose the
        /// direction.
        /// </summary>
        public bool isLifted;
        public bool isAnimating;
        /// <summary>
        /// This records that the renderers were turned off for Cabin, so leaving Cabin re-enables
        /// them only after that.
        /// </summary>
        private bool hidden;

        private MeshRenderer[] meshRendererList;

        private void OnAnimationStarted()
        {
            LiftCameraController.IsActive = true;

            if (AnimationStarted != null)
                AnimationStarted();
        }

        /// <summary>
        /// This ends the sequence: it unblocks the wheels, deactivates the lift camera and flips
        /// isLifted before notifying listeners.
        /// </summary>
        private void OnAnimationEnded()
        {
            isAnimating = false;

            LiftCameraController.IsActive = false;

            carDrivetrain.blockWheels = false;

            isLifted = !isLifted;

            if (AnimationEnded != null)
                AnimationEnded();
        }

        /// <summary>
        /// When loading (isLifted still false), the finished crate fade-in starts the forklift's
        /// opening move. When unloading, the finished fade-out ends the whole sequence.
        /// </summary>
        private void HandleCrateAnimationEnded()
        {
            if (isLifted == false)
                forkliftAnimation.TriggerStartGateAnimation();
            else
                OnAnimationEnded();
        }

        /// <summary>
        /// When unloading, the finished closing move starts the crate fade-out. When loading, the
        /// finished opening move ends the sequence and isLifted becomes true.
        /// </summary>
        private void HandleForkliftAnimationEnded()
        {
            if (isLifted == true)
                crateAnimation.TriggerFadeOutAnimation();
            else
                OnAnimationEnded();
        }

        private void CameraSettingsManager_Instance_CameraPositionChanged(RelativeCameraPosition cameraPosition, CameraType cameraType)
        {
            if(cameraType == CameraType.Cabin)
            {
                foreach (MeshRenderer meshRenderer in meshRendererList)
                {
                    meshRenderer.enabled = false;
                }
                hidden = true;
            }
            else if(hidden == true)
            {
                foreach (MeshRenderer meshRenderer in meshRendererList)
                {
                    // Here hidden is still true, so this enables every renderer.
                    meshRenderer.enabled = hidden;
                }
                hidden = false;
            }
        }
        private void HandleGameRestart()
        {
        }
        
        private void HandleLevelLoaded()
        {
            CameraSettingsManager.Instance.SetCameraPosition(RelativeCameraPosition.Back);
        }

        /// <summary>
        /// If the animation components are not assigned in the inspector, they are taken from this
        /// object; without both, the controller disables itself.
        /// </summary>
        private void Start()
        {
            if (forkliftAnimation == null)
            {
                forkliftAnimation = GetComponent<PortScriptAnimations>();
            }

            if(crateAnimation == null)
            {
                crateAnimation = GetComponent<CrateAnimation>();
            }

            if (forkliftAnimation == null || crateAnimation == null)
            {
                Debug.LogError("Forklift controller attached to object without required animations!");
                enabled = false;
                return;
            }

            carDrivetrain = transform.GetComponentInParent<Drivetrain>();

            carController = GetComponentInParent<CarController>();

            // Setting externalControl stops PlayAnimationAfterRewind from resuming the forklift on
            // its own, leaving this class to drive it.
            forkliftAnimation.externalControl = true;
            crateAnimation.AnimationEnded += HandleCrateAnimationEnded;
            forkliftAnimation.AnimationEnded += HandleForkliftAnimationEnded;

            if(GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            }

            if (CameraSettingsManager.Instance != null)
            {
                // The renderers are gathered under the same condition as the event subscription,
                // so the handler has a list whenever it can be called.
                GetChildrenComponents();
                CameraSettingsManager.Instance.CameraPositionChanged += CameraSettingsManager_Instance_CameraPositionChanged;
            }
        }

        private void GetChildrenComponents()
        {
            meshRendererList = transform.GetComponentsInChildren<MeshRenderer>();
        }

        void OnDestroy()
        {
            if(forkliftAnimation != null)
            {
                forkliftAnimation.AnimationEnded -= HandleForkliftAnimationEnded;
            }

            if(crateAnimation != null)
            {
                crateAnimation.AnimationEnded -= HandleCrateAnimationEnded;
            }

            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            }

            if (CameraSettingsManager.Instance != null)
            {
                CameraSettingsManager.Instance.CameraPositionChanged -= CameraSettingsManager_Instance_CameraPositionChanged;
            }
        }

        /// <summary>
        /// This blocks the wheels and starts the first stage. An unloaded forklift fades the crate
        /// in; a loaded one plays the closing move.
        /// </summary>
        public void StartForklift()
        {
            isAnimating = true;
            carDrivetrain.blockWheels = true;

            OnAnimationStarted();

            if (isLifted == false)
                crateAnimation.TriggerFadeInAnimation();
            else
                forkliftAnimation.TriggerCloseGateAnimation();
        }
        /// <summary>
        /// This writes the flags directly, without starting or stopping any animation.
        /// </summary>
        public void SetValues(bool iL, bool iA)
        {
            isLifted = iL;
            isAnimating = iA;
        }
    }
}
