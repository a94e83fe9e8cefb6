/*
 * Turns a touch-dragged lever into a smoothed analog value and feeds it to one or two
 * AnalogInputHelper components, while scaling a red and a green bar to show that value or the
 * vehicle's motion. Awake creates the helpers for the chosen type and hooks the GameManager and
 * ObserverCollider events. The first touch calls Init to measure the lever's travel. Update then
 * moves the lever with the tracked finger and derives a target value, and UpdateLeverValue eases
 * value toward that target and pushes it out through SetInput. Game-flow events reset, enable or
 * stop the controller, and the lever snaps to its centre inside a dead zone around the neutral
 * value.
 */
using UnityEngine;
using ParkingGame.Gameplay;


public class AnalogBarController : MonoBehaviour
{
    /// <summary>
    /// Vertical and heli read the lever's y position as 0..1 with 0.5 as neutral; horizontal reads
    /// its x position as -1..1 with 0 as neutral.
    /// </summary>
    public enum AnalogBarControllerType { vertical, horizontal, heli }

    public AnalogBarControllerType type;
    public Transform leverTrans;
    /// <summary>
    /// Marks the far end of the lever's travel; Init mirrors its distance from the lever's starting
    /// point to get the near end.
    /// </summary>
    public Transform leverTrans_MAX;

    public Transform barRedParent;
    public Transform barGreenParent;

    /// <summary>
    /// When set, the bars show the rigidbody's forward speed instead of the lever value, or the
    /// steer input for horizontal, and SetInput leaves the vertical and heli bars alone.
    /// </summary>
    public bool showRigidVelocityOnBars;
    [HideInInspector] public Rigidbody rigid;

    AnalogInputHelper[] inputHelpers;

    public float sensitivity = 4;
    /// <summary>
    /// Multiplies forward speed before the bar clamps it to -1..1: with 0.15, a speed of 4 units/s
    /// gives a 0.6 green bar, and anything above about 6.7 fills it.
    /// </summary>
    public float velocityOnBarFactor = 0.15f;

    /// <summary>
    /// Width of the band around defaultValue that counts as neutral; see CheckDeadZone.
    /// </summary>
    public float deadZone = 0.075f;
    bool touchDown;
    bool initialized;
    bool steeringEnabled = true;
    bool rigidIsSet;

    Camera observerCamera;
    Vector3 leverTargetPos;
    Vector3 leverDefaultLocalPosition;

    float clampLeverValueMin;
    float clampLeverValueMax;

    float graduation;

    /// <summary>
    /// fingerId of the touch that started the drag; it is set to -1 on release or game end so that
    /// no touch matches it.
    /// </summary>
    int currentTouchFingerId;

    /// <summary>
    /// Smoothed output that follows targetValue each frame; this is what SetInput sends to the
    /// helpers.
    /// </summary>
    public float value;
    float targetValue;

    float defaultValue = 0f;
    Vector3 barRedTargetScale;
    Vector3 barGreenTargetScale;

    bool ignoreDeadZone;
    bool keyPressed;
    Vector3 tempHandleVector;
    bool isDeadZone;

    void Awake()
    {
        GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        GameManager.Instance.GameFinished += HandleGameFinished;
        GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;

        // Each branch creates the helpers, picks the bar axis to scale (y for vertical and heli, x
        // for horizontal) with that axis zeroed, and sets the neutral value; only the vertical
        // type splits its value between a throttle helper and a brake helper.
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                inputHelpers = new AnalogInputHelper[2];
                for (int i = 0; i < inputHelpers.Length; i++) inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                inputHelpers[0].name = "Throttle";
                inputHelpers[1].name = "Brakes";
                barRedTargetScale = new Vector3(1f, 0f, 1f);
                barGreenTargetScale = new Vector3(1f, 0f, 1f);
                defaultValue = 0.5f;
                break;
            case AnalogBarControllerType.horizontal:
                inputHelpers = new AnalogInputHelper[1];
                for (int i = 0; i < inputHelpers.Length; i++) inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                inputHelpers[0].name = "Steer";
                barRedTargetScale = new Vector3(0f, 1f, 1f);
                barGreenTargetScale = new Vector3(0f, 1f, 1f);
                defaultValue = 0f;
                break;
            case AnalogBarControllerType.heli:
                inputHelpers = new AnalogInputHelper[1];
                for (int i = 0; i < inputHelpers.Length; i++) inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                inputHelpers[0].name = "Throttle";
                barRedTargetScale = new Vector3(1f, 0f, 1f);
                barGreenTargetScale = new Vector3(1f, 0f, 1f);
                defaultValue = 0.5f;
                break;
        }
        // Requires an ObserverCollider on the same object; a cancelled touch is handled like a
        // release, so a lost touch does not keep dragging.
        ObserverCollider obsCol = GetComponent<ObserverCollider>();
        obsCol.TouchDown += OnTouchDown;
        obsCol.TouchUp += OnTouchUp;
        obsCol.TouchCancel += OnTouchUp;
        observerCamera = DragObserver.Instance.Cam;

        //reset bars
        barRedParent.localScale = barRedTargetScale;
        barGreenParent.localScale = barGreenTargetScale;
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            GameManager.Instance.GameFinished -= HandleGameFinished;
            GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;
        }
    }

    void HandleAnimationStarted()
    {
        // Update returns early while this is false, so the lever and value freeze until
        // ResetSlider turns steering back on.
        steeringEnabled = false;
    }

    void OnEnable()
    {
        // Re-enabling, as HandleVehicleLoaded does, starts from the neutral value.
        ResetSlider();
    }


    void HandleGameFinished()
    {
        currentTouchFingerId = -1;
        rigidIsSet = false;
        touchDown = false;
        // Disabling stops Update, and clearing rigidIsSet lets SetInput look up a rigidbody again
        // later.
        enabled = false;
    }


    void HandleVehicleLoaded()
    {
        // leverDefaultLocalPosition is only captured by Init on the first touch, so before that
        // there is no stored position to restore.
        if (initialized)
        {
            leverTrans.localPosition = leverDefaultLocalPosition;
        }

        ResetSlider();

        rigidIsSet = true;
        rigid = GameManager.Instance.Vehicle.GetComponent<Rigidbody>();
        enabled = true;

        // Aligns the stored depth with the max marker, so the lever (which Update places at
        // leverTargetPos) stays at the same z as its travel end.
        leverDefaultLocalPosition.z = leverTrans_MAX.localPosition.z;
        leverTargetPos.z = leverTrans_MAX.position.z;
    }

    void ResetSlider()
    {
        value = defaultValue;
        targetValue = value;
        steeringEnabled = true;
        // Pushes the neutral value out at once instead of waiting for the next Update.
        SetInput();
    }

    /// <summary>
    /// Runs lazily on the first touch; until then the clamp bounds and graduation are zero and
    /// CheckDeadZone reports false.
    /// </summary>
    void Init()
    {
        initialized = true;
        leverDefaultLocalPosition = leverTrans.localPosition;
        leverTargetPos = leverTrans.position;

        switch (type)
        {
            case AnalogBarControllerType.vertical:
                clampLeverValueMax = leverTrans_MAX.position.y;
                // The lever's start is taken as the centre of travel: a lever at y 2 with the max
                // marker at y 5 gives max 5, min -1 and graduation 6.
                clampLeverValueMin = leverTargetPos.y - (clampLeverValueMax - leverTargetPos.y);
                break;
            case AnalogBarControllerType.horizontal:
                clampLeverValueMax = leverTrans_MAX.position.x;
                clampLeverValueMin = leverTargetPos.x - (clampLeverValueMax - leverTargetPos.x);
                break;
            case AnalogBarControllerType.heli:
                clampLeverValueMax = leverTrans_MAX.position.y;
                clampLeverValueMin = leverTargetPos.y - (clampLeverValueMax - leverTargetPos.y);
                break;
        }
        graduation = clampLeverValueMax - clampLeverValueMin;
    }

    /// <summary>
    /// Maps the lever position to the value range. With the numbers above, y 2 gives (2 - -1) / 6 =
    /// 0.5, and a horizontal lever at the centre gives 0.5 * 2 - 1 = 0.
    /// </summary>
    void SetTargetValue()
    {
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                targetValue = (leverTargetPos.y - clampLeverValueMin) / graduation;
                break;
            case AnalogBarControllerType.horizontal:
                targetValue = ((leverTargetPos.x - clampLeverValueMin) / graduation) * 2f - 1f;
                break;
            case AnalogBarControllerType.heli:
                targetValue = (leverTargetPos.y - clampLeverValueMin) / graduation;
                break;
        }
    }

    void OnTouchDown(ObserverTouch touch)
    {
        Debug.Log("TOUCH");
        if (!initialized)
        {
            Init();
        }
        touchDown = true;
        currentTouchFingerId = touch.fingerId;
    }

    void OnTouchUp(ObserverTouch touch)
    {
        touchDown = false;
        currentTouchFingerId = -1;
    }

    void Update()
    {
        if (!steeringEnabled)
        {
            return;
        }

        // Only the touch whose fingerId matches the one that started the drag moves the lever, and
        // if that touch is not found this frame the lever keeps its last position. The position is
        // clamped to the travel range so the value stays inside its range.
        if (touchDown)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == currentTouchFingerId)
                {
                    switch (type)
                    {
                        case AnalogBarControllerType.vertical:
                            leverTargetPos.y = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).y, clampLeverValueMin, clampLeverValueMax);
                            break;
                        case AnalogBarControllerType.horizontal:
                            leverTargetPos.x = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).x, clampLeverValueMin, clampLeverValueMax);
                            break;
                        case AnalogBarControllerType.heli:
                            leverTargetPos.y = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).y, clampLeverValueMin, clampLeverValueMax);
                            break;
                    }

                    break;
                }
            }

            leverTrans.position = leverTargetPos;
            SetTargetValue();
            isDeadZone = CheckDeadZone();
            // Inside the dead zone the value and lever snap to the exact centre; for example, a
            // vertical target of 0.53 is within 0.075 of 0.5 and becomes 0.5.
            if (isDeadZone)
            {
                switch (type)
                {
                    case AnalogBarControllerType.vertical:
                        targetValue = 0.5f;
                        leverTargetPos.y = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                    case AnalogBarControllerType.horizontal:
                        targetValue = 0f;
                        leverTargetPos.x = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                    case AnalogBarControllerType.heli:
                        targetValue = 0.5f;
                        leverTargetPos.y = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                }
                leverTrans.position = leverTargetPos;
            }
        }

        // Runs even without a touch, so after release the value keeps easing toward the last
        // target.
        UpdateLeverValue();
    }

    void UpdateLeverValue()
    {
        // Each frame, Lerp covers the fraction sensitivity * deltaTime of the remaining gap (about
        // 0.067 at 4 and 60 fps, clamped to 1). Once the value is within 0.005 it jumps to the
        // target, so SetInput is only called while the value is changing.
        if (Mathf.Abs(value - targetValue) > 0.005f)
        {
            value = Mathf.Lerp(value, targetValue, sensitivity * Time.deltaTime);
            SetInput();
        }
        else if (value != targetValue)
        {
            value = targetValue;
            SetInput();
        }

        // rigid is tested itself as well because Unity's implicit bool on an Object is false for a
        // destroyed or missing object.
        if (rigidIsSet && showRigidVelocityOnBars && rigid)
        {
            if (type == AnalogBarControllerType.vertical || type == AnalogBarControllerType.heli)
            {
                // Forward speed is the velocity's component along the body's forward axis, so
                // moving backward gives a negative value and a red bar.
                UpdateRigidVelocityOnBars(Vector3.Dot(rigid.velocity, rigid.transform.forward) * velocityOnBarFactor);
            }
            else
            {
                UpdateRigidVelocityOnBars(PlayerInput.Instance.Steer);
            }
        }
    }

    private bool CheckDeadZone()
    {
        // Compares the unsmoothed target rather than value, so the snap happens as soon as the
        // finger enters the band.
        return initialized && Mathf.Abs(targetValue - defaultValue) < deadZone;
    }

    void SetInput()
    {
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                // Looks up the boat's rigidbody once, the first time it is needed, when velocity
                // display is on and no vehicle rigidbody has been set.
                if (!rigidIsSet && showRigidVelocityOnBars && BoatController.Instance != null)
                {
                    rigidIsSet = true;
                    rigid = BoatController.Instance.GetComponent<Rigidbody>();
                }

                // Below 0.5 the lower half drives the brakes and above it the upper half drives
                // the throttle, each rescaled to 0..1: a value of 0.2 gives brake 1 - 0.4 = 0.6,
                // and a value of 0.8 gives throttle 0.6.
                if (value < 0.5f)
                {
                    // Both helpers get 0 in the dead zone; isDeadZone is the flag from the last
                    // frame with a touch down.
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0f);
                        inputHelpers[1].SetValue(0f);
                    }
                    else
                    {
                        inputHelpers[0].SetValue(0f);
                        inputHelpers[1].SetValue(1f - value * 2f);
                    }
                    if (!showRigidVelocityOnBars)
                    {
                        barRedTargetScale.y = 1f - value * 2f;
                        barGreenTargetScale.y = 0f;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                else
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0f);
                        inputHelpers[1].SetValue(0f);
                    }
                    else
                    {
                        inputHelpers[0].SetValue((value - 0.5f) * 2f);
                        inputHelpers[1].SetValue(0f);
                    }

                    if (!showRigidVelocityOnBars)
                    {
                        barRedTargetScale.y = 0f;
                        barGreenTargetScale.y = (value - 0.5f) * 2f;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                break;
            case AnalogBarControllerType.horizontal:
                if (isDeadZone)
                {
                    inputHelpers[0].SetValue(0f);
                }
                else
                {
                    inputHelpers[0].SetValue(value);
                }
                // Left of centre fills the red bar by -value and right of centre fills green by
                // value, so only one bar is non-zero at a time.
                if (value < 0)
                {
                    barGreenTargetScale.x = 0f;
                    barRedTargetScale.x = -value;
                }
                else
                {
                    barGreenTargetScale.x = value;
                    barRedTargetScale.x = 0f;
                }

                barRedParent.localScale = barRedTargetScale;
                barGreenParent.localScale = barGreenTargetScale;
                break;

            case AnalogBarControllerType.heli:
                if (!rigidIsSet && showRigidVelocityOnBars && BoatController.Instance != null)
                {
                    rigidIsSet = true;
                    rigid = BoatController.Instance.GetComponent<Rigidbody>();
                }

                // Heli has a single throttle helper: the lower half only shows the red bar, and
                // the helper gets 0.
                if (value < 0.5f)
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0f);
                    }
                    else
                    {
                        inputHelpers[0].SetValue(0f);
                    }
                    if (!showRigidVelocityOnBars)
                    {
                        barRedTargetScale.y = 1f - value * 2f;
                        barGreenTargetScale.y = 0f;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                else
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0f);
                    }
                    else
                    {
                        inputHelpers[0].SetValue((value - 0.5f) * 2f);
                    }

                    if (!showRigidVelocityOnBars)
                    {
                        barRedTargetScale.y = 0f;
                        barGreenTargetScale.y = (value - 0.5f) * 2f;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Takes a signed amount, clamps it to -1..1, and shows the negative part on the red bar's y
    /// scale and the positive part on the green one.
    /// </summary>
    void UpdateRigidVelocityOnBars(float value)
    {
        value = Mathf.Clamp(value, -1f, 1f);
        if (value < 0)
        {
            barRedTargetScale.y = -value;
            barGreenTargetScale.y = 0f;
        }
        else
        {
            barRedTargetScale.y = 0f;
            barGreenTargetScale.y = value;
        }
        barRedParent.localScale = barRedTargetScale;
        barGreenParent.localScale = barGreenTargetScale;
    }
}
