using System;
using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// A level's rules: the target time in seconds (negative for a level without a time limit) and
	/// extra values keyed by LevelSettingsParameters.
	/// </summary>
	[Serializable]
	public class LevelSettings
	{
		public float TargetTime = 60f;
		public List<LevelParameter> Parameters = new List<LevelParameter>();

		/// <summary>
		/// The extra values, boxed as saved (the time values as float); a view of Parameters, not
		/// saved itself.
		/// </summary>
		[System.Text.Json.Serialization.JsonIgnore]
		[System.Xml.Serialization.XmlIgnore]
		public Dictionary<LevelSettingsParameters, object> LevelParameters
		{
			get
			{
				Dictionary<LevelSettingsParameters, object> result = new Dictionary<LevelSettingsParameters, object>();
				if (Parameters != null)
				{
					foreach (LevelParameter parameter in Parameters)
					{
						result[(LevelSettingsParameters)Enum.Parse(typeof(LevelSettingsParameters), parameter.Key)] = parameter.ToObject();
					}
				}
				return result;
			}
		}

		public void SetParameter(LevelSettingsParameters key, object value)
		{
			if (Parameters == null)
			{
				Parameters = new List<LevelParameter>();
			}
			Parameters.RemoveAll(x => x.Key == key.ToString());
			Parameters.Add(new LevelParameter(key.ToString(), value));
		}

		public LevelSettings Clone()
		{
			LevelSettings clone = new LevelSettings();
			clone.TargetTime = TargetTime;
			if (Parameters != null)
			{
				foreach (LevelParameter parameter in Parameters)
				{
					clone.Parameters.Add(new LevelParameter { Key = parameter.Key, Type = parameter.Type, Value = parameter.Value });
				}
			}
			return clone;
		}
	}
}
