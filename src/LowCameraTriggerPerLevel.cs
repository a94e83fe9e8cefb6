/*
 * Level element whose collider forwards trigger enter and exit events to LowCameraTriggerManager,
 * passing its own lowPitchAngle on enter. The angle is written to and read from the element
 * parameters dictionary under "LowPitchAngle", so it travels with saved level data.
 */
using UnityEngine;
using ParkingGame.Levels;

[RequireComponent(typeof(Collider))]
public class LowCameraTriggerPerLevel : LevelElement {

    public int lowPitchAngle = 20;

    public int LowPitchAngle
    {
        get { return lowPitchAngle; }
        set { lowPitchAngle = value; }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // With no manager in the scene, the events are ignored.
        if (LowCameraTriggerManager.Instance != null)
        {
            LowCameraTriggerManager.Instance.OnTriggerEnterr(collider, lowPitchAngle);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (LowCameraTriggerManager.Instance != null)
        {
            LowCameraTriggerManager.Instance.OnTriggerExit(collider);
        }
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();
        SaveCoreParameters();
    }

    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();
        LoadCoreParameters();
    }

    private void SaveCoreParameters()
    {
        if (elementParameters == null)
        {
            // The dictionary is created on first save so the write below has somewhere to go.
            elementParameters = new System.Collections.Generic.Dictionary<object, object>();
        }

        elementParameters["LowPitchAngle"] = LowPitchAngle;
    }

    private void LoadCoreParameters()
    {
        // When the key is missing, the inspector value stays; the cast expects the stored value to
        // be a boxed int.
        if (elementParameters.ContainsKey("LowPitchAngle"))
        {
            LowPitchAngle = (int)elementParameters["LowPitchAngle"];
        }
    }
}
