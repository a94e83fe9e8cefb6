using System;
using UnityEngine;
using ValvitixExtension;

namespace Performance
{
	/// <summary>
	/// The device's performance class, first judged from its memory and processor count, later set
	/// by the player or the quality manager; the class decides the quality level used.
	/// </summary>
	public class DevicePerformance
	{
		private const int slowMemorySize = 1400;
		private const int mediumMemorySize = 2200;
		private const int fastProcessorCount = 4;

		private static DevicePerformance instance;

		public static DevicePerformance Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DevicePerformance();
					instance.Initialize();
				}
				return instance;
			}
		}

		public event Action PerformanceInitialized;

		public event Action PerformanceClassChanged;

		public bool IsInitialized { get; private set; }

		public DevicePerformanceClass PerformanceClass { get; private set; }

		private void Initialize()
		{
			PerformanceClass = DetectPerformanceClass();
			IsInitialized = true;
			if (PerformanceInitialized != null)
			{
				PerformanceInitialized();
			}
		}

		private static DevicePerformanceClass DetectPerformanceClass()
		{
			if (SystemInfo.systemMemorySize < slowMemorySize)
			{
				return DevicePerformanceClass.Slow;
			}
			if (SystemInfo.systemMemorySize < mediumMemorySize)
			{
				return DevicePerformanceClass.Medium_Slow;
			}
			if (SystemInfo.processorCount < fastProcessorCount)
			{
				return DevicePerformanceClass.Medium_Fast;
			}
			return DevicePerformanceClass.Fast;
		}

		public void SetPerformanceClass(DevicePerformanceClass performanceClass)
		{
			if (PerformanceClass == performanceClass)
			{
				return;
			}
			PerformanceClass = performanceClass;
			SetShaders();
			if (PerformanceClassChanged != null)
			{
				PerformanceClassChanged();
			}
		}

		/// <summary>
		/// True when this class is the given one or a slower one.
		/// </summary>
		public bool ClassSlowerEqual(DevicePerformanceClass performanceClass)
		{
			return PerformanceClass <= performanceClass;
		}

		/// <summary>
		/// Applies the quality level (shaders, lights, shadows) of the current class.
		/// </summary>
		public void SetShaders()
		{
			QualitySettings.SetQualityLevel((int)PerformanceClass);
		}

		/// <summary>
		/// A feature is off on the devices the remote parameter "&lt;FEATURE&gt;_DISABLED_DEVICES" lists,
		/// ';'-separated, by model (e.g. "GT-I9100") or by class (e.g. "Slow").
		/// </summary>
		public bool IsFunctionalityDisabledOnDevice(PerformanceFunctionality functionality)
		{
			string parameter = PluginManager.GetRemoteParameter(functionality + "_DISABLED_DEVICES");
			if (string.IsNullOrEmpty(parameter))
			{
				return false;
			}
			string[] devices = parameter.SplitWithoutEmpty(';');
			for (int i = 0; i < devices.Length; i++)
			{
				string device = devices[i].Trim();
				if (device == SystemInfo.deviceModel || device == PerformanceClass.ToString())
				{
					return true;
				}
			}
			return false;
		}
	}
}
