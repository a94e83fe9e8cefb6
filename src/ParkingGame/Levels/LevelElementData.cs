using System;
using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// One element of a level file: the element's path (its prefab under LevelElements/, or for a
	/// scenery element its place in the scenery), its pose and its saved parameters.
	/// </summary>
	[Serializable]
	public class LevelElementData
	{
		public string ElementPath;
		public float[] Position = new float[] { 0f, 0f, 0f };
		public float[] Rotation = new float[] { 0f, 0f, 0f };
		public float[] Scale = new float[] { 1f, 1f, 1f };
		public List<LevelParameter> Parameters = new List<LevelParameter>();
	}
}
