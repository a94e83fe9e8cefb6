/*
 * Rotates its object about z to follow the steering input, up to maxRotation degrees either way.
 */
using UnityEngine;

public class SteeringIndicator : MonoBehaviour
{
	private float currentRotation;
	
	public float maxRotation = 30f;
	
	private void Update()
	{
		this.currentRotation = this.GetCurrentRotation();
		if (base.transform.localRotation.eulerAngles.z != this.currentRotation)
		{
			// Uses the negated angle, so a steer of 0.5 with maxRotation 30 gives an angle of 15
			// applied as -15 degrees.
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -this.currentRotation));
		}
	}
	
	private float GetCurrentRotation()
	{

		return this.maxRotation * PlayerInput.Instance.Steer;
	}
}
