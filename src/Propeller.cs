/*
 * Each LateUpdate reads the shared FlyScript.speedAirPlane, picks which propeller meshes render
 * and spins this object. Below 20 only the slow mesh shows, turning speed*10 degrees per frame and
 * only when speed is above 1. From 20 the fast meshes take over, one more at 100 and at 200,
 * turning speed*0.1 per frame. invert flips the spin direction. Spin is per frame, not scaled by
 * deltaTime.
 */
using UnityEngine;

public class Propeller : MonoBehaviour
{
    public bool invert;

    public GameObject SlowPropeller;
    public GameObject FastPropeller1;
    public GameObject FastPropeller2;
    public GameObject FastPropeller3;

    private float rotSpeed;

    void LateUpdate()
    {
        rotSpeed = FlyScript.speedAirPlane;

        if (rotSpeed < 20f)
        {
            SlowPropeller.GetComponent<Renderer>().enabled = true;
            FastPropeller1.GetComponent<Renderer>().enabled = false;
            FastPropeller2.GetComponent<Renderer>().enabled = false;
            FastPropeller3.GetComponent<Renderer>().enabled = false;
            if (rotSpeed > 1f)
            {
                if (invert)
                {
                    // Example: speed 10 gives 100 degrees per frame.
                    gameObject.transform.Rotate(Vector3.back * rotSpeed * 10f);
                }
                else
                {
                    gameObject.transform.Rotate(Vector3.forward * rotSpeed * 10f);
                }
            }
        }
        else if (rotSpeed < 100f)
        {
            SlowPropeller.GetComponent<Renderer>().enabled = false;
            FastPropeller1.GetComponent<Renderer>().enabled = true;
            FastPropeller2.GetComponent<Renderer>().enabled = false;
            FastPropeller3.GetComponent<Renderer>().enabled = false;

            if (invert)
            {
                // Example: speed 150 lands in the next branch, with FastPropeller1 and 2 shown and
                // 15 degrees per frame.
                gameObject.transform.Rotate(Vector3.back * rotSpeed * 0.1f);
            }
            else
            {
                gameObject.transform.Rotate(Vector3.forward * rotSpeed * 0.1f);
            }
        }
        else if (rotSpeed < 200f)
        {
            SlowPropeller.GetComponent<Renderer>().enabled = false;
            FastPropeller1.GetComponent<Renderer>().enabled = true;
            FastPropeller2.GetComponent<Renderer>().enabled = true;
            FastPropeller3.GetComponent<Renderer>().enabled = false;

            if (invert)
            {
                gameObject.transform.Rotate(Vector3.back * rotSpeed * 0.1f);
            }
            else
            {
                gameObject.transform.Rotate(Vector3.forward * rotSpeed * 0.1f);
            }
        }
        else
        {
            SlowPropeller.GetComponent<Renderer>().enabled = false;
            FastPropeller1.GetComponent<Renderer>().enabled = true;
            FastPropeller2.GetComponent<Renderer>().enabled = true;
            FastPropeller3.GetComponent<Renderer>().enabled = true;

            if (invert)
            {
                gameObject.transform.Rotate(Vector3.back * rotSpeed * 0.1f);
            }
            else
            {
                gameObject.transform.Rotate(Vector3.forward * rotSpeed * 0.1f);
            }
        }
    }
}

/// <summary>
/// Inspector-editable settings holding an audio source and the pitch range and multiplier values.
/// </summary>
[System.Serializable]
public class PropellerSound
{
    public AudioSource sound;
    public float pitchMin = 0.5f;
    public float pitchMax = 2f;
    public float pitchMultiplier = 0.8f;
}
