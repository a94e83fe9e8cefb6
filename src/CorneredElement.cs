using UnityEngine;

/// <summary>
/// Keeps a HUD element in a corner of the screen: each frame it is placed at the corner of the
/// GUI camera's view, moved inwards by the margin.
/// </summary>
public class CorneredElement : MonoBehaviour
{
	public Camera guiCamera;
	public bool right;
	public bool top = true;
	public Vector2 margin = Vector2.zero;

	private void LateUpdate()
	{
		Camera cam = guiCamera != null ? guiCamera : Camera.main;
		if (cam == null)
		{
			return;
		}
		Vector3 corner = cam.ViewportToWorldPoint(new Vector3(right ? 1f : 0f, top ? 1f : 0f, transform.position.z - cam.transform.position.z));
		corner.x += right ? -margin.x : margin.x;
		corner.y += top ? -margin.y : margin.y;
		corner.z = transform.position.z;
		transform.position = corner;
	}
}
