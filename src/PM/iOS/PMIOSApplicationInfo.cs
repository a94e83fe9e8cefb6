using UnityEngine;

namespace PM.iOS
{
	public static class PMIOSApplicationInfo
	{
		public static event AdAction RegisteredAppsUpdatedEvent;

		// The list of registered apps is read by the iOS side only; elsewhere there is nothing to wait for.
		public static bool RegisteredAppsUpdated
		{
			get { return Application.platform != RuntimePlatform.IPhonePlayer; }
		}
	}
}
