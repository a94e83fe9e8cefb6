/*
 * Coroutine helpers that move a transform's local position, scale or rotation, or a sprite's or
 * mesh's colour, from a start value to a target over a set duration, one step per frame. Each
 * method is an IEnumerator run through a MonoBehaviour's StartCoroutine. It yields null once per
 * frame and, after its loop, assigns the exact target, because the last step inside the loop used
 * a fraction below 1. Overloads differ in three ways: the start is either read from the object or
 * passed in; time comes from scaled Time.time or unscaled Time.realtimeSinceStartup; and progress
 * follows a linear Lerp or an Ease curve evaluated by Equations. PingPongAnimation repeats a
 * matching delegate back and forth with no end.
 */
using System.Collections;
using ParkingGame;
using UnityEngine;

namespace AnimationContainers
{
    /// <summary>
    /// The class keeps no state; every coroutine holds only its own locals. Several can run at
    /// once, but two driving the same property of one transform each write it every frame, so the
    /// one that runs later in the frame wins.
    /// </summary>
    public static class Animator
    {
        /// <summary>
        /// Linear move of localPosition from wherever the transform is when the coroutine first
        /// runs. It uses scaled game time, so it slows or freezes with Time.timeScale. Example:
        /// waitTime 0.5 and elapsed 0.25 give t = 0.5, halfway. A waitTime of zero or less skips
        /// the loop and jumps straight to position, so the division never sees zero.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 position, float waitTime)
        {
            // elapsed starts at 0, so the first frame writes the start value before any time passes.
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            // Captured once so every frame interpolates from the same origin, not from the
            // previous frame's result.
            Vector3 localPosition = transform.localPosition;
            while (elapsed < waitTime)
            {
                transform.localPosition = Vector3.Lerp(localPosition, position, elapsed / waitTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localPosition = position;
        }

        /// <summary>
        /// Same as the overload above, except it starts from startPosition rather than the current
        /// position, so the transform jumps there on the first frame.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 startPosition, Vector3 position, float waitTime)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            while (elapsed < waitTime)
            {
                transform.localPosition = Vector3.Lerp(startPosition, position, elapsed / waitTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localPosition = position;
        }

        /// <summary>
        /// Eased variant. Equations.ChangeVector receives the origin and the total change v instead
        /// of the end point, along with elapsed time and duration; the Ease value selects the
        /// curve.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 position, float waitTime, Ease ease)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Vector3 localPosition = transform.localPosition;
            // Computed once from the captured origin. Example: from (0,0,0) to (4,2,0) gives v =
            // (4,2,0), and the curve scales this delta from 0 toward its full length.
            Vector3 v = position - localPosition;
            while (elapsed < waitTime)
            {
                transform.localPosition = Equations.ChangeVector(elapsed, localPosition, v, waitTime, ease);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localPosition = position;
        }

        /// <summary>
        /// Eased move between two given points; the change v comes from the passed startPosition,
        /// not from where the transform currently is.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 startPosition, Vector3 position, float waitTime, Ease ease)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Vector3 v = position - startPosition;
            while (elapsed < waitTime)
            {
                transform.localPosition = Equations.ChangeVector(elapsed, startPosition, v, waitTime, ease);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localPosition = position;
        }

        /// <summary>
        /// Unscaled-time version. Time.realtimeSinceStartup keeps advancing when Time.timeScale is
        /// 0, so this still runs while the game is paused. time starts at 0 and is updated after
        /// each write, so the first frame shows the start position.
        /// </summary>
        public static IEnumerator MoveToRealTime(Transform transform, Vector3 destinationPosition, float animationTime)
        {
            float time = 0f;
            float startRealTime = Time.realtimeSinceStartup;
            Vector3 localPosition = transform.localPosition;
            while (time < animationTime)
            {
                transform.localPosition = Vector3.Lerp(localPosition, destinationPosition, time / animationTime);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localPosition = destinationPosition;
        }

        /// <summary>
        /// Eased and unscaled. The origin and change are captured once before the first frame, as
        /// in the scaled eased overload.
        /// </summary>
        public static IEnumerator MoveToRealTime(Transform transform, Vector3 destinationPosition, float animationTime, Ease ease)
        {
            float time = 0f;
            float startRealTime = Time.realtimeSinceStartup;
            Vector3 localPosition = transform.localPosition;
            Vector3 v = destinationPosition - localPosition;
            while (time < animationTime)
            {
                transform.localPosition = Equations.ChangeVector(time, localPosition, v, animationTime, ease);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localPosition = destinationPosition;
        }

        /// <summary>
        /// Takes both endpoints, so the transform snaps to moveFrom on the first frame regardless
        /// of where it was.
        /// </summary>
        public static IEnumerator MoveRealTime(Transform transform, Vector3 moveFrom, Vector3 moveTo, float animationTime, Ease ease)
        {
            float time = 0f;
            float startRealTime = Time.realtimeSinceStartup;
            Vector3 v = moveTo - moveFrom;
            while (time < animationTime)
            {
                transform.localPosition = Equations.ChangeVector(time, moveFrom, v, animationTime, ease);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localPosition = moveTo;
        }

        /// <summary>
        /// Linear scale from the transform's scale when the coroutine first runs to the target,
        /// driven by scaled time. An animationTime of zero or less sets the target at once.
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 scale, float animationTime)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Vector3 localScale = transform.localScale;
            while (elapsed < animationTime)
            {
                transform.localScale = Vector3.Lerp(localScale, scale, elapsed / animationTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localScale = scale;
        }

        /// <summary>
        /// Starts from the passed startScale rather than the current scale.
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 startScale, Vector3 scale, float animationTime)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            while (elapsed < animationTime)
            {
                transform.localScale = Vector3.Lerp(startScale, scale, elapsed / animationTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localScale = scale;
        }

        /// <summary>
        /// Eased scale on scaled time. The change is taken from the captured localScale, e.g. from
        /// (1,1,1) to (2,2,2) gives a change of (1,1,1).
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 scale, float animationTime, Ease ease)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Vector3 localScale = transform.localScale;
            Vector3 v = scale - localScale;
            while (elapsed < animationTime)
            {
                transform.localScale = Equations.ChangeVector(elapsed, localScale, v, animationTime, ease);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localScale = scale;
        }

        /// <summary>
        /// Unscaled-time linear scale, so it still runs while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator ScaleToRealTime(Transform transform, Vector3 scale, float animationTime)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            Vector3 localScale = transform.localScale;
            while (time < animationTime)
            {
                transform.localScale = Vector3.Lerp(localScale, scale, time / animationTime);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localScale = scale;
        }

        /// <summary>
        /// Eased, unscaled scale from the current localScale; the delta is fixed before the first
        /// frame.
        /// </summary>
        public static IEnumerator ScaleToRealTime(Transform transform, Vector3 scale, float animationTime, Ease ease)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            Vector3 localScale = transform.localScale;
            Vector3 v = scale - localScale;
            while (time < animationTime)
            {
                transform.localScale = Equations.ChangeVector(time, localScale, v, animationTime, ease);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localScale = scale;
        }

        /// <summary>
        /// Eased, unscaled scale between two given values; the transform takes scaleFrom on the
        /// first frame.
        /// </summary>
        public static IEnumerator ScaleRealTime(Transform transform, Vector3 scaleFrom, Vector3 scaleTo, float animationTime, Ease ease)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            Vector3 v = scaleTo - scaleFrom;
            while (time < animationTime)
            {
                transform.localScale = Equations.ChangeVector(time, scaleFrom, v, animationTime, ease);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localScale = scaleTo;
        }

        /// <summary>
        /// Converts the Euler target to a quaternion once and blends orientations with
        /// Quaternion.Lerp. The path therefore depends on the two orientations, not on the angle
        /// numbers used to write them.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 rotation, float animationTime)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Quaternion targetRotation = Quaternion.Euler(rotation);
            Quaternion localRotation = transform.localRotation;
            while (elapsed < animationTime)
            {
                transform.localRotation = Quaternion.Lerp(localRotation, targetRotation, elapsed / animationTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localRotation = targetRotation;
        }

        /// <summary>
        /// Starts from the given Euler startRotation, which is applied before the loop, then blends
        /// as quaternions toward the target.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 startRotation, Vector3 rotation, float animationTime)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Quaternion targetRotation = Quaternion.Euler(rotation);
            Quaternion startQuaternion = Quaternion.Euler(startRotation);
            transform.localRotation = startQuaternion;
            while (elapsed < animationTime)
            {
                transform.localRotation = Quaternion.Lerp(startQuaternion, targetRotation, elapsed / animationTime);
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localRotation = targetRotation;
        }

        /// <summary>
        /// The eased overloads interpolate the three Euler angles one axis at a time and convert
        /// each frame's result to a quaternion. This differs from the Quaternion.Lerp used by the
        /// linear overloads.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 rotation, float animationTime, Ease ease)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            // Unity reports eulerAngles with each component in the 0 to 360 range. With a current
            // 350 and a target of -10 on one axis, the change is -360, which the per-axis easing
            // plays out as a full turn.
            Vector3 eulerAngles = transform.localRotation.eulerAngles;
            Vector3 v = rotation - eulerAngles;
            while (elapsed < animationTime)
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(elapsed, eulerAngles, v, animationTime, ease));
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Eased rotation between two given Euler values; the change is the plain per-axis
        /// difference of the arguments.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 startRotation, Vector3 rotation, float animationTime, Ease ease)
        {
            float startTime = Time.time;
            float elapsed = Time.time - startTime;
            Vector3 v = rotation - startRotation;
            transform.localRotation = Quaternion.Euler(startRotation);
            while (elapsed < animationTime)
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(elapsed, startRotation, v, animationTime, ease));
                elapsed = Time.time - startTime;
                yield return null;
            }
            transform.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Unscaled-time, eased, per-axis Euler rotation between two given values. It keeps turning
        /// while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator RotateRealTime(Transform transform, Vector3 rotateFrom, Vector3 rotateTo, float animationTime, Ease ease)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = Time.realtimeSinceStartup - startRealTime;
            Vector3 v = rotateTo - rotateFrom;
            transform.localRotation = Quaternion.Euler(rotateFrom);
            while (time < animationTime)
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(time, rotateFrom, v, animationTime, ease));
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            transform.localRotation = Quaternion.Euler(rotateTo);
        }

        /// <summary>
        /// Reads sprite.color each frame as the lerp origin, so each step covers the fraction time
        /// / animationTime of the gap that is left, not of the original gap. The closing assignment
        /// still lands exactly on color. Runs on unscaled time.
        /// </summary>
        public static IEnumerator LerpExSpriteToColor(exSprite sprite, Color color, float animationTime)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            while (time < animationTime)
            {
                sprite.color = Color.Lerp(sprite.color, color, time / animationTime);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            sprite.color = color;
        }

        /// <summary>
        /// Same loop as LerpExSpriteToColor, also starting each step from the sprite's current
        /// colour. Only the Mesh overload below writes mesh data.
        /// </summary>
        public static IEnumerator LerpMeshColorRealTime(exSprite sprite, Color color, float animationTime)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            while (time < animationTime)
            {
                sprite.color = Color.Lerp(sprite.color, color, time / animationTime);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            sprite.color = color;
        }

        /// <summary>
        /// Fixed endpoints, so the colour on any frame depends only on elapsed real time. It jumps
        /// to colorFrom on the first frame.
        /// </summary>
        public static IEnumerator LerpExSpriteColorRealTime(exSprite sprite, Color colorFrom, Color colorTo, float animationTime)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            while (time < animationTime)
            {
                sprite.color = Color.Lerp(colorFrom, colorTo, time / animationTime);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            sprite.color = colorTo;
        }

        /// <summary>
        /// Color subtraction works per channel, alpha included. A fade from (1,1,1,1) to (1,1,1,0)
        /// hands Equations.ChangeColor a change of (0,0,0,-1).
        /// </summary>
        public static IEnumerator LerpExSpriteColorRealTime(exSprite sprite, Color colorFrom, Color colorTo, float animationTime, Ease ease)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            Color color = colorTo - colorFrom;
            while (time < animationTime)
            {
                sprite.color = Equations.ChangeColor(time, colorFrom, color, animationTime, ease);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            sprite.color = colorTo;
        }

        /// <summary>
        /// Builds one colour per frame from the fixed endpoints and writes it through
        /// Util.SetMeshColors. After the loop it writes colorTo once more, so the mesh ends on the
        /// exact target even when animationTime is zero or less.
        /// </summary>
        public static IEnumerator LerpMeshColorRealTime(Mesh mesh, Color colorFrom, Color colorTo, float animationTime)
        {
            float startRealTime = Time.realtimeSinceStartup;
            float time = 0f;
            while (time < animationTime)
            {
                Color color = Color.Lerp(colorFrom, colorTo, time / animationTime);
                Util.SetMeshColors(mesh, color);
                time = Time.realtimeSinceStartup - startRealTime;
                yield return null;
            }
            Util.SetMeshColors(mesh, colorTo);
        }

        /// <summary>
        /// Has no exit of its own. Each pass starts the delegate as a nested coroutine on caller,
        /// waits for it to finish, then swaps direction; only stopping this outer coroutine ends
        /// the cycle.
        /// </summary>
        public static IEnumerator PingPongAnimation(AnimationDelegate animation, Transform transform, Vector3 targetValue1, Vector3 targetValue2, float time, MonoBehaviour caller)
        {
            Vector3 startValue = targetValue1;
            Vector3 stopValue = targetValue2;
            while (true)
            {
                // Passes stopValue as valueFrom and startValue as valueTo. The first pass
                // therefore runs from targetValue2 to targetValue1, the next from targetValue1 to
                // targetValue2, and so on.
                yield return caller.StartCoroutine(animation(transform, stopValue, startValue, time));
                // Tells which direction just ran, so the next pass reverses it.
                if (startValue == targetValue1)
                {
                    startValue = targetValue2;
                    stopValue = targetValue1;
                }
                else
                {
                    startValue = targetValue1;
                    stopValue = targetValue2;
                }
            }
        }

        /// <summary>
        /// PingPongAnimation needs this signature: start value, end value and duration. The MoveTo,
        /// ScaleTo and RotateTo overloads that take an explicit start and no Ease match it; the
        /// eased ones do not, because of their extra Ease parameter.
        /// </summary>
        public delegate IEnumerator AnimationDelegate(Transform transform, Vector3 valueFrom, Vector3 valueTo, float time);
    }
}
