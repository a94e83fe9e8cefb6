/*
 * Serializable data that pairs a device name with profile names and their ProfileState values.
 */
using UnityEngine;

namespace InputManagement
{
    [System.Serializable]
	public class AlternativeDeviceProfiles
	{
		public string deviceName;
		public AlternativeProfileConfiguration[] deviceProfilesConfiguration;
	}

	[System.Serializable]
	public class AlternativeProfileConfiguration
	{
		public ProfileState profileState;

		public string profileName;
	}
}
