using UnityEngine;

/// <summary>
/// The world bounds a GUI element occupies: a fixed size around the object when one is set,
/// otherwise its collider's bounds, otherwise the bounds of its renderers.
/// </summary>
public class BoundsObject : MonoBehaviour
{
	public Vector3 size;
	public Vector3 offset;

	public Bounds Bounds
	{
		get
		{
			if (size != Vector3.zero)
			{
				return new Bounds(transform.position + offset, Vector3.Scale(size, transform.lossyScale));
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				return col.bounds;
			}
			return ParkingGame.Util.CalculateObjectBounds(gameObject);
		}
	}
}
