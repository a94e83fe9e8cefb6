using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// An element that is part of a scenery rather than placed by the level file. A level can still
	/// give it parameters, found by the element's path inside the scenery (ElementID).
	/// </summary>
	public class NestedLevelElement : LevelElementBase
	{
		/// <summary>
		/// The names from the scenery's root down to this object, joined with '/'.
		/// </summary>
		public string ElementID
		{
			get
			{
				string id = name;
				for (Transform parent = transform.parent; parent != null; parent = parent.parent)
				{
					id = parent.name + "/" + id;
				}
				return id;
			}
		}
	}
}
