using UnityEngine;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// Turns the objects of each lift floor on or off (floors[i] is floor i), e.g. the barriers and
	/// floor colliders that only belong to the floor the lift stands at.
	/// </summary>
	public class LiftFloorSwitcher : MonoBehaviour
	{
		public GameObject[] floors = new GameObject[0];

		public void SwitchFloor(int floor, bool enabled)
		{
			if (floors != null && floor >= 0 && floor < floors.Length && floors[floor] != null)
			{
				floors[floor].SetActive(enabled);
			}
		}
	}
}
