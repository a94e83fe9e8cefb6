using System.IO;
using System.Xml.Serialization;

public static class PMSerializer
{
	// XML as XmlSerializer writes it; a list of providers is an <ArrayOfPMProvider> of <PMProvider> elements
	// whose enum fields hold the member names ("on_idle", "ad").
	public static T Deserialize<T>(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(text))
		{
			return (T)serializer.Deserialize(reader);
		}
	}
}
