/*
 * Plain data holder for ad system and URI strings, impression strings keyed by integer, and a list
 * of creatives.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValintaMusicStreaming{
	public class VWrapper{

		public string AdSystem;
		public string VASTAdTagURI;
		public string ErrorURI;

		public Dictionary<int,string> Impressions=new Dictionary<int,string>();

		public List<VCreative> Creatives=new List<VCreative>();
	}
}
