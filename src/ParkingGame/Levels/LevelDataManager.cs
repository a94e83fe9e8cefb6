using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Reads levels and builds them. A level is the text resource Levels/&lt;GameMode&gt;/&lt;level
	/// name&gt; holding a LevelData in the Serializer's format. Loading it places each element (the
	/// prefab LevelElements/&lt;element path&gt;) with its pose and parameters, gives the scenery
	/// elements their parameters and puts the vehicle (the prefab Vehicles/&lt;VehicleType&gt;) at the
	/// start.
	/// </summary>
	public class LevelDataManager
	{
		public static readonly string LevelsPath = "Levels/";
		public static readonly string ElementsPath = "LevelElements/";
		public static readonly string VehiclesPath = "Vehicles/";

		private static LevelDataManager instance;

		public static LevelDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelDataManager();
				}
				return instance;
			}
		}

		private readonly Dictionary<GameMode, string[]> levelLists = new Dictionary<GameMode, string[]>();
		private readonly List<GameObject> levelObjects = new List<GameObject>();
		private VehicleType vehicleType;

		public LevelData LastLoadedLevelData { get; private set; }

		/// <summary>
		/// The root of the spawned vehicle (a level element holding the Vehicle and its trailers).
		/// </summary>
		public GameObject VehicleObject { get; private set; }

		/// <summary>
		/// The level names of a mode in play order (ordinal order of the names, e.g. level01,
		/// level02...); empty when the mode has no levels.
		/// </summary>
		public string[] GetLevelList(GameMode gameMode)
		{
			string[] levels;
			if (!levelLists.TryGetValue(gameMode, out levels))
			{
				levels = Resources.LoadAll(LevelsPath + gameMode, typeof(TextAsset))
					.Select(x => x.name)
					.Distinct()
					.OrderBy(x => x, StringComparer.Ordinal)
					.ToArray();
				levelLists[gameMode] = levels;
			}
			return levels;
		}

		public LevelData ReadLevelData(string levelName, GameMode gameMode)
		{
			TextAsset asset = Resources.Load(LevelsPath + gameMode + "/" + levelName) as TextAsset;
			if (asset == null)
			{
				Debug.LogError("Level not found: " + LevelsPath + gameMode + "/" + levelName);
				return null;
			}

			LevelData levelData = Serializer.Deserialize<LevelData>(asset.bytes);
			if (levelData != null && string.IsNullOrEmpty(levelData.Name))
			{
				levelData.Name = levelName;
			}
			return levelData;
		}

		public void LoadLevel(string levelName, GameMode gameMode, VehicleType vehicleType)
		{
			LevelData levelData = ReadLevelData(levelName, gameMode);
			if (levelData == null)
			{
				return;
			}

			this.vehicleType = vehicleType;
			BuildLevel(levelData);
		}

		/// <summary>
		/// Builds a level that was read elsewhere, with the vehicle chosen in the game settings.
		/// </summary>
		public void LoadLevel(LevelData levelData)
		{
			if (levelData == null)
			{
				return;
			}

			vehicleType = Settings.GameSettings.Instance.levelSettings.VehicleType;
			BuildLevel(levelData);
		}

		public void DestroyVehicle()
		{
			if (VehicleObject != null)
			{
				UnityEngine.Object.Destroy(VehicleObject);
			}
			VehicleObject = null;
		}

		/// <summary>
		/// Puts a new vehicle at the level's start; returns it, or null when no level is loaded.
		/// </summary>
		public object ReloadVehicle()
		{
			if (LastLoadedLevelData == null)
			{
				return null;
			}

			DestroyVehicle();
			return SpawnVehicle(LastLoadedLevelData);
		}

		/// <summary>
		/// Makes level data from the elements that exist now: their pose and the parameters they
		/// write, with the given settings and vehicle start.
		/// </summary>
		public LevelData CaptureLevel(string levelName, LevelSettings settings, Vector3 vehiclePosition, Vector3 vehicleRotation)
		{
			LevelData levelData = new LevelData();
			levelData.Name = levelName;
			levelData.Settings = settings != null ? settings.Clone() : new LevelSettings();
			levelData.VehiclePosition = ToArray(vehiclePosition);
			levelData.VehicleRotation = ToArray(vehicleRotation);

			foreach (LevelElement element in LevelElementManager.Instance.Elements)
			{
				if (string.IsNullOrEmpty(element.elementPath) || element.gameObject == VehicleObject)
				{
					continue;
				}
				LevelElementData data = new LevelElementData();
				data.ElementPath = element.elementPath;
				data.Position = ToArray(element.transform.position);
				data.Rotation = ToArray(element.transform.eulerAngles);
				data.Scale = ToArray(element.transform.localScale);
				data.Parameters = LevelParameter.FromDictionary(element.SaveParameters());
				levelData.Elements.Add(data);
			}

			foreach (NestedLevelElement nested in SceneryDataManager.Instance.GetAllElements())
			{
				Dictionary<object, object> parameters = nested.SaveParameters();
				if (parameters != null && parameters.Count > 0)
				{
					LevelElementData data = new LevelElementData();
					data.ElementPath = nested.ElementID;
					data.Parameters = LevelParameter.FromDictionary(parameters);
					levelData.NestedElements.Add(data);
				}
			}
			return levelData;
		}

		private void BuildLevel(LevelData levelData)
		{
			ClearLevel();

			if (levelData.Elements != null)
			{
				foreach (LevelElementData data in levelData.Elements)
				{
					SpawnElement(data);
				}
			}

			if (levelData.NestedElements != null && levelData.NestedElements.Count > 0)
			{
				Dictionary<string, NestedLevelElement> nestedElements = new Dictionary<string, NestedLevelElement>();
				foreach (NestedLevelElement nested in SceneryDataManager.Instance.GetAllElements())
				{
					nestedElements[nested.ElementID] = nested;
				}
				foreach (LevelElementData data in levelData.NestedElements)
				{
					NestedLevelElement nested;
					if (nestedElements.TryGetValue(data.ElementPath, out nested))
					{
						nested.LoadParameters(LevelParameter.ToDictionary(data.Parameters));
					}
					else
					{
						Debug.LogWarning("Scenery element not found: " + data.ElementPath);
					}
				}
			}

			LastLoadedLevelData = levelData;
			SpawnVehicle(levelData);
		}

		private void ClearLevel()
		{
			foreach (GameObject levelObject in levelObjects)
			{
				if (levelObject != null)
				{
					UnityEngine.Object.Destroy(levelObject);
				}
			}
			levelObjects.Clear();
			DestroyVehicle();
		}

		private LevelElement SpawnElement(LevelElementData data)
		{
			GameObject prefab = Resources.Load(ElementsPath + data.ElementPath) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("Level element not found: " + ElementsPath + data.ElementPath);
				return null;
			}

			GameObject elementObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			levelObjects.Add(elementObject);
			SetPose(elementObject.transform, data.Position, data.Rotation, data.Scale);

			LevelElement element = elementObject.GetComponent<LevelElement>();
			if (element == null)
			{
				element = elementObject.AddComponent<LevelElement>();
			}
			element.elementPath = data.ElementPath;
			element.StoreDefaultTransform();
			element.LoadParameters(LevelParameter.ToDictionary(data.Parameters));
			return element;
		}

		private GameObject SpawnVehicle(LevelData levelData)
		{
			string path = VehiclesPath + vehicleType;
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("Vehicle not found: " + path);
				return null;
			}

			// The vehicle is kept under a level element, which the game measures it from.
			GameObject rootObject = new GameObject("Vehicle_" + vehicleType);
			LevelElement root = rootObject.AddComponent<LevelElement>();
			GameObject vehicleObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			vehicleObject.transform.parent = rootObject.transform;
			vehicleObject.transform.localPosition = Vector3.zero;
			vehicleObject.transform.localRotation = Quaternion.identity;
			vehicleObject = rootObject;
			root.elementPath = path;
			SetPose(vehicleObject.transform, levelData.VehiclePosition, levelData.VehicleRotation, null);
			root.StoreDefaultTransform();

			VehicleObject = vehicleObject;
			return vehicleObject;
		}

		private static void SetPose(Transform target, float[] position, float[] rotation, float[] scale)
		{
			if (position != null && position.Length >= 3)
			{
				target.position = new Vector3(position[0], position[1], position[2]);
			}
			if (rotation != null && rotation.Length >= 3)
			{
				target.rotation = Quaternion.Euler(rotation[0], rotation[1], rotation[2]);
			}
			if (scale != null && scale.Length >= 3)
			{
				target.localScale = new Vector3(scale[0], scale[1], scale[2]);
			}
		}

		private static float[] ToArray(Vector3 value)
		{
			return new float[] { value.x, value.y, value.z };
		}
	}
}
