using UnityEngine;

namespace Garage
{
	/// <summary>
	/// The paint colours offered in the garage; colour id i is colors[i], id 0 being the vehicle's
	/// own colour.
	/// </summary>
	public class GarageColorsList : MonoBehaviour
	{
		private static GarageColorsList instance;

		public static GarageColorsList Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(GarageColorsList)) as GarageColorsList;
					if (instance == null)
					{
						instance = new GameObject("GarageColorsList").AddComponent<GarageColorsList>();
					}
				}
				return instance;
			}
		}

		public Color[] colors = new Color[]
		{
			Color.white,
			Color.red,
			Color.blue,
			Color.green,
			Color.yellow,
			Color.black,
			new Color(0.75f, 0.75f, 0.75f),
			new Color(1f, 0.5f, 0f)
		};

		/// <summary>
		/// The colour of the id; an id outside the list gives the first colour.
		/// </summary>
		public Color GetColor(int id)
		{
			if (colors == null || colors.Length == 0)
			{
				return Color.white;
			}
			if (id < 0 || id >= colors.Length)
			{
				return colors[0];
			}
			return colors[id];
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
