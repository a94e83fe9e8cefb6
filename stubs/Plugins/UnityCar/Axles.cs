// Stand-in for the UnityCar vehicle-physics asset: the axles (brake torque, grip and steering angle per axle) that Drivetrain reads.
using System;
using UnityEngine;

[Serializable]
public class Axle
{
    public float maxSteeringAngle = 35f;
    public float brakeFrictionTorque = 800f;
    public float handbrakeFrictionTorque = 0f;
    public float forwardGripFactor = 1f;
    public float sidewaysGripFactor = 1f;
}

public class Axles : MonoBehaviour
{
    public Axle frontAxle = new Axle();
    public Axle rearAxle = new Axle { maxSteeringAngle = 0f, handbrakeFrictionTorque = 1500f };
    public Axle[] otherAxles = new Axle[0];
    // Distance between the front and the rear axle, in metres.
    public float wheelbase = 2.7f;

    public float BrakeTorque(float brake, float handbrake)
    {
        float torque = 0f;
        foreach (Axle axle in All())
        {
            torque += 2f * (brake * axle.brakeFrictionTorque + handbrake * axle.handbrakeFrictionTorque);
        }
        return torque;
    }

    public float ForwardGrip()
    {
        float sum = 0f;
        int n = 0;
        foreach (Axle axle in All()) { sum += axle.forwardGripFactor; n++; }
        return sum / n;
    }

    public float SidewaysGrip()
    {
        float sum = 0f;
        int n = 0;
        foreach (Axle axle in All()) { sum += axle.sidewaysGripFactor; n++; }
        return sum / n;
    }

    System.Collections.Generic.IEnumerable<Axle> All()
    {
        yield return frontAxle ?? new Axle();
        yield return rearAxle ?? new Axle();
        if (otherAxles != null)
        {
            foreach (Axle axle in otherAxles)
            {
                if (axle != null) yield return axle;
            }
        }
    }
}
