/*
 * Drives the attached Rigidbody from CubeCarController input on each physics step. Throttle minus
 * brakes scales a forward force, and steer sets the yaw rate directly.
 */
using UnityEngine;

public class CubeCar : MonoBehaviour {

	CubeCarController controller ;

	public float maxForwardForce = 100;
	public float maxSteerForce = 3.0f;

	// Use this for initialization
	void Start () {
		controller = GetComponent<CubeCarController> ();
	}
	
	void FixedUpdate() {
				if (controller != null) {
						
						GetComponent<Rigidbody> ().AddForce (transform.forward * maxForwardForce * (controller.throttle - controller.breaks));

						// The whole angular velocity is replaced each step, so any X and Z spin is
						// cleared.
						GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, maxSteerForce * controller.steer, 0);

				}

			
	}
}
