using System.Collections.Generic;

namespace Performance
{
	/// <summary>
	/// The parameters one device (named by deviceIdentifier) gets for a functionality.
	/// </summary>
	public class DisabledDeviceParam
	{
		public string deviceIdentifier;
		public Dictionary<string, string> parameters = new Dictionary<string, string>();
	}
}
