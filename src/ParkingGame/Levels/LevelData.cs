using System;
using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// A level as stored in Resources/Levels/&lt;GameMode&gt;/&lt;level name&gt; (the Serializer's
	/// format): its settings, where the vehicle starts, the elements to place and the parameters of
	/// scenery elements for this level.
	/// </summary>
	[Serializable]
	public class LevelData
	{
		public string Name;
		public LevelSettings Settings = new LevelSettings();
		public float[] VehiclePosition = new float[] { 0f, 0f, 0f };
		public float[] VehicleRotation = new float[] { 0f, 0f, 0f };
		public List<LevelElementData> Elements = new List<LevelElementData>();
		public List<LevelElementData> NestedElements = new List<LevelElementData>();
	}
}
