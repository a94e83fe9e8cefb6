using UnityEngine;

/// <summary>
/// One element of a SlideList. Its Size is the size set here, or else the size of its collider
/// or renderers.
/// </summary>
public class ListElement : MonoBehaviour
{
	public Vector3 size;

	public Vector3 Size
	{
		get
		{
			if (size != Vector3.zero)
			{
				return size;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				return col.bounds.size;
			}
			return ParkingGame.Util.CalculateObjectBounds(gameObject).size;
		}
	}
}
