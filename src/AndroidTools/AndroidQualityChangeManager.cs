/*
 * Settles the device's graphics quality once two independent sources are ready. DevicePerformance
 * supplies the performance class and prompts reading or choosing the saved quality; PluginManager
 * supplies remote tuning parameters. Init registers for whichever is not ready yet, and each
 * handler sets its own flag and calls PartInitialized. Only when both flags are set does
 * InitializeDone apply the saved quality, start tracking class changes and raise
 * IsInitializedEvent. The selected quality and the first-run and button states persist in
 * PlayerPrefs.
 */
using System.Globalization;
using UnityEngine;
using Performance;

namespace AndroidTools
{
    public class AndroidQualityChangeManager
	{
        private string stringFirstRunFPSCheck = "FirstRunFPSCheck";
        private string lowQualityButtonState = "LowQualityButtonState";
        private string QualitySelected = "QualitySelected";
        private static AndroidQualityChangeManager instance;
        private bool forceFPSMeasure;
        
        public float minFPSToMediumQuality { get; private set; }
        public float minFPSToChangeQuality { get; private set; }
        public float minFPSInMenuToSlowQuality { get; private set; }
        public float minFPSInMenuToMediumQuality { get; private set; }

        public int mediumQualityName { get; private set; }
        public int slowQualityName { get; private set; }
        public int maxPerformanceLevel { get; private set; }
        public bool doFPSMesurement { get; private set; }
        public int RAM_MemoryToSlowPerformance { get; private set; }
        public int RAM_MemoryToMediumPerformance { get; private set; }
        public bool isInitialized { get; private set; }

        private bool initializationPluginManager;
        private bool initializationDevicePerformance;
        private int currentQuality;

        /// <summary>
        /// Created lazily on first access; it is a plain class rather than a component, held in a
        /// static field.
        /// </summary>
        public static AndroidQualityChangeManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new AndroidQualityChangeManager();
                return instance;
            }

        }

        public void Init()
        {
            isInitialized = false;

            // Defaults are set first so that the remote reads in UpdateParameters can fall back to
            // them.
            SetupStandardValues();
            if (DevicePerformance.Instance.IsInitialized)
                DevicePerformanceInitialized();
            else
                DevicePerformance.Instance.PerformanceInitialized += DevicePerformanceInitialized;


            // The two readiness paths can complete in either order; PartInitialized waits for
            // both.
            if (PluginManager.IsPluginManagerReady == true)
                UpdateParameters();
            else
                PluginManager.PluginManagerIsReadyEvent += UpdateParameters;
        }

        void SetupStandardValues()
        {
            minFPSToChangeQuality = 35;
            mediumQualityName = 3;
            slowQualityName = 0;
            doFPSMesurement = false;
            minFPSInMenuToSlowQuality = 30f;
            minFPSInMenuToMediumQuality = 45f;
            RAM_MemoryToSlowPerformance = 1400;
            RAM_MemoryToMediumPerformance = 2200;
        }

        internal void UpdateParameters()
        {
            // A remote value replaces the default only when it is present and parses.
            minFPSToChangeQuality = ReadFloatParameter("MIN_FPS_TO_CHANGE_QUALITY", minFPSToChangeQuality);
            RAM_MemoryToSlowPerformance = ReadIntParameter("RAM_MEMORY_TO_SLOW_PERFORMANCE", RAM_MemoryToSlowPerformance);
            RAM_MemoryToMediumPerformance = ReadIntParameter("RAM_MEMORY_TO_MEDIUM_PERFORMANCE", RAM_MemoryToMediumPerformance);
            ReadBoolParameter("FORCE_FPS_MEASURE", out forceFPSMeasure);

            initializationPluginManager = true;
            PartInitialized();
        }

        void PartInitialized()
        {
            // isInitialized stays false until both handlers have run.
            isInitialized = initializationPluginManager && initializationDevicePerformance;

            if (isInitialized)
            {
                InitializeDone();
            }
        }

        void InitializeDone()
        {
            // The saved quality number is applied as a DevicePerformanceClass when it differs from
            // the class the device reports.
            if (currentQuality != (int)DevicePerformance.Instance.PerformanceClass)
                DevicePerformance.Instance.SetPerformanceClass((DevicePerformanceClass)currentQuality);

            // From here on, each class change is saved as the selected quality.
            DevicePerformance.Instance.PerformanceClassChanged += PerformanceClassChangedHandler;

            OnInit();
        }

        public event System.Action IsInitializedEvent;
        public virtual void OnInit()
        {
            if (IsInitializedEvent != null)
                IsInitializedEvent();
        }

        void DevicePerformanceInitialized()
        {
            DevicePerformance.Instance.PerformanceInitialized -= DevicePerformanceInitialized;

            // -1 means no saved choice. Devices at Slow or slower then start at quality 0 and
            // others at 4, and that pick is saved so later runs keep it.
            currentQuality = PlayerPrefs.GetInt(QualitySelected,-1);
            if (currentQuality == -1)
            {
                if (DevicePerformance.Instance.ClassSlowerEqual(DevicePerformanceClass.Slow))
                    currentQuality = 0;
                else
                    currentQuality = 4;
                PlayerPrefs.SetInt(QualitySelected, currentQuality);
            }

            
            initializationDevicePerformance = true;
            PartInitialized();
        }

        void PerformanceClassChangedHandler()
        {
            currentQuality = (int)DevicePerformance.Instance.PerformanceClass;
            PlayerPrefs.SetInt(QualitySelected, currentQuality);
        }

        float ReadFloatParameter(string parameterName, float startValue)
        {
            float result = startValue;
            float parsed;
            // Invariant culture makes "35.5" parse the same way under any device locale; an empty
            // or unparseable value keeps startValue.
            if (PluginManager.GetRemoteParameter(parameterName) != string.Empty && float.TryParse(PluginManager.GetRemoteParameter(parameterName), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                result = parsed;

            return result;
        }

        int ReadIntParameter(string parameterName, int startValue)
        {
            int result = startValue;
            if (PluginManager.GetRemoteParameter(parameterName) != string.Empty)
                int.TryParse(PluginManager.GetRemoteParameter(parameterName), out result);

            return result;
        }

        void ReadBoolParameter(string parameterName, out bool valueToChange)
        {
            // Only the text TRUE, in any letter case, turns the flag on; any other text sets it to
            // false.
            valueToChange = PluginManager.GetRemoteParameter(parameterName).ToUpper() == "TRUE" ? true : false;
        }

        internal bool RunFPSMesurement()
        {
            // doFPSMesurement is set to false in SetupStandardValues and nowhere else here, so
            // measuring runs when the remote force flag is on or while the stored first-run state
            // is FirstRun.
            return doFPSMesurement || forceFPSMeasure || GetFirstRunState() == FirstRunState.FirstRun;
        }

        internal FirstRunState GetFirstRunState()
        {
            // A missing key reads as 0 cast to FirstRunState.
            return (FirstRunState)PlayerPrefs.GetInt(stringFirstRunFPSCheck, 0);
        }

        internal void ChangeFirstRunState(FirstRunState state)
        {
            PlayerPrefs.SetInt(stringFirstRunFPSCheck, (int)state);
        }

        internal void ChangeLowQualityButtonState(ButtonQualityState state)
        {
            PlayerPrefs.SetInt(lowQualityButtonState, (int)state);
        }

        internal ButtonQualityState GetLowQualityButtonState()
        {
            // A missing key reads as -1 cast to ButtonQualityState.
            return (ButtonQualityState)PlayerPrefs.GetInt(lowQualityButtonState, -1);
        }
    }
}
