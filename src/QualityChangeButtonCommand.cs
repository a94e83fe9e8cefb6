/*
 * A switch button tied to one device performance class, whose on state shows whether that class is
 * currently active. It syncs state once when the button initializes and again whenever the
 * performance class changes. Once initialized, a user toggle for a class that is not active runs a
 * coroutine: it dims the screen, waits 0.2 s, applies the class, undims and waits again.
 * dontChangeQuality makes the handler ignore the state change this class causes itself.
 */
using UnityEngine;
using System.Collections;

public class QualityChangeButtonCommand : SwitchButtonCommand
{
    public Performance.DevicePerformanceClass setPerformanceTo;

    private int qualitySelected;
    private bool initialized;

    private bool dontChangeQuality;

    private Coroutine startPerformanceChange;

    private const Performance.DevicePerformanceClass slowPerformance = Performance.DevicePerformanceClass.Slow;
    private const Performance.DevicePerformanceClass medPerformance = Performance.DevicePerformanceClass.Medium_Fast;
    private const Performance.DevicePerformanceClass fastPerformance = Performance.DevicePerformanceClass.Fast;

    protected override void Awake()
    {
        base.Awake();

        Performance.DevicePerformance.Instance.PerformanceClassChanged += changeQualitySettingsFormPlayerPrefs;

        button.Init += HandleInit;
    }

    void HandleInit (SwitchButton switchButton)
    {
        // Removes itself so the sync and the initialized flag are set once.
        button.Init -= HandleInit;

        changeQualityState(this.setPerformanceTo);

        this.initialized = true;
    }
	
	
	private void changeQualityState(Performance.DevicePerformanceClass qualityState)
    {
        if (qualityState == Performance.DevicePerformance.Instance.PerformanceClass)
        {
            // Setting State raises the change handler; the flag makes it skip starting a class
            // change.
            dontChangeQuality = true;
            button.defaultState = true;
            button.State = true;
            dontChangeQuality = false;
        }
        else
        {
            button.defaultState = false;
            // Turns off without an event, so no handler runs.
            button.SetStateWithoutEvent(false);
        }
    }

    void changeQualitySettingsFormPlayerPrefs()
    {
        changeQualityState(this.setPerformanceTo);
    }

    void OnDestroy()
    {
        if (!initialized)
            button.Init -= HandleInit;

        if (Performance.DevicePerformance.Instance != null)
        {
            Performance.DevicePerformance.Instance.PerformanceClassChanged -= changeQualitySettingsFormPlayerPrefs;
        }

        StopCoroutine("SetPerformanceClassHandler");
    }

    protected override void HandleButtonStateChange(bool obj, SwitchButton button)
    {
        if (initialized)
        {
            if (!dontChangeQuality)
            {
                if (this.setPerformanceTo != Performance.DevicePerformance.Instance.PerformanceClass)
                    startPerformanceChange = StartCoroutine("SetPerformanceClassHandler");
                else
                    changeQualityState(this.setPerformanceTo);
            }
            else
            {
                dontChangeQuality = false;
            }
        }
    }

    IEnumerator SetPerformanceClassHandler()
    {
        DimmManager.Instance.EnableDimm(true, DimmLayer.Everything);

        yield return StartCoroutine(ParkingGame.Util.WaitForSecondsRealTime(0.2f));

        Performance.DevicePerformance.Instance.SetPerformanceClass(this.setPerformanceTo);

        DimmManager.Instance.DisableDimm(true, DimmLayer.Everything);

        yield return StartCoroutine(ParkingGame.Util.WaitForSecondsRealTime(0.2f));
    }
}
