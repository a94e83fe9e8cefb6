using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Garage
{
	/// <summary>
	/// Applies vehicle physics settings given as text to the vehicle in the scene. Each line is
	/// "Component.member[.member...] = value", e.g. "Drivetrain.maxPower = 250" or
	/// "Axles.frontAxle.brakeFrictionTorque = 1100": the component of that type on the vehicle
	/// (or below it) gets the value in the named field or property (float, int, bool or text).
	/// Empty lines and lines starting with '#' or "//" are skipped. The trailer text goes to every
	/// trailer the same way.
	/// </summary>
	public static class SettingsLoader
	{
		public static string trailerAppendix = "_trailer";

		public static void LoadCar(string carText, string trailerText)
		{
			Vehicle vehicle = UnityEngine.Object.FindObjectOfType(typeof(Vehicle)) as Vehicle;
			if (vehicle != null && !string.IsNullOrEmpty(carText))
			{
				Apply(vehicle.gameObject, carText);
			}

			if (!string.IsNullOrEmpty(trailerText))
			{
				foreach (UnityEngine.Object trailer in UnityEngine.Object.FindObjectsOfType(typeof(Trailer)))
				{
					Apply(((Trailer)trailer).gameObject, trailerText);
				}
			}
		}

		private static void Apply(GameObject target, string text)
		{
			string[] lines = text.Replace("\r", string.Empty).Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
				{
					continue;
				}

				int equals = line.IndexOf('=');
				if (equals <= 0)
				{
					Debug.LogWarning("SettingsLoader: line " + (i + 1) + " has no value: " + line);
					continue;
				}

				string[] path = line.Substring(0, equals).Trim().Split('.');
				string value = line.Substring(equals + 1).Trim();
				if (path.Length < 2)
				{
					Debug.LogWarning("SettingsLoader: line " + (i + 1) + " names no member: " + line);
					continue;
				}

				Component component = FindComponent(target, path[0]);
				if (component == null)
				{
					Debug.LogWarning("SettingsLoader: no " + path[0] + " on " + target.name);
					continue;
				}
				if (!SetMember(component, path, 1, value))
				{
					Debug.LogWarning("SettingsLoader: cannot set " + line);
				}
			}
		}

		private static Component FindComponent(GameObject target, string typeName)
		{
			foreach (Component component in target.GetComponentsInChildren<Component>(true))
			{
				if (component != null && component.GetType().Name == typeName)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the member path[index...] of owner; nested members are walked through, and a value
		/// type on the way is written back to its owner.
		/// </summary>
		private static bool SetMember(object owner, string[] path, int index, string value)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			Type type = owner.GetType();
			FieldInfo field = type.GetField(path[index], flags);
			PropertyInfo property = field == null ? type.GetProperty(path[index], flags) : null;
			if (field == null && (property == null || !property.CanRead))
			{
				return false;
			}

			Type memberType = field != null ? field.FieldType : property.PropertyType;
			object memberValue;
			if (index == path.Length - 1)
			{
				if (!TryParse(value, memberType, out memberValue))
				{
					return false;
				}
			}
			else
			{
				memberValue = field != null ? field.GetValue(owner) : property.GetValue(owner, null);
				if (memberValue == null || !SetMember(memberValue, path, index + 1, value))
				{
					return false;
				}
			}

			if (field != null)
			{
				field.SetValue(owner, memberValue);
			}
			else if (property.CanWrite)
			{
				property.SetValue(owner, memberValue, null);
			}
			else if (index == path.Length - 1 || memberType.IsValueType)
			{
				return false;
			}
			return true;
		}

		private static bool TryParse(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(float))
			{
				float number;
				if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					value = number;
				}
			}
			else if (type == typeof(int))
			{
				int number;
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					value = number;
				}
			}
			else if (type == typeof(bool))
			{
				bool flag;
				if (bool.TryParse(text, out flag))
				{
					value = flag;
				}
			}
			else if (type == typeof(string))
			{
				value = text;
			}
			else if (type.IsEnum && Enum.IsDefined(type, text))
			{
				value = Enum.Parse(type, text);
			}
			return value != null;
		}
	}
}
