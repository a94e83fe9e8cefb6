/*
 * Moves or rotates its transform along one local axis between startingValue and desiredValue. The
 * distance comes from distanceToCover and its sign from invertDirection. Awake records the
 * original local pose and derives both endpoints. TriggerStartGateAnimation runs the MoveGate
 * coroutine toward desiredValue, and TriggerCloseGateAnimation runs it back toward startingValue;
 * each writes currentValue to the transform every frame. With isRandomMoving set,
 * RandomTimeAnimator waits a random time, picks new endpoints around the current value and starts
 * a move, and MoveGate restarts that wait when it finishes, so the two coroutines alternate. The
 * SetValues overloads restore a saved state and stop both coroutines, after which
 * PlayAnimationAfterRewind can resume.
 */
using System;
using System.Collections;
using UnityEngine;
using ParkingGame.Gameplay;

namespace PortCustoms
{
    public class PortScriptAnimations: MonoBehaviour
    {
        public event Action AnimationStarted;
        public event Action AnimationEnded;

        private Transform myTransform;

        /// <summary>
        /// These are captured once in Awake. Axes that are not animated always come from them, and
        /// a game restart returns the transform to them.
        /// </summary>
        private Vector3 originalPosition;
        private Vector3 originalRotation;

        public PortAnimationAxis axisToMoveIn = PortAnimationAxis.Z;

        public PortAnimationTransformType transformType;

        public bool invertDirection;
        public float distanceToCover;

        [Header("Random move settings")]
        public bool isRandomMoving;
        public float minDistanceToCover;
        public float minTimeBetweenAnimations;
        public float maxTimeBetweenAnimations;

        /// <summary>
        /// startingValue and desiredValue are the two ends of a move, and currentValue is the last
        /// value written to the animated axis.
        /// </summary>
        [HideInInspector]
        public float startingValue;
        [HideInInspector]
        public float currentValue;
        [HideInInspector]
        public float desiredValue;
        [HideInInspector]
        public bool isAnimating;
        /// <summary>
        /// This tells PlayAnimationAfterRewind whether to resume toward startingValue or toward
        /// desiredValue.
        /// </summary>
        [HideInInspector]
        public bool isPlayingCloseAnimation;
        /// <summary>
        /// When set, PlayAnimationAfterRewind does nothing and another component drives the moves.
        /// </summary>
        [HideInInspector]
        public bool externalControl;

        [Range(0.01f, 1f)]
        public float animationSpeed = 0.2f;

        private IEnumerator animationCoroutine;

        private IEnumerator randomCoroutine;

        private void OnAnimationStarted()
        {
            if (AnimationStarted != null)
                AnimationStarted();
        }

        private void OnAnimationEnded()
        {
            if (AnimationEnded != null)
                AnimationEnded();
        }

        private void Awake()
        {
            myTransform = transform;

            originalPosition = myTransform.localPosition;
            originalRotation = myTransform.localEulerAngles;

            CalculateDesiredValues();
        }

        /// <summary>
        /// These subscriptions are removed again in OnDestroy.
        /// </summary>
        private void Start()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameRestart += HandleGameRestart;
                GameManager.Instance.GameStarted += HandleGameStarted;
            }
        }

        void OnDestroy()
        {
            TriggerStopWaitForRandTime();

            TriggerStopGateAnimation();

            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameRestart -= HandleGameRestart;
                GameManager.Instance.GameStarted -= HandleGameStarted;
            }
        }

        /// <summary>
        /// The sign is flipped here and again in CalculateDesiredValues, so the sign set in Awake
        /// survives. For example, with invertDirection and a distance of 2, Awake leaves -2; a
        /// restart makes it 2 here and -2 again below.
        /// </summary>
        private void HandleGameRestart()
        {
            myTransform.localPosition = originalPosition;
            myTransform.localEulerAngles = originalRotation;

            if (invertDirection == true)
                distanceToCover *= -1f;

            TriggerStopGateAnimation();
            TriggerStopWaitForRandTime();

            isAnimating = false;
            isPlayingCloseAnimation = false;

            CalculateDesiredValues();
        }

        private void HandleGameStarted()
        {
            if (isRandomMoving)
            {
                randomCoroutine = RandomTimeAnimator();
                StartCoroutine(randomCoroutine);
            }
        }

        /// <summary>
        /// This takes the start from the original pose on the chosen axis and adds the signed
        /// distance. For example, a Y position of 1 with a distance of 3 gives 1 to 4, or 1 to -2
        /// when inverted.
        /// </summary>
        private void CalculateDesiredValues()
        {
            switch(axisToMoveIn)
            {
                case PortAnimationAxis.X:
                    if(transformType == PortAnimationTransformType.Position)
                        startingValue = originalPosition.x;
                    else
                        startingValue = originalRotation.x;
                    break;
                case PortAnimationAxis.Y:
                    if (transformType == PortAnimationTransformType.Position)
                        startingValue = originalPosition.y;
                    else
                        startingValue = originalRotation.y;
                    break;
                case PortAnimationAxis.Z:
                    if (transformType == PortAnimationTransformType.Position)
                        startingValue = originalPosition.z;
                    else
                        startingValue = originalRotation.z;
                    break;
            }

            if (invertDirection == true)
                distanceToCover *= -1f;

            currentValue = startingValue;
            desiredValue = currentValue + distanceToCover;
        }

        private void SetProperValueOnAxis()
        {
            switch (transformType)
            {
                case PortAnimationTransformType.Position:
                    SetPosition();
                    break;
                case PortAnimationTransformType.Rotation:
                    SetRotation();
                    break;
            }
        }

        /// <summary>
        /// This starts from the original position each time, so only the animated axis ever differs
        /// from it.
        /// </summary>
        private void SetPosition()
        {
            Vector3 localPosition = originalPosition;
            switch (axisToMoveIn)
            {
                case PortAnimationAxis.X:
                    localPosition.x = currentValue;
                    break;
                case PortAnimationAxis.Y:
                    localPosition.y = currentValue;
                    break;
                case PortAnimationAxis.Z:
                    localPosition.z = currentValue;
                    break;
            }

            myTransform.localPosition = localPosition;
        }

        /// <summary>
        /// currentValue is treated as an Euler angle in degrees on the chosen axis and converted
        /// through Quaternion.Euler.
        /// </summary>
        private void SetRotation()
        {
            Vector3 localRotation = originalRotation;

            switch (axisToMoveIn)
            {
                case PortAnimationAxis.X:
                    localRotation.x = currentValue;
                    break;
                case PortAnimationAxis.Y:
                    localRotation.y = currentValue;
                    break;
                case PortAnimationAxis.Z:
                    localRotation.z = currentValue;
                    break;
            }

            myTransform.localRotation = Quaternion.Euler(localRotation);
        }

        /// <summary>
        /// This resumes in the direction given by the restored flags; if nothing was animating, it
        /// restarts the random wait when random moving is on.
        /// </summary>
        public void PlayAnimationAfterRewind()
        {
            if(externalControl == false)
            {
                if (isAnimating == true)
                {
                    if (isPlayingCloseAnimation == true)
                        TriggerCloseGateAnimation();
                    else
                        TriggerStartGateAnimation();
                }
                else if (isRandomMoving)
                {
                    randomCoroutine = RandomTimeAnimator();
                    StartCoroutine(randomCoroutine);
                }
            }
        }

        /// <summary>
        /// This blends the saved value with the present one. For example, with cV 2, current 4 and
        /// progress 0.25, the result is 2.5; progress 0 gives cV and 1 keeps the present value.
        /// </summary>
        public void SetValues(float sV, float cV, float dV, bool iA, bool iC, float interpolationProgress)
        {
            startingValue = sV;
            currentValue = Mathf.Lerp(cV, currentValue, interpolationProgress);
            desiredValue = dV;
            isAnimating = iA;
            isPlayingCloseAnimation = iC;

            SetValues();
        }

        /// <summary>
        /// This blends between the two saved current values, cV and nCV, by interpolationProgress.
        /// </summary>
        public void SetValues(float sV, float cV, float dV, float nSV, float nCV, float nDV, bool iA, bool iC, float interpolationProgress)
        {
            startingValue = sV;
            currentValue = Mathf.Lerp(cV, nCV, interpolationProgress);
            desiredValue = dV;
            isAnimating = iA;
            isPlayingCloseAnimation = iC;

            SetValues();
        }

        /// <summary>
        /// Stopping both coroutines leaves the restored isAnimating and isPlayingCloseAnimation
        /// flags as set, so PlayAnimationAfterRewind can act on them.
        /// </summary>
        private void SetValues()
        {
            TriggerStopWaitForRandTime();

            TriggerStopGateAnimation();

            SetProperValueOnAxis();
        }

        private IEnumerator RandomTimeAnimator()
        {
            // The wait is drawn in seconds between the two bounds, and the distance between
            // minDistanceToCover and distanceToCover.
            float waitTime = UnityEngine.Random.Range(minTimeBetweenAnimations, maxTimeBetweenAnimations);

            float distance = UnityEngine.Random.Range(minDistanceToCover, distanceToCover);

            // The integer Range excludes its maximum, so this gives 0 or 1 with equal chance,
            // mapped to -1 or +1.
            int randomDirection = UnityEngine.Random.Range(0,2) < 1 ? -1 : 1;

            yield return new WaitForSeconds(waitTime);

            // If a move started during the wait, this gives up; that move's MoveGate restarts the
            // wait when it ends.
            if(isAnimating)
            {
                randomCoroutine = null;
                yield break;
            }

            startingValue = currentValue;
            desiredValue = currentValue + distance * randomDirection;

            // For rotations, a target beyond ±180 degrees flips the direction. For example, 170
            // plus 20 gives 190, so the target becomes 150.
            if(transformType == PortAnimationTransformType.Rotation)
            {
                if(desiredValue > 180f || desiredValue < -180f)
                {
                    desiredValue = currentValue - distance * randomDirection;
                }
            }

            TriggerStartGateAnimation();
        }

        private IEnumerator MoveGate(float beginValue, float valueToMoveTo)
        {
            float timeElapsed = 0f;
            // Progress starts at the fraction already covered, so a move resumes from
            // currentValue. For example, going from 0 to 2 with currentValue at 1.5 starts at
            // 0.75.
            timeElapsed = Mathf.Abs(currentValue - beginValue) / Mathf.Abs(valueToMoveTo - beginValue);

            isAnimating = true;
            OnAnimationStarted();

            while (timeElapsed < 1f)
            {
                yield return new WaitForEndOfFrame();

                // At the default speed of 0.2, a full move takes about five seconds.
                timeElapsed += Time.deltaTime * animationSpeed;

                if (timeElapsed > 0.98f)
                    timeElapsed = 1f;

                currentValue = Mathf.Lerp(beginValue, valueToMoveTo, timeElapsed);

                SetProperValueOnAxis();
            }

            // The next random wait is started and listeners are notified before isAnimating and
            // isPlayingCloseAnimation are cleared, so AnimationEnded handlers still see both flags
            // as they were during the move.
            if (isRandomMoving)
            {
                randomCoroutine = RandomTimeAnimator();
                StartCoroutine(randomCoroutine);
            }

            OnAnimationEnded();

            animationCoroutine = null;

            isAnimating = false;

            isPlayingCloseAnimation = false;
        }

        public void TriggerStartGateAnimation()
        {
            TriggerStopGateAnimation();

            animationCoroutine = MoveGate(startingValue, desiredValue);

            StartCoroutine(animationCoroutine);
        }

        public void TriggerCloseGateAnimation()
        {
            TriggerStopGateAnimation();

            isPlayingCloseAnimation = true;

            animationCoroutine = MoveGate(desiredValue, startingValue);
            StartCoroutine(animationCoroutine);
        }

        /// <summary>
        /// The field is cleared even when no coroutine was stored, so a later stop call has nothing
        /// to act on.
        /// </summary>
        private void TriggerStopGateAnimation()
        {
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
            }

            animationCoroutine = null;
        }

        private void TriggerStopWaitForRandTime()
        {
            if (randomCoroutine != null)
            {
                StopCoroutine(randomCoroutine);
            }

            randomCoroutine = null;
        }

    }
}
