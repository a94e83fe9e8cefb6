// Stand-in for the UnityCar vehicle-physics asset: engine, gearbox and wheels in one, moving the car's Rigidbody from its CarController's throttle, brake and steering.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower = 210f;      // kW
    public float maxPowerRPM = 5000f;
    public float maxTorque = 360f;     // Nm
    public float minRPM = 1000f;
    public float maxRPM = 6000f;
    // As in UnityCar: index 0 is reverse, 1 neutral, 2 and up the forward gears.
    public float[] gearRatios = { -3.5f, 0f, 3.5f, 2.2f, 1.5f, 1.1f, 0.9f };
    public float finalDriveRatio = 3.4f;
    public float wheelRadius = 0.34f;
    public float shiftTime = 0.5f;     // seconds without drive while a gear changes
    public bool automatic = true;
    // When on, holding the brake at a standstill engages reverse, and in reverse the pedals swap.
    public bool autoReverse = true;
    // Wheels locked: no drive, full braking.
    public bool blockWheels;
    public int gear = 1;
    public float rpm;
    public float velo;                 // forward speed, m/s

    const int Reverse = 0, Neutral = 1, First = 2;
    const float Gravity = 9.81f, RollingResistance = 0.15f, InternalDrag = 0.0004f;

    Rigidbody body;
    CarController controller;
    Axles axles;
    float shiftTimer;

    // Run again (as a coroutine by name) after upgrades change the settings; it starts the car from rest in neutral.
    void Start()
    {
        body = GetComponent<Rigidbody>();
        controller = GetComponent<CarController>();
        axles = GetComponent<Axles>();
        gear = Neutral;
        shiftTimer = 0f;
        rpm = minRPM;
    }

    void FixedUpdate()
    {
        if (body == null)
        {
            Start();
            if (body == null) return;
        }
        float dt = Time.fixedDeltaTime;
        float throttle = 0f, brake = 0f, steer = 0f, handbrake = 0f;
        if (controller != null)
        {
            controller.UpdateInputs(dt);
            throttle = controller.throttle;
            brake = controller.brake;
            steer = controller.steering;
            handbrake = controller.handbrake;
        }

        Vector3 forward = transform.forward;
        velo = Vector3.Dot(body.velocity, forward);
        SelectGear(ref throttle, ref brake);

        float ratio = gearRatios[gear] * finalDriveRatio;
        float wheelRpm = Mathf.Abs(velo) / wheelRadius * 60f / (2f * Mathf.PI);
        float rawRpm = ratio == 0f ? minRPM + throttle * (maxRPM - minRPM) : wheelRpm * Mathf.Abs(ratio);
        rpm = Mathf.Clamp(rawRpm, minRPM, maxRPM);

        float mass = body.mass > 1f ? body.mass : 1000f;
        float forwardGrip = axles != null ? axles.ForwardGrip() : 1f;
        float sidewaysGrip = axles != null ? axles.SidewaysGrip() : 1f;

        // Drive: engine torque limited by the torque and power curves, through the gear to the wheels.
        float accel = 0f;
        if (shiftTimer > 0f)
        {
            shiftTimer -= dt;
        }
        else if (ratio != 0f && !blockWheels && rawRpm < maxRPM)
        {
            float engineTorque = Mathf.Min(maxTorque, maxPower * 1000f / (rpm * 2f * Mathf.PI / 60f));
            float force = throttle * engineTorque * ratio / wheelRadius;
            accel = Mathf.Clamp(force / mass, -forwardGrip * Gravity, forwardGrip * Gravity);
        }
        velo += accel * dt;

        // Brakes, rolling resistance and internal friction slow the car toward 0, never past it.
        float brakeTorque = axles != null ? axles.BrakeTorque(brake, handbrake) : 2f * 4f * 800f * Mathf.Max(brake, handbrake);
        float decel = blockWheels ? forwardGrip * Gravity : Mathf.Min(brakeTorque / wheelRadius / mass, forwardGrip * Gravity);
        decel += RollingResistance + InternalDrag * velo * velo;
        velo = Mathf.Abs(velo) <= decel * dt ? 0f : velo - Mathf.Sign(velo) * decel * dt;

        // Steering: turn as a bicycle model would, no faster than the sideways grip holds.
        float maxAngle = axles != null && axles.frontAxle != null ? axles.frontAxle.maxSteeringAngle : 35f;
        float wheelbase = axles != null && axles.wheelbase > 0f ? axles.wheelbase : 2.7f;
        float yawRate = velo * Mathf.Tan(steer * maxAngle * Mathf.Deg2Rad) / wheelbase;
        float maxYawRate = sidewaysGrip * Gravity / Mathf.Max(Mathf.Abs(velo), 0.1f);
        yawRate = Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);
        if (yawRate != 0f)
        {
            transform.rotation = Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, Vector3.up) * transform.rotation;
        }

        Vector3 velocity = transform.forward * velo;
        velocity.y = body.velocity.y;
        body.velocity = velocity;
    }

    // Automatic gearbox: up at the power peak, down at half of it; reverse and first as autoReverse allows.
    void SelectGear(ref float throttle, ref float brake)
    {
        bool stopped = Mathf.Abs(velo) < 0.5f;
        if (autoReverse && stopped && brake > 0.1f && throttle < 0.1f && gear != Reverse)
        {
            Shift(Reverse);
        }
        else if (stopped && throttle > 0.1f && (gear == Neutral || (gear == Reverse && autoReverse)))
        {
            Shift(First);
        }
        if (gear == Reverse && autoReverse)
        {
            float t = throttle;
            throttle = brake;
            brake = t;
        }
        if (!automatic || gear < First || shiftTimer > 0f)
        {
            return;
        }
        float gearRpm = Mathf.Abs(velo) / wheelRadius * 60f / (2f * Mathf.PI) * gearRatios[gear] * finalDriveRatio;
        if (gearRpm > maxPowerRPM && gear < gearRatios.Length - 1)
        {
            Shift(gear + 1);
        }
        else if (gearRpm < maxPowerRPM * 0.5f && gear > First)
        {
            Shift(gear - 1);
        }
    }

    void Shift(int newGear)
    {
        gear = newGear;
        shiftTimer = shiftTime;
    }
}
