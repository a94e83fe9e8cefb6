using System;
using UnityEngine;

/// <summary>
/// A trailer of the player's vehicle; index orders the trailers from the cab back. Like the
/// vehicle it reports driving into a parking spot, with its index.
/// </summary>
public class Trailer : MonoBehaviour
{
	public int index;
	public float maxApproachAngle = 90f;

	public event Action<Transform, int> EndGameTriggerEntered;

	/// <summary>
	/// Whether the trailer entered the last parking spot facing the spot's direction.
	/// </summary>
	public bool CorrectApproachAngle { get; private set; }

	private void Awake()
	{
		CorrectApproachAngle = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		Transform spot = Vehicle.GetParkingSpot(other);
		if (spot != null)
		{
			CorrectApproachAngle = Vector3.Angle(transform.forward, spot.forward) < maxApproachAngle;
			if (EndGameTriggerEntered != null)
			{
				EndGameTriggerEntered(spot, index);
			}
		}
	}
}
