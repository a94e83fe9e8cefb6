/*
 * Turns property-list XML text into a flat string map: the text is loaded into an XmlDocument, the
 * top dict is found, and LoadPlist pairs each key element with the element after it, converting
 * values through Value, which calls itself for array items.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

public static class PlistSimpleReader
{
	// Reads the top <dict> of a plist: strings and numbers as written, <true/>/<false/> as "TRUE"/"FALSE",
	// arrays as their values joined with ','. Nested dictionaries are skipped.
	public static Dictionary<string, string> LoadPlist(string text)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		XmlReaderSettings settings = new XmlReaderSettings();
		// Ignoring the DTD lets the DOCTYPE line of a plist load without error, and with no
		// resolver nothing outside the text is fetched.
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
		{
			document.Load(reader);
		}

		XmlNode dict = document.SelectSingleNode("/plist/dict") ?? document.SelectSingleNode("/dict");
		if (dict == null)
		{
			return result;
		}

		string key = null;
		foreach (XmlNode node in dict.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (node.Name == "key")
			{
				key = node.InnerText;
				continue;
			}
			// A value with no key before it is skipped.
			if (key == null)
			{
				continue;
			}
			string value = Value(node);
			if (value != null)
			{
				result[key] = value;
			}
			// Clearing the key makes each key take one value; a repeated key keeps its last value,
			// and a dict value drops its key.
			key = null;
		}
		return result;
	}

	private static string Value(XmlNode node)
	{
		switch (node.Name)
		{
			case "true":
				return "TRUE";
			case "false":
				return "FALSE";
			case "array":
				List<string> values = new List<string>();
				foreach (XmlNode item in node.ChildNodes)
				{
					if (item.NodeType == XmlNodeType.Element && Value(item) != null)
					{
						values.Add(Value(item));
					}
				}
				return string.Join(",", values.ToArray());
			case "dict":
				return null;
			default:
				return node.InnerText;
		}
	}
}
