// Stand-in for the UnityCar vehicle-physics asset: the base car controller, which eases the driver's inputs into throttle, brake and steering.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
    // Seconds to turn from centre to full lock, and to come back when the steering input is released.
    public float steerTime = 1.2f;
    public float steerReleaseTime = 0.6f;
    public float throttleTime = 0.1f;
    public float throttleReleaseTime = 0.1f;
    public float brakesTime = 0.1f;
    public float brakesReleaseTime = 0.1f;

    // Current values: steering -1 (left) .. 1 (right), throttle, brake and handbrake 0 .. 1.
    public float steering;
    public float throttle;
    public float brake;
    public float handbrake;

    // The input device's raw values; a concrete controller reads them from its device.
    protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput);

    // Called by Drivetrain each physics step.
    public void UpdateInputs(float deltaTime)
    {
        float throttleInput, brakeInput, steerInput, handbrakeInput;
        GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput);
        steerInput = Mathf.Clamp(steerInput, -1f, 1f);
        bool steeringOut = steerInput != 0f && (Mathf.Abs(steerInput) > Mathf.Abs(steering) || Mathf.Sign(steerInput) != Mathf.Sign(steering));
        steering = Ease(steering, steerInput, steeringOut ? steerTime : steerReleaseTime, deltaTime);
        throttle = Ease(throttle, Mathf.Clamp01(throttleInput), throttleInput > throttle ? throttleTime : throttleReleaseTime, deltaTime);
        brake = Ease(brake, Mathf.Clamp01(brakeInput), brakeInput > brake ? brakesTime : brakesReleaseTime, deltaTime);
        handbrake = Mathf.Clamp01(handbrakeInput);
    }

    // Moves value toward target at a rate of one full unit per `time` seconds; a time of 0 or less jumps at once.
    static float Ease(float value, float target, float time, float deltaTime)
    {
        if (time <= 0f)
        {
            return target;
        }
        return Mathf.MoveTowards(value, target, deltaTime / time);
    }
}
