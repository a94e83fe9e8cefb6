/*
 * Applies a Unity quality level by name from a parameter dictionary, and builds per-device entries
 * that map each configured iOS device type to a quality setting name under the same "quality" key.
 * InitFunctionalityParams fills the inherited localParameters, and SetParameters reads that key
 * back to pick the level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.HUDScaler
{
    public class HookBehaviour : ChangeParametersOnTargetPerformanceBaseClass
    {
        public QualityDeviceChange[] DevicesClass;


        private readonly string qualityParamName = "quality";

        protected override bool SetParameters(Dictionary<string, string> parameters)
        {
            var parameterFound = false;

            string value;
            // Returns true whenever the key is present, even when no quality level has that name,
            // and in that case the quality is left unchanged.
            if (parameters != null && parameters.Count > 0 && parameters.TryGetValue(qualityParamName, out value))
            {
                parameterFound = true;
                var qualityLevels = QualitySettings.names;
                for (int i = 0; i < qualityLevels.Length; i++)
                {
                    // The match is exact and case-sensitive: with names Low, Medium, High and the
                    // value "Medium", level 1 is set.
                    if (qualityLevels[i] == value)
                    {
                        Debug.Log("[ DEV ] >>> : Setting Quality to: " + value);
                        QualitySettings.SetQualityLevel(i);
                        break;
                    }
                }
            }

			return parameterFound;
		}

        protected override void InitFunctionalityParams(Performance.PerformanceFunctionality func)
        {
            // The func argument is not read, so the type is always QUALITY_SETTINGS.
            localParameters = new Performance.DisabledFunctionalityParams();
            localParameters.functionalityType = Performance.PerformanceFunctionality.QUALITY_SETTINGS;

			// With no configured devices, deviceParams stays unassigned.
			if(DevicesClass.Length > 0)
			{
				localParameters.deviceParams = new Performance.DisabledDeviceParam[DevicesClass.Length];
				for (int i = 0; i < DevicesClass.Length; i++)
				{
					localParameters.deviceParams[i] = new Performance.DisabledDeviceParam();
					localParameters.deviceParams[i].deviceIdentifier = DevicesClass[i].deviceType.ToString();
					localParameters.deviceParams[i].parameters = new Dictionary<string, string>();
					localParameters.deviceParams[i].parameters[qualityParamName] = DevicesClass[i].qualitySettingName;
				}
			}
        }

        [System.Serializable]
        public class QualityDeviceChange
        {
            public Performance.iOSDeviceType deviceType;
            public string qualitySettingName;
        }
    }
}
