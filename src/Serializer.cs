/*
 * JSON work shares one options object built once when the type is first used; both readers return
 * default(T) without logging on null or empty input, and log a warning and return default(T) when
 * reading throws. JSON input may start with a UTF-8 byte order mark, which is dropped first; the
 * XML pair builds a new XmlSerializer for each call.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Turns data objects into bytes and back: Serialize gives UTF-8 JSON of the public fields and
/// settable properties (enums by name), SerializeXML gives the XmlSerializer form. Data that cannot
/// be read gives default(T).
/// </summary>
public static class Serializer
{
	private static readonly JsonSerializerOptions options = CreateOptions();

	private static JsonSerializerOptions CreateOptions()
	{
		JsonSerializerOptions jsonOptions = new JsonSerializerOptions();
		// Public fields are written and read; readonly fields and get-only properties are left
		// out.
		jsonOptions.IncludeFields = true;
		jsonOptions.IgnoreReadOnlyFields = true;
		jsonOptions.IgnoreReadOnlyProperties = true;
		// NaN and infinities go out and come back as the JSON strings "NaN", "Infinity" and
		// "-Infinity".
		jsonOptions.NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals;
		// Enums are stored by name, so renaming a member makes old data fail to read.
		jsonOptions.Converters.Add(new JsonStringEnumConverter());
		jsonOptions.WriteIndented = true;
		return jsonOptions;
	}

	public static byte[] Serialize<T>(T toSerialize)
	{
		return JsonSerializer.SerializeToUtf8Bytes(toSerialize, options);
	}

	public static T Deserialize<T>(byte[] serializedData)
	{
		if (serializedData == null || serializedData.Length == 0)
		{
			return default(T);
		}
		try
		{
			return JsonSerializer.Deserialize<T>(WithoutByteOrderMark(serializedData), options);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("Serializer: cannot read " + typeof(T).Name + ": " + e.Message);
			return default(T);
		}
	}

	public static byte[] SerializeXML<T>(T toSerialize)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			new XmlSerializer(typeof(T)).Serialize(stream, toSerialize);
			return stream.ToArray();
		}
	}

	public static T DeserializeXML<T>(byte[] serializedData)
	{
		if (serializedData == null || serializedData.Length == 0)
		{
			return default(T);
		}
		try
		{
			using (MemoryStream stream = new MemoryStream(serializedData))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("Serializer: cannot read XML " + typeof(T).Name + ": " + e.Message);
			return default(T);
		}
	}

	private static ReadOnlySpan<byte> WithoutByteOrderMark(byte[] data)
	{
		// For data starting EF BB BF 7B, the span starts at the 7B.
		if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
		{
			return new ReadOnlySpan<byte>(data, 3, data.Length - 3);
		}
		return data;
	}
}
