// Stand-in for the UnityCar vehicle-physics asset: the car's environment values (air density).
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
    // kg/m3 at sea level and 20 degrees C.
    public float airDensity = 1.2041f;
}
