/*
 * Computes this object's bounds once at Start, also in edit mode.
 */
using ParkingGame;
using UnityEngine;

[ExecuteInEditMode]
public class CalculateBoundsUpdate : MonoBehaviour
{
	public Bounds bounds;

	private void Start()
	{
		bounds = Util.CalculateObjectBounds(base.gameObject);
	}

	private void Update()
	{
	}
}
