/*
 * Reads remote parameters through PluginManager.GetRemoteParameter and turns the returned string
 * into an int array, a bool, an int, a float or plain text. It falls back to null or a caller
 * default when the value is absent or can't be parsed. Each of these readers has an overload that
 * takes a RemoteParamName and uses the enum member's name from ToString as the key. That overload
 * hands off to the string overload, which does the work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class PluginManagerUtil
{
	static readonly string boolTrueValue = "true";

	public static int[] GetRemoteParamIntArray(RemoteParamName remoteParamName)
	{
		return GetRemoteParamIntArray(remoteParamName.ToString());
	}

	public static int[] GetRemoteParamIntArray(string remoteParamName)
	{
		var remoteParamString = GetRemoteParameter(remoteParamName);
		if (!String.IsNullOrEmpty(remoteParamString))
		{
			// Trimming and then splitting on ';' turns "1; 2;x;;3" into "1", " 2", "x", "", "3".
			// Empty and non-numeric entries are dropped, which gives [1, 2, 3].
			var stringArray = remoteParamString.Trim().Split (';');
			var intList = new List<int> ();
			for (var i = 0; i < stringArray.Length; i++) 
			{
				int value;
				if (!string.IsNullOrEmpty (stringArray [i]) && Int32.TryParse (stringArray [i].Trim(), out value)) 
				{
					intList.Add (value);
				}
			}

			return intList.ToArray ();
		}
		// A missing or empty parameter yields null, while a value with no parsable entries, such
		// as ";;", yields an empty array.
		return null;
	}

	public static bool GetRemoteParamBool(RemoteParamName remoteParamName)
	{
		return GetRemoteParamBool(remoteParamName, false);
	}

	public static bool GetRemoteParamBool(RemoteParamName remoteParamName, bool defaultValue)
	{
		return GetRemoteParamBool(remoteParamName.ToString(), defaultValue);
	}

	public static bool GetRemoteParamBool(string remoteParamName, bool defaultValue)
	{
		var remoteParamString = GetRemoteParameter(remoteParamName);

		if (String.IsNullOrEmpty(remoteParamString))
		{
			return defaultValue;
		}

		// Only "true" in any letter case gives true. Any other non-empty value, such as "1" or
		// "yes", gives false rather than the default.
		return string.Equals(remoteParamString, boolTrueValue, StringComparison.OrdinalIgnoreCase);
	}

	public static int GetRemoteParameterInt(RemoteParamName remoteParamName, int defaultValue)
	{
		return GetRemoteParameterInt(remoteParamName.ToString(), defaultValue);
	}

	public static int GetRemoteParameterInt(string remoteParameterName, int defaultValue)
	{
		var remoteParameter = GetRemoteParameter(remoteParameterName);
        int number;
		// A value such as "5.0", or one outside the Int32 range, fails to parse and returns the
		// default instead.
		if (!String.IsNullOrEmpty(remoteParameter) && Int32.TryParse(remoteParameter, out number))
		{
			return number;
		}
		return defaultValue;
	}

	public static float GetRemoteParameterFloat(RemoteParamName remoteParamName, float defaultValue)
	{
		return GetRemoteParameterFloat(remoteParamName.ToString(), defaultValue);
	}

	public static float GetRemoteParameterFloat(string remoteParameterName, float defaultValue)
	{
		var remoteParameter = GetRemoteParameter(remoteParameterName);
		float number;
		// float.TryParse uses the invariant culture, so "1.5" parses the same on every device
		// locale; a failed parse returns the default.
		if (!String.IsNullOrEmpty(remoteParameter) && float.TryParse(remoteParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			return number;
		}

		return defaultValue;
	}

	public static string GetRemoteParameter(RemoteParamName remoteParameterName)
	{
		return GetRemoteParameter(remoteParameterName.ToString());
	}

	public static string GetRemoteParameter(string remoteParameterName)
	{
		return PluginManager.GetRemoteParameter(remoteParameterName);
	}

    public static T[] GetRemoteStructures<T>() where T : new()
    {
        var dummyStructures = new T[] {
            new T()
        };
        return dummyStructures;
    }
}
