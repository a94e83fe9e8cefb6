/*
 * Reads a dynamic dpad on the same GameObject each frame and copies its two axes into two
 * InputControll components, which Start creates. Any axis value within 0.1 of zero is written as
 * zero. The object also turns smoothly toward its direction of movement. When a separate rotation
 * dpad is assigned, that dpad sets the facing instead. Start must run before Update, because the
 * array of controls is built there.
 */
using UnityEngine;

public class CyclicController : MonoBehaviour
{
    /// <summary>
    /// Index 0 receives the dpad's y axis and index 1 its x axis.
    /// </summary>
    private InputControll[] inputControll;

    public Camera mainCamera;
    public DynamicDpad rotationDpad;

    public float cameraHeight = 10f,
                 movementSpeed = 10f,
                 turnSpeed = 10f;


    private DynamicDpad dpad;
    private CharacterController controller;

    void Start()
    {
        dpad = gameObject.GetComponent<DynamicDpad>();
        inputControll = new InputControll[2];
        for (int i = 0; i < inputControll.Length; i++)
        {
            inputControll[i] = gameObject.AddComponent<InputControll>();
        }

        inputControll[0].name = "CyclicUpDown";
        inputControll[1].name = "CyclicLeftRight";
    }


    void Update()
    {
        float deltaTime = Time.deltaTime;

        // movement (use dpad's input)
        if (dpad != null)
		{
			Vector3 movement = new 	Vector3(dpad.Axes.x * movementSpeed * deltaTime, 0, 
			                            dpad.Axes.y * movementSpeed * deltaTime);

            // While no HeliController instance exists, the method returns here, so both axis
            // writes and both rotation blocks are skipped for that frame.
            if (HeliController.Instance == null)
            {
                return;
            }

            // This is a dead zone. For example, x = 0.05 writes 0 and x = -0.3 writes -0.3, so
            // values past the threshold pass through unscaled.
            if (dpad.Axes.x > 0.1f)
                inputControll[1].Value = dpad.Axes.x;
            else if (dpad.Axes.x < -0.1f)
                inputControll[1].Value = dpad.Axes.x;
            else
                inputControll[1].Value = 0f;


            if (dpad.Axes.y > 0.1f)
                inputControll[0].Value = dpad.Axes.y;
            else if (dpad.Axes.y < -0.1f)
                inputControll[0].Value = dpad.Axes.y;
            else
                inputControll[0].Value = 0f;

#region AUTO - ROTATION

			// rotation while moving (if we don't have a separate rotation dpad)
			if (movement.sqrMagnitude != 0 && rotationDpad == null)
			{
				// Movement is non-zero here, so LookRotation gets a usable forward vector, and its
				// y of 0 keeps the turn around the vertical axis.
				Quaternion newRotaion = Quaternion.LookRotation(movement);
				// The interpolation factor is deltaTime * turnSpeed, so at 60 fps with turnSpeed
				// 10 each frame covers about a sixth of the remaining angle.
				transform.rotation = Quaternion.Slerp(transform.rotation, newRotaion, deltaTime * turnSpeed);
            }
#endregion
        }

		// rotation only (using the optional rotation dpad)
		if (rotationDpad != null && rotationDpad.HasNonZeroInput)
		{
			// The dpad's 2D input maps onto the XZ plane, and the HasNonZeroInput check keeps a
			// zero vector out of LookRotation.
			Vector3 rotation = new Vector3(rotationDpad.Axes.x, 0, rotationDpad.Axes.y);
			Quaternion newRotaion = Quaternion.LookRotation(rotation);
			transform.rotation = Quaternion.Slerp(transform.rotation, newRotaion, deltaTime * turnSpeed);
		}
	}
}
