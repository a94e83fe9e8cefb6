using UnityEngine;

namespace ParkingGame.UI
{
	/// <summary>
	/// The HUD's navigation display; its minimap shows the traffic around the player.
	/// </summary>
	public class TrafficGPS : MonoBehaviour
	{
		private static TrafficGPS instance;

		public static TrafficGPS Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(TrafficGPS)) as TrafficGPS;
				}
				return instance;
			}
		}

		public Minimap minimap;

		public Minimap Minimap
		{
			get
			{
				if (minimap == null)
				{
					minimap = GetComponentInChildren<Minimap>();
				}
				return minimap;
			}
		}
	}
}
