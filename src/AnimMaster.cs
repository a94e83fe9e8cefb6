/*
 * Runs timed tweens on Unity objects (alpha, orthographic camera size, scale, position, curved
 * paths and rotation) as coroutines on one manager component that is created on first use. Each
 * static entry point forwards to an instance method. That method may set the start value, takes a
 * fresh integer ID, starts the matching coroutine and returns the ID. The coroutines share two ID
 * sets: usedID holds animations that are running and stopID holds those a caller asked to stop. In
 * each loop step a coroutine checks whether its object was destroyed or its ID was flagged, and it
 * reports how it ended through three static events keyed by that ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Signature shared by the three static events; handlers receive the ID that a start method
/// returned.
/// </summary>
public delegate void StopAnimMasterCoroutine(int ID);
public class AnimMaster : MonoBehaviour
{
    /// <summary>
    /// Raised when an animation reaches its end value by running out its time, after its ID has
    /// been released.
    /// </summary>
    public static event StopAnimMasterCoroutine stopAnimationEvent;
    /// <summary>
    /// Raised when a coroutine finds its ID in stopID and quits, leaving the target at its last
    /// in-between value.
    /// </summary>
    public static event StopAnimMasterCoroutine interruptAnimationEvent;
    /// <summary>
    /// Raised when the animated object, or the camera's GameObject, tests as null during the
    /// animation.
    /// </summary>
    public static event StopAnimMasterCoroutine animatedObjectIsNullEvent;
    public static float coroutineSpeed;
    /// <summary>
    /// Each On* helper invokes its event only when a handler is subscribed, because invoking a null
    /// event delegate throws.
    /// </summary>
    void OnInterruptAnim(int ID)
    {
        if (interruptAnimationEvent != null)
            interruptAnimationEvent(ID);
    }
    void OnAnimIsNull(int ID)
    {
        if (animatedObjectIsNullEvent != null)
            animatedObjectIsNullEvent(ID);
    }
    void OnStopAnim(int ID)
    {
        if (stopAnimationEvent != null)
            stopAnimationEvent(ID);
    }


    static AnimMaster instance;
    public static AnimMaster Instance
    {
        get
        {
            // Built on first access from any static member: a new GameObject carries the
            // component, and the two ID sets are created here, so the static entry points work
            // with no manager placed in the scene beforehand.
            if (instance == null)
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<AnimMaster>();
                go.name = "animMaster";
                instance.usedID = new HashSet<int>();
                instance.stopID = new HashSet<int>();
            }
            return instance;
        }
    }

    /// <summary>
    /// IDs of animations that were started and not yet finished, interrupted or released after a
    /// destroyed object.
    /// </summary>
    HashSet<int> usedID;
    /// <summary>
    /// IDs a caller has asked to stop; the running coroutine removes its ID when it notices the
    /// flag.
    /// </summary>
    HashSet<int> stopID;

    /// <summary>
    /// Last ID handed out; it starts at 0, so the first ID is 1.
    /// </summary>
    int newIDCounter = 0;
    /// <summary>
    /// Advances the counter, skips any value still in usedID, then registers the result. Example:
    /// with the counter at 4 and ID 5 still running, the call returns 6.
    /// </summary>
    int generateUniqueID()
    {
        newIDCounter++;
        while (usedID.Contains(newIDCounter))
            newIDCounter++;
        usedID.Add(newIDCounter);

        return newIDCounter;
    }
    /// <summary>
    /// Only flags the ID. The coroutine sees the flag at its next loop check, clears it and raises
    /// interruptAnimationEvent. IDs not in usedID are ignored.
    /// </summary>
    public static void StopCoroutine(int ID)         //usage AnimMaster.StopCoroutine(ID);
    {
        if (Instance.usedID.Contains(ID))
            Instance.stopID.Add(ID);
    }
    /// <summary>
    /// An ID that is flagged but not yet noticed by its coroutine already reads as dead.
    /// </summary>
    public static bool CoroutineStillAlive(int ID)         //return true if coroutine still alive, false if dead or ID incorrect
    {
        if (Instance.usedID.Contains(ID) && !Instance.stopID.Contains(ID))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Called inside the coroutines' loops. Removing the ID from usedID here makes the coroutine
    /// skip its finishing block, so the target is not snapped to the end value and
    /// stopAnimationEvent is not raised.
    /// </summary>
    bool Interrupt(int ID)
    {
        if (stopID.Contains(ID))
        {
            usedID.Remove(ID);
            stopID.Remove(ID);
            OnInterruptAnim(ID);
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Uses Unity's overloaded == so a destroyed object counts as null. Releases the ID from both
    /// sets, so CoroutineStillAlive then returns false, and raises animatedObjectIsNullEvent.
    /// </summary>
    bool ObjectIsNull(int ID, GameObject go)
    {
        if (go == null)
        {
            if (usedID.Contains(ID))
                usedID.Remove(ID);
            if (stopID.Contains(ID))
                stopID.Remove(ID);

            OnAnimIsNull(ID);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// The from-overloads write the start value first because the coroutine reads its starting
    /// value from the object. The to-only overloads animate from whatever the current value is.
    /// Color is a struct, so the changed copy must be assigned back to the material.
    /// </summary>
    int changeAlphaTo(GameObject go, float fromAlpha, float toAlpha, float time)
    {
        Color col = go.GetComponent<Renderer>().material.color;
        col.a = fromAlpha;
        go.GetComponent<Renderer>().material.color = col;

        int ID = generateUniqueID();
        // StartCoroutine runs the coroutine up to its first yield before returning. With time <= 0
        // the end value is applied and stopAnimationEvent is raised before the caller receives the
        // ID.
        StartCoroutine(animChangeAlphaTo(go, toAlpha, time, ID));
        return ID;
    }
    int changeAlphaTo(GameObject go, float toAlpha, float time)
    {
        int ID = generateUniqueID();
        StartCoroutine(animChangeAlphaTo(go, toAlpha, time, ID));
        return ID;
    }

    /// <summary>
    /// Returns -1 for a perspective camera, without changing the camera or taking an ID.
    /// </summary>
    int changeCameraOrthographicSize(Camera cam, float fromSize, float toSize, float time)
    {
        if (cam.orthographic)
        {
            cam.orthographicSize = fromSize;
            int ID = generateUniqueID();
            StartCoroutine(animChangeCameraOrtSize(cam, toSize, time, ID));
            return ID;
        }
        else
            return -1;
    }
    int changeCameraOrthographicSize(Camera cam, float toSize, float time)
    {
        if (cam.orthographic)
        {
            int ID = generateUniqueID();
            StartCoroutine(animChangeCameraOrtSize(cam, toSize, time, ID));
            return ID;
        }
        else
            return -1;
    }

    int scaleFromTo(GameObject go, Vector3 fromScale, Vector3 toScale, float time)
    {
        go.transform.localScale = fromScale;

        int ID = generateUniqueID();
        StartCoroutine(animScaleTo(go, toScale, time, ID));
        return ID;
    }
    int scaleTo(GameObject go, Vector3 toScale, float time)
    {
        int ID = generateUniqueID();
        StartCoroutine(animScaleTo(go, toScale, time, ID));
        return ID;
    }

    int moveFromTo(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time)
    {
        go.transform.position = fromPosition;

        int ID = generateUniqueID();
        StartCoroutine(animMoveTo(go, toPosition, time, ID));
        return ID;
    }
    int moveTo(GameObject go, Vector3 toPosition, float time)
    {
        int ID = generateUniqueID();
        StartCoroutine(animMoveTo(go, toPosition, time, ID));
        return ID;
    }
    /// <summary>
    /// Here time covers both the pause and the motion; see animMoveToWithWait.
    /// </summary>
    int moveTo(GameObject go, Vector3 toPosition, float time, float wait, bool waitOnStart)
    {
        int ID = generateUniqueID();
        StartCoroutine(animMoveToWithWait(go, toPosition, time, ID, wait, waitOnStart));
        return ID;
    }

    int moveLocalFromTo(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time)
    {
        go.transform.localPosition = fromPosition;

        int ID = generateUniqueID();
        StartCoroutine(animMoveLocalTo(go, toPosition, time, ID));
        return ID;
    }
    int moveLocalTo(GameObject go, Vector3 toPosition, float time)
    {
        int ID = generateUniqueID();
        StartCoroutine(animMoveLocalTo(go, toPosition, time, ID));
        return ID;
    }

    /// <summary>
    /// Passes isLocal false, so the coroutine works on world position; curveLocalMove passes true.
    /// </summary>
    int curveMove(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        go.transform.position = fromPosition;

        int ID = generateUniqueID();
        StartCoroutine(animCurveMove(false, go, toPosition, time, deviation, direction, ID));
        return ID;
    }
    int curveLocalMove(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        go.transform.localPosition = fromPosition;

        int ID = generateUniqueID();
        StartCoroutine(animCurveMove(true, go, toPosition, time, deviation, direction, ID));
        return ID;
    }

    public int rotate(GameObject go, Quaternion fromQuaternion, Quaternion toQuaternion, float time)
    {
        go.transform.localRotation = fromQuaternion;

        int ID = generateUniqueID();
        StartCoroutine(animRotate(go, toQuaternion, time, ID));
        return ID;
    }

    /// <summary>
    /// The point goes straight to Transform.RotateAround as the pivot; no start rotation is set.
    /// </summary>
    public int rotateTowardsToPoint(GameObject go, Vector3 axis, Vector3 point, float angle, float time)
    {
        int ID = generateUniqueID();
        StartCoroutine(animRotateTowardPoint(go, axis, point, angle, time, ID));
        return ID;
    }


    /// <summary>
    /// Progress is elapsed real time divided by time, so it ignores Time.timeScale and stays on
    /// schedule at uneven frame rates. Example: time 2 with 0.5 s elapsed gives t 0.25, a quarter
    /// of the way from fromAlpha to toAlpha.
    /// </summary>
    IEnumerator animChangeAlphaTo(GameObject go, float toAlpha, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Color col = go.GetComponent<Renderer>().material.color;
        float fromAlpha = col.a;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            col.a = Mathf.Lerp(fromAlpha, toAlpha, (Time.realtimeSinceStartup - startTime) / time);
            go.GetComponent<Renderer>().material.color = col;
            // WaitForEndOfFrame gives one step per rendered frame.
            yield return new WaitForEndOfFrame();
        }
        // The ID is still registered only when the loop ran out of time instead of breaking on an
        // interrupt or a destroyed object. The last frame usually stops short of t = 1, so the
        // exact end value is written here.
        if (usedID.Contains(ID))
        {
            col.a = Mathf.Lerp(fromAlpha, toAlpha, 1f);
            go.GetComponent<Renderer>().material.color = col;
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    IEnumerator animChangeCameraOrtSize(Camera cam, float toSize, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        float fromSize = cam.orthographicSize;

        while (Time.realtimeSinceStartup - startTime < time)
        {
            // The null check is done on the camera's GameObject, shared with the other tweens'
            // check.
            if (ObjectIsNull(ID, cam.gameObject))
                break;
            if (Interrupt(ID))
                break;
            cam.orthographicSize = Mathf.Lerp(fromSize, toSize, (Time.realtimeSinceStartup - startTime) / time);
            yield return new WaitForEndOfFrame();
        }
        if (usedID.Contains(ID))
        {
            cam.orthographicSize = Mathf.Lerp(fromSize, toSize, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    IEnumerator animScaleTo(GameObject go, Vector3 toScale, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Vector3 fromScale = go.transform.localScale;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            go.transform.localScale = Vector3.Lerp(fromScale, toScale, (Time.realtimeSinceStartup - startTime) / time);
            yield return new WaitForEndOfFrame();
        }
        if (usedID.Contains(ID))
        {
            go.transform.localScale = Vector3.Lerp(fromScale, toScale, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }
    IEnumerator animMoveTo(GameObject go, Vector3 toPos, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Vector3 fromPos = go.transform.position;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            go.transform.position = Vector3.Lerp(fromPos, toPos, (Time.realtimeSinceStartup - startTime) / time);
            yield return new WaitForEndOfFrame();
        }
        if (usedID.Contains(ID))
        {
            go.transform.position = Vector3.Lerp(fromPos, toPos, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }
    /// <summary>
    /// time is the whole span. With waitOnStart the object pauses for wait seconds and then moves
    /// over time - wait; otherwise it moves first and pauses after. Example: time 3 and wait 1 give
    /// 2 s of motion. If wait &gt;= time the loop never runs and the object jumps to toPos at the
    /// end. The pauses use WaitForSeconds, which follows scaled time, while the motion uses real
    /// time.
    /// </summary>
    IEnumerator animMoveToWithWait(GameObject go, Vector3 toPos, float time, int ID, float wait, bool waitOnStart)
    {
        if (waitOnStart)
            yield return new WaitForSeconds(wait);
        // The opening pause may outlast the object, so it is checked before the first read of its
        // transform.
        if (ObjectIsNull(ID, go))
            yield break;

        // The start position is read after the opening pause, so the motion begins from wherever
        // the object is at that point.
        float startTime = Time.realtimeSinceStartup;
        Vector3 fromPos = go.transform.position;
        if (!ObjectIsNull(ID, go) && !Interrupt(ID))
            while (Time.realtimeSinceStartup - startTime < time - wait)
            {
                if (ObjectIsNull(ID, go))
                    break;
                if (Interrupt(ID))
                    break;
                go.transform.position = Vector3.Lerp(fromPos, toPos, (Time.realtimeSinceStartup - startTime) / (time - wait));
                yield return new WaitForEndOfFrame();
            }
        // The trailing pause happens only when no pause was taken at the start.
        if (!ObjectIsNull(ID, go) && !Interrupt(ID) && !waitOnStart)
            yield return new WaitForSeconds(wait);

        // The object is checked again because it may have been destroyed during the trailing
        // pause.
        if (usedID.Contains(ID) && !ObjectIsNull(ID, go))
        {
            go.transform.position = Vector3.Lerp(fromPos, toPos, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }
    IEnumerator animMoveLocalTo(GameObject go, Vector3 toPos, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Vector3 fromPos = go.transform.localPosition;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            go.transform.localPosition = Vector3.Lerp(fromPos, toPos, (Time.realtimeSinceStartup - startTime) / time);
            yield return new WaitForEndOfFrame();
        }
        if (usedID.Contains(ID))
        {
            go.transform.localPosition = Vector3.Lerp(fromPos, toPos, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    /// <summary>
    /// Position is the straight-line Lerp plus a sideways offset of direction * deviation * sin(pi
    /// * t), which is zero at both ends and largest at t = 0.5. Example: deviation 2 at t = 0.25
    /// adds sin(pi/4) ≈ 0.71 times 2, about 1.41 units. direction is normalized so deviation is the
    /// peak distance; a zero direction gives a straight path.
    /// </summary>
    IEnumerator animCurveMove(bool isLocal, GameObject go, Vector3 toPos, float time, float deviation, Vector3 direction, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Vector3 fromPos;
        if (isLocal)    fromPos = go.transform.localPosition;
        else            fromPos = go.transform.position;
        direction = direction.normalized;
        float fracTime;

        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            fracTime = (Time.realtimeSinceStartup - startTime) / time;
            if (isLocal)
                go.transform.localPosition = Vector3.Lerp(fromPos, toPos, fracTime) + direction * deviation * Mathf.Sin(Mathf.PI * fracTime);
            else
                go.transform.position = Vector3.Lerp(fromPos, toPos, fracTime) + direction * deviation * Mathf.Sin(Mathf.PI * fracTime);

            yield return new WaitForEndOfFrame();
        }

        if (usedID.Contains(ID))
        {
            // sin(pi) in float is only near zero, so the final position equals toPos within
            // rounding.
            float toTime = 1f;
            if (isLocal)
                go.transform.localPosition = Vector3.Lerp(fromPos, toPos, toTime) + direction * deviation * Mathf.Sin(Mathf.PI * toTime);
            else
                go.transform.position = Vector3.Lerp(fromPos, toPos, toTime) + direction * deviation * Mathf.Sin(Mathf.PI * toTime);

            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    /// <summary>
    /// Works on localRotation, the same value that rotate sets as the start.
    /// </summary>
    IEnumerator animRotate(GameObject go, Quaternion toRotation, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        Quaternion fromRotation = go.transform.localRotation;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;
            go.transform.localRotation = Quaternion.Lerp(fromRotation, toRotation, (Time.realtimeSinceStartup - startTime) / time);
            yield return new WaitForEndOfFrame();
        }
        if (usedID.Contains(ID))
        {
            go.transform.localRotation = Quaternion.Lerp(fromRotation, toRotation, 1f);
            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    /// <summary>
    /// Instead of deriving the rotation from elapsed time, each frame applies a share of angle and
    /// adds it to a running sum, so the finishing block can rotate by the remainder. Example: angle
    /// 90 with 87 degrees applied adds 3; if the sum overshoots to 92, it rotates back by 2.
    /// </summary>
    IEnumerator animRotateTowardPoint(GameObject go, Vector3 axis, Vector3 point, float angle, float time, int ID)
    {
        float startTime = Time.realtimeSinceStartup;
        float currentAngle = 0;
        float frameAngle;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            if (ObjectIsNull(ID, go))
                break;
            if (Interrupt(ID))
                break;

            // Time.deltaTime is scaled time while the loop length is measured in real time, so the
            // applied sum can differ from angle. The final correction makes the total equal angle.
            frameAngle = Time.deltaTime/time*angle;
            currentAngle += frameAngle;
            go.transform.RotateAround(point, axis, frameAngle);

            yield return new WaitForEndOfFrame();
        }

        if (usedID.Contains(ID))
        {
            // RotateAround turns relative to the current state, so only the missing amount is
            // applied.
            go.transform.RotateAround(point, axis, angle - currentAngle);

            usedID.Remove(ID);
            OnStopAnim(ID);
        }
    }

    // Changes alpha of go from fromAlpha to toAlpha
    public static int ChangeAlphaTo(GameObject go, float fromAlpha, float toAlpha, float time)
    {
        return Instance.changeAlphaTo(go, fromAlpha, toAlpha, time);
    }
    // Changes alpha of go to toAlpha
    public static int ChangeAlphaTo(GameObject go, float toAlpha, float time)
    {
        return Instance.changeAlphaTo(go, toAlpha, time);
    }

    // Changes orthographicSize of cam from fromSize to toSize
    public static int ChangeCameraOrtographicSize(Camera cam, float fromSize, float toSize, float time)
    {
        return Instance.changeCameraOrthographicSize(cam, fromSize, toSize, time);
    }
    // Changes orthographicSize of cam to toSize
    public static int ChangeCameraOrtographicSize(Camera cam, float toSize, float time)
    {
        return Instance.changeCameraOrthographicSize(cam, toSize, time);
    }

    // Scales go from fromScale to toScale
    public static int ScaleFromTo(GameObject go, Vector3 fromScale, Vector3 toScale, float time)
    {
        return Instance.scaleFromTo(go, fromScale, toScale, time);
    }
    // Scales go to toScale
    public static int ScaleTo(GameObject go, Vector3 toScale, float time)
    {
        return Instance.scaleTo(go, toScale, time);
    }

    // moves go from fromPosition to toPosition
    public static int MoveFromTo(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time)
    {
        return Instance.moveFromTo(go, fromPosition, toPosition, time);
    }
    // moves go to toPosition
    public static int MoveTo(GameObject go, Vector3 toPosition, float time)
    {
        return Instance.moveTo(go, toPosition, time);
    }

    // moves go from fromPosition to toPosition in local space
    public static int MoveLocalFromTo(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time)
    {
        return Instance.moveLocalFromTo(go, fromPosition, toPosition, time);
    }
    // moves go to toPosition in local space
    public static int MoveLocalTo(GameObject go, Vector3 toPosition, float time)
    {
        return Instance.moveLocalTo(go, toPosition, time);
    }

    // moves go to toPosition with curve, with deviation of curve in direction
    public static int CurveMove(GameObject go, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        // Passing the current position makes the start-position write change nothing, so the curve
        // begins where the object is.
        return Instance.curveMove(go, go.transform.position, toPosition, time, deviation, direction);
    }
    // moves go from fromPosition to toPosition with curve, with deviation of curve in direction
    public static int CurveMove(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        return Instance.curveMove(go, fromPosition, toPosition, time, deviation, direction);
    }
    // moves go to toPosition in local space with curve, with deviation of curve in direction
    public static int CurveLocalMove(GameObject go, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        // The current local position is passed, so the local curve starts from where the object
        // already sits.
        return Instance.curveLocalMove(go, go.transform.localPosition, toPosition, time, deviation, direction);
    }
    // moves go from fromPosition to toPosition in local space with curve, with deviation of curve in direction
    public static int CurveLocalMove(GameObject go, Vector3 fromPosition, Vector3 toPosition, float time, float deviation, Vector3 direction)
    {
        return Instance.curveLocalMove(go, fromPosition, toPosition, time, deviation, direction);
    }

    // rotate go from fromRotation to toRotation
    public static int Rotate(GameObject go, Quaternion fromRotation, Quaternion toRotation, float time)
    {
        return Instance.rotate(go, fromRotation, toRotation, time);
    }

    // rotate go to toRotation
    public static int Rotate(GameObject go, Quaternion toRotation, float time)
    {
        // Passing the current localRotation makes the start write change nothing.
        return Instance.rotate(go, go.transform.localRotation, toRotation, time);
    }

    // rotate go around point by angle
    public static int RotateTowardsToPoint(GameObject go, Vector3 axis, Vector3 relativePoint, float angle, float time)
    {
        // relativePoint is handed to RotateAround as given, as the pivot position.
        return Instance.rotateTowardsToPoint(go, axis, relativePoint, angle, time);
    }


    //---------Overloading----------

    public static int MoveTo(GameObject go, Vector3 toPosition, float time, float wait, bool waitOnStart)
    {
        // Adds a pause inside time; the pause comes first when waitOnStart is true and last
        // otherwise.
        return Instance.moveTo(go, toPosition, time, wait, waitOnStart);
    }
}
