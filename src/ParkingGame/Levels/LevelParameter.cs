/*
 * Turns boxed values into key, type-name and text triples and back: the constructor writes a
 * value, ToObject reads it, and FromDictionary and ToDictionary do this for a whole parameter
 * dictionary. Numbers use the invariant culture, so the text reads the same on any locale. An enum
 * is saved under its full type name, which ToObject looks up again across the loaded assemblies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ParkingGame.Levels
{
	/// <summary>
	/// One saved parameter of a level element or level settings: key, value type and value as text,
	/// so that a level file brings back the same boxed values the elements wrote (int, float, bool,
	/// string, float[], int[] or an enum given by its type name).
	/// </summary>
	[Serializable]
	public class LevelParameter
	{
		public string Key;
		public string Type;
		public string Value;

		public LevelParameter()
		{
		}

		public LevelParameter(string key, object value)
		{
			Key = key;
			if (value == null)
			{
				Type = "null";
				Value = string.Empty;
			}
			else if (value is int)
			{
				Type = "int";
				Value = ((int)value).ToString(CultureInfo.InvariantCulture);
			}
			else if (value is float)
			{
				Type = "float";
				// The "R" format keeps enough digits that parsing the text gives back the same
				// float.
				Value = ((float)value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (value is double)
			{
				// A double is narrowed to float and saved as "float", so it comes back as a float,
				// not a double.
				Type = "float";
				Value = ((float)(double)value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (value is bool)
			{
				Type = "bool";
				Value = (bool)value ? "true" : "false";
			}
			else if (value is string)
			{
				Type = "string";
				Value = (string)value;
			}
			else if (value is float[])
			{
				Type = "float[]";
				Value = string.Join(" ", ((float[])value).Select(x => x.ToString("R", CultureInfo.InvariantCulture)).ToArray());
			}
			else if (value is int[])
			{
				Type = "int[]";
				Value = string.Join(" ", ((int[])value).Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray());
			}
			else if (value is Enum)
			{
				// The type is stored as the enum's full name and the value as its member name;
				// ToObject relies on FindEnum to resolve that name.
				Type = value.GetType().FullName;
				Value = value.ToString();
			}
			else
			{
				// Any other type, such as a double[] or a Vector3, throws, and FromDictionary then
				// fails for the whole dictionary.
				throw new ArgumentException("Level parameter '" + key + "' has a type that cannot be saved: " + value.GetType());
			}
		}

		/// <summary>
		/// The value boxed as the type it was saved with. An enum whose type is unknown gives its
		/// number as int.
		/// </summary>
		public object ToObject()
		{
			switch (Type)
			{
				case "null":
					return null;
				case "int":
					return int.Parse(Value, CultureInfo.InvariantCulture);
				case "float":
					return float.Parse(Value, CultureInfo.InvariantCulture);
				case "bool":
					return bool.Parse(Value);
				case "string":
					return Value ?? string.Empty;
				case "float[]":
					return Split(Value).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				case "int[]":
					return Split(Value).Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			}

			// Every type name not matched above is treated as an enum type name.
			Type enumType = FindEnum(Type);
			if (enumType != null)
			{
				return Enum.Parse(enumType, Value);
			}
			int number;
			// Only numeric text such as "3" gets through here; a member name like "Hard" fails
			// TryParse and reaches the exception.
			if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			throw new FormatException("Level parameter '" + Key + "' has an unknown type: " + Type);
		}

		public static List<LevelParameter> FromDictionary(Dictionary<object, object> parameters)
		{
			List<LevelParameter> list = new List<LevelParameter>();
			if (parameters != null)
			{
				foreach (KeyValuePair<object, object> pair in parameters)
				{
					// Keys are saved through ToString, so an enum key comes back from ToDictionary
					// as its name string, not as the enum.
					list.Add(new LevelParameter(pair.Key.ToString(), pair.Value));
				}
			}
			return list;
		}

		public static Dictionary<object, object> ToDictionary(List<LevelParameter> parameters)
		{
			Dictionary<object, object> dictionary = new Dictionary<object, object>();
			if (parameters != null)
			{
				foreach (LevelParameter parameter in parameters)
				{
					// A key given twice keeps its last value.
					dictionary[parameter.Key] = parameter.ToObject();
				}
			}
			return dictionary;
		}

		private static string[] Split(string text)
		{
			// Spaces, commas and semicolons all separate items and empty items are dropped: "1,
			// 2;3" gives three parts, and null gives none.
			return (text ?? string.Empty).Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static Type FindEnum(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			// Type.GetType resolves a plain full name only in the calling assembly and mscorlib,
			// so every loaded assembly is searched next.
			Type type = System.Type.GetType(typeName);
			if (type == null)
			{
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(typeName);
					if (type != null)
					{
						break;
					}
				}
			}
			// A type that exists but is not an enum counts as not found.
			return type != null && type.IsEnum ? type : null;
		}
	}
}
