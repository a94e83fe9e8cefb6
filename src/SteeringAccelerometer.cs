/*
 * Each frame, turns tilt along x into a steering value: the fourth power of the tilt with its sign
 * kept, scaled by 36 and a sensitivity factor, then clamped to -1 to 1.
 */
using UnityEngine;

public class SteeringAccelerometer : InputControll
{
	
	private float targetValue;
	
	private float input;
	
	private void Update()
	{

		this.input = Input.acceleration.x;
		
		float sensitivityOffset;
		if(PlayerInput.Instance.SteeringSensitivity != 0)
		{
			// Divides sensitivity by the configured range and subtracts 0.5. A sensitivity of zero
			// uses 0.5 directly.
			sensitivityOffset = PlayerInput.Instance.SteeringSensitivity / ((PlayerInput.maxSteerSensitivity - PlayerInput.minSteerSensitivity)) - 0.5f;
		}
		else
		{
			sensitivityOffset = 0.5f;
		}
		// With sensitivityOffset 0.5, a tilt of 0.3 gives 0.0081 * 36 * 1.075 ≈ 0.31.
		this.targetValue = Mathf.Clamp(Mathf.Sign(this.input) * this.input * this.input * this.input * this.input * 36f * (1f + sensitivityOffset * 0.15f), -1f, 1f);
		if (this.Value != this.targetValue)
		{
			this.Value = this.targetValue;
		}
	}
}
