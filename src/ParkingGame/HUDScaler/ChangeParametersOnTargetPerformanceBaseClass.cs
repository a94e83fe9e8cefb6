using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.HUDScaler
{
	/// <summary>
	/// Tunes something for the device the game runs on: a subclass lists parameters per device for
	/// its functionality (InitFunctionalityParams), and on Start the entry of this device, found by
	/// its iOS model or its performance class, is handed to SetParameters.
	/// </summary>
	public abstract class ChangeParametersOnTargetPerformanceBaseClass : MonoBehaviour
	{
		public Performance.PerformanceFunctionality functionality = Performance.PerformanceFunctionality.QUALITY_SETTINGS;

		protected Performance.DisabledFunctionalityParams localParameters;

		protected abstract bool SetParameters(Dictionary<string, string> parameters);

		protected abstract void InitFunctionalityParams(Performance.PerformanceFunctionality func);

		protected virtual void Start()
		{
			InitFunctionalityParams(functionality);
			ApplyDeviceParameters();
		}

		/// <summary>
		/// Applies the parameters listed for this device; returns whether any were applied.
		/// </summary>
		private bool ApplyDeviceParameters()
		{
			if (localParameters == null || localParameters.deviceParams == null)
			{
				return false;
			}

			string deviceType = GetDeviceType().ToString();
			string performanceClass = Performance.DevicePerformance.Instance.PerformanceClass.ToString();
			foreach (Performance.DisabledDeviceParam deviceParam in localParameters.deviceParams)
			{
				if (deviceParam != null && (deviceParam.deviceIdentifier == deviceType || deviceParam.deviceIdentifier == performanceClass))
				{
					return SetParameters(deviceParam.parameters);
				}
			}
			return false;
		}

		/// <summary>
		/// The iOS model of this device, Unknown on other devices.
		/// </summary>
		private static Performance.iOSDeviceType GetDeviceType()
		{
			string model = (SystemInfo.deviceModel ?? string.Empty).Replace(" ", string.Empty);
			Performance.iOSDeviceType deviceType;
			if (Enum.TryParse(model, true, out deviceType) && Enum.IsDefined(typeof(Performance.iOSDeviceType), deviceType))
			{
				return deviceType;
			}
			return Performance.iOSDeviceType.Unknown;
		}
	}
}
