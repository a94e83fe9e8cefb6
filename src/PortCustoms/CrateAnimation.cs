/*
 * Fades a crate in and out by animating the alpha of its material's color in a coroutine, and
 * keeps the crate's collider and mesh renderer in step with the isVisible flag. A fade-in marks
 * the crate visible and enables its components before animating. A fade-out leaves it visible
 * until the coroutine finishes, when OnAnimationEnded clears the flag and disables them. The
 * renderer is switched on only while the current camera type is not Cabin. Start caches the
 * collider, renderer and material that every trigger and SetValues call writes to, so it has to
 * run first.
 */
using System;
using System.Collections;
using UnityEngine;
using ParkingGame.Cameras;

namespace PortCustoms
{
    public class CrateAnimation: MonoBehaviour
    {
        /// <summary>
        /// AnimateAlpha raises these at the start and end of each fade, and ForkliftController
        /// chains its next stage off AnimationEnded.
        /// </summary>
        public event Action AnimationStarted;
        public event Action AnimationEnded;

        public Transform crate;
        private MeshRenderer myCrateMeshRenderer;
        private Material myCrateMaterial;
        private Collider myCrateCollider;

        [HideInInspector]
        public bool isVisible;
        [HideInInspector]
        public bool isAnimating;
        [HideInInspector]
        public Color currentValue;

        /// <summary>
        /// Start fixes the two fade endpoints at 1 (fully opaque) and 0 (fully transparent).
        /// </summary>
        private float desiredAlpha;
        private float baseAlpha;
        /// <summary>
        /// This is set only by a fade-out, so that OnAnimationEnded hides the crate after a
        /// fade-out ends and not after a fade-in.
        /// </summary>
        private bool fadingOut;

        [Range(0.1f, 1f)]
        public float animationSpeed = 0.2f;

        private IEnumerator animationCoroutine;

        private ObjectTransparencyController transparencyController;

        private void OnAnimationStarted()
        {
            isAnimating = true;

            if (AnimationStarted != null)
                AnimationStarted();
        }

        private void OnAnimationEnded()
        {
            isAnimating = false;

            if (fadingOut)
            {
                fadingOut = false;
                isVisible = false;
                EnableComponents();
            }

            if (AnimationEnded != null)
                AnimationEnded();
        }

        /// <summary>
        /// Hiding always turns the renderer off, but showing turns it on only when the crate is
        /// visible and the camera is not Cabin; the collider is left alone in both cases.
        /// </summary>
        public void DecideIfToShowUp(bool show)
        {
            if (show == true)
            {
                if (isVisible == true)
                {
                    if(CameraSettingsManager.Instance.CurrentCamType != CameraType.Cabin)
                        myCrateMeshRenderer.enabled = true;
                }
            }
            else
                myCrateMeshRenderer.enabled = false;
        }

        void Start()
        {
            if(crate == null)
            {
                Debug.LogError("No crate added to crate animation!");
                enabled = false;
            }

            myCrateCollider = crate.GetComponent<Collider>();

            myCrateMeshRenderer = crate.GetComponent<MeshRenderer>();

            // Renderer.material gives this renderer its own material instance, so alpha changes
            // reach only this crate.
            myCrateMaterial = myCrateMeshRenderer.material;
            if(myCrateMaterial == null)
            {
                Debug.LogError("Not proper material!");
                enabled = false;
            }

            desiredAlpha = 1f;
            baseAlpha = 0f;

            currentValue = Color.white;

            ResetState();

            // This tells the car camera's transparency controller to leave this crate's material
            // alone, so its own fading does not fight the crate fade.
            transparencyController = CameraSettingsManager.Instance.CarCamera.GetComponent<ObjectTransparencyController>();

            if (transparencyController != null)
            {
                transparencyController.materialToIgnore = myCrateMaterial;
                transparencyController.crateToIgnore = this;
            }
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// This snaps alpha to the end matching isVisible and syncs the components without
        /// animating.
        /// </summary>
        private void ResetState()
        {
            if (isVisible == true)
                currentValue.a = desiredAlpha;
            else
                currentValue.a = baseAlpha;

            EnableComponents();

            myCrateMaterial.color = currentValue;

            fadingOut = false;
        }

        private void EnableComponents()
        {
            myCrateCollider.enabled = isVisible;

            if (CameraSettingsManager.Instance.CurrentCamType != CameraType.Cabin)
                myCrateMeshRenderer.enabled = isVisible;
        }

        /// <summary>
        /// This restores a saved state directly: it writes the alpha and flags, syncs the collider
        /// and renderer, and clears fadingOut.
        /// </summary>
        public void SetValues(float cV, bool iV, bool iA, float iP)
        {
            currentValue.a = cV;
            isVisible = iV;
            isAnimating = iA;

            EnableComponents();

            myCrateMaterial.color = currentValue;

            fadingOut = false;
        }
            
        /// <summary>
        /// During a fade-out isVisible is still true, so calling this again restarts the fade-out
        /// from the current alpha rather than reversing it.
        /// </summary>
        public void TriggerAnimation()
        {
            if (isVisible == true)
                TriggerFadeOutAnimation();
            else
                TriggerFadeInAnimation();
        }

        private void TriggerStopAnimation()
        {
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
                animationCoroutine = null;
            }
        }

        public void TriggerFadeInAnimation()
        {
            TriggerStopAnimation();

            fadingOut = false;

            animationCoroutine = AnimateAlpha(baseAlpha, desiredAlpha);

            isVisible = true;
            EnableComponents();

            StartCoroutine(animationCoroutine);
        }

        public void TriggerFadeOutAnimation()
        {
            TriggerStopAnimation();

            fadingOut = true;

            animationCoroutine = AnimateAlpha(desiredAlpha, baseAlpha);

            StartCoroutine(animationCoroutine);
        }

        private IEnumerator AnimateAlpha(float beginValue, float valueToMoveTo)
        {
            float timeElapsed = 0f;

            // Progress starts at the fraction already covered, so a restarted fade resumes from
            // the current alpha. For example, a fade-out from 1 to 0 with alpha at 0.5 starts at
            // 0.5.
            timeElapsed = Mathf.Abs(currentValue.a - beginValue) / Mathf.Abs(valueToMoveTo - beginValue);

            isAnimating = true;
            OnAnimationStarted();

            while (timeElapsed < 1f)
            {
                yield return new WaitForEndOfFrame();

                // At the default speed of 0.2, a full fade takes about five seconds.
                timeElapsed += Time.deltaTime * animationSpeed;

                // Near the end, progress snaps to 1 so that the last frame lands exactly on the
                // target alpha.
                if (timeElapsed > 0.98f)
                    timeElapsed = 1f;
                
                currentValue.a = Mathf.Lerp(beginValue, valueToMoveTo, timeElapsed);

                myCrateMaterial.color = currentValue;
            }

            animationCoroutine = null;

            isAnimating = false;

            OnAnimationEnded();
        }
    }
}
