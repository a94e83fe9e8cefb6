/*
 * Each physics step moves the camera toward a point height above and distance behind (or ahead of)
 * the target in its local space. It then aims at the target using the target's up vector.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
	public Transform target;

	public float distance = 6f;

	public float height = 6f;

	public float damping = 5f;

	public bool smoothRotation = true;

	public bool followBehind = true;

	public float rotationDamping = 10f;

	private void FixedUpdate()
	{
		Vector3 targetPosition;
		if (followBehind)
		{
			targetPosition = target.TransformPoint(0f, height, 0f - distance);
		}
		else
		{
			targetPosition = target.TransformPoint(0f, height, distance);
		}
		// The lerp factor is deltaTime times damping. With a 0.02 step and damping 5 it is 0.1, so
		// each step covers a tenth of the remaining gap.
		base.transform.position = Vector3.Lerp(base.transform.position, targetPosition, Time.deltaTime * damping);
		base.transform.LookAt(new Vector3(target.position.x, target.position.y, target.position.z), target.up);
	}
}
