using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public static class PMSerializer
{
	// XML as XmlSerializer writes it; a list of providers is an <ArrayOfPMProvider> of <PMProvider> elements
	// whose enum fields hold the member names ("on_idle", "ad").
	public static T Deserialize<T>(string text)
	{
		// A List<X> is read as the X[] it shares its XML with, so the serializer's generated code
		// belongs with X (a game loaded in an unloadable context can't be read through List<X>).
		Type type = typeof(T);
		bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		XmlSerializer serializer = new XmlSerializer(list ? type.GetGenericArguments()[0].MakeArrayType() : type);
		using (StringReader reader = new StringReader(text))
		{
			object result = serializer.Deserialize(reader);
			return list ? (T)Activator.CreateInstance(type, result) : (T)result;
		}
	}
}
