using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Places the scenery a level is played in: the prefab Sceneries/&lt;name&gt; from the resources
	/// replaces the scenery loaded before. A scenery that came with the scene itself is used as it
	/// is.
	/// </summary>
	public class SceneryDataManager
	{
		public static readonly string SceneriesPath = "Sceneries/";

		private static SceneryDataManager instance;

		public static SceneryDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SceneryDataManager();
				}
				return instance;
			}
		}

		public string CurrentSceneryName { get; private set; }

		public GameObject CurrentScenery { get; private set; }

		public void LoadScenery(string sceneryName)
		{
			if (CurrentScenery != null)
			{
				Object.Destroy(CurrentScenery);
				CurrentScenery = null;
			}
			CurrentSceneryName = sceneryName;

			if (string.IsNullOrEmpty(sceneryName))
			{
				return;
			}

			GameObject prefab = Resources.Load(SceneriesPath + sceneryName) as GameObject;
			if (prefab == null)
			{
				Debug.LogWarning("Scenery not found: " + SceneriesPath + sceneryName);
				return;
			}

			CurrentScenery = Object.Instantiate(prefab) as GameObject;
			CurrentScenery.name = sceneryName;
		}

		/// <summary>
		/// Every scenery element in the loaded scenes, active or not.
		/// </summary>
		public IEnumerable<NestedLevelElement> GetAllElements()
		{
			List<NestedLevelElement> elements = new List<NestedLevelElement>();
			foreach (Object found in Object.FindObjectsOfType(typeof(NestedLevelElement)))
			{
				elements.Add((NestedLevelElement)found);
			}
			if (CurrentScenery != null)
			{
				foreach (NestedLevelElement element in CurrentScenery.GetComponentsInChildren<NestedLevelElement>(true))
				{
					if (!elements.Contains(element))
					{
						elements.Add(element);
					}
				}
			}
			return elements;
		}
	}
}
