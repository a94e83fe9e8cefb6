using UnityEngine;

/// <summary>
/// Marks out an area around its object (bounds centre relative to the object); the area is drawn
/// as a gizmo.
/// </summary>
public class DrawBounds : MonoBehaviour
{
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	public Color color = Color.green;

	private void OnDrawGizmos()
	{
		ParkingGame.Util.DrawBounds(new Bounds(transform.position + bounds.center, bounds.size), color);
	}
}
