/*
 * Applies quadratic air drag each physics step, 0.5·Cx·Area·airDensity·v², against the velocity.
 * Example: 10 m/s at density 1.2 gives 33.4 N. Below squared speed 0.001 the force is zero.
 */
using UnityEngine;

public class AerodynamicResistance : MonoBehaviour
{
    // Calculation Parameters
    public float Cx = 0.30F;
    public float Area = 1.858F;
    public float dragForce;
    // Private Variables
    private Rigidbody body;
    private CarDynamics cardynamics;

    void Start()
    {
        body = GetComponent<Rigidbody>();
        cardynamics = GetComponent<CarDynamics>();
    }

    void FixedUpdate()
    {
        if (body.velocity.sqrMagnitude > 0.001f) {
            dragForce = 0.5F * Cx * Area * cardynamics.airDensity * body.velocity.sqrMagnitude;
        } else {
            dragForce = 0;
        }
        body.AddForce(-dragForce * body.velocity.normalized);
    }
}
