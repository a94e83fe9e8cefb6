/*
 * A level element whose trigger collider reports colliders entering and leaving to
 * LowCameraTriggerManager, passing its pitch angle on entry. It also stores that angle in the
 * element's saved parameters and reads it back when they load, so the angle is kept with the level
 * data.
 */
using System.Collections.Generic;
using ParkingGame.Levels;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LowCameraTrigger : NestedLevelElement
{
    #region Fields	

    public int lowPitchAngle = 20;

    #endregion

    #region Properties	

    public int LowPitchAngle
    {
        get
        {
            return lowPitchAngle;
        }
        set
        {
            lowPitchAngle = value;
        }
    }

    #endregion

    #region Methods	

    void OnTriggerEnter(Collider collider)
    {
        // Both handlers do nothing while no manager instance exists.
        if (LowCameraTriggerManager.Instance != null) {
            LowCameraTriggerManager.Instance.OnTriggerEnterr(collider, lowPitchAngle);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (LowCameraTriggerManager.Instance != null) {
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

    void SaveCoreParameters()
    {
        // Creates the parameter dictionary on the first save so the angle can always be written.
        if (elementParameters == null) {
            elementParameters = new Dictionary<object, object>();
        }
        elementParameters["LowPitchAngle"] = LowPitchAngle;
    }

    void LoadCoreParameters()
    {
        // Expects the key written by SaveCoreParameters to hold a boxed int; the cast fails for
        // any other type.
        LowPitchAngle = (int)elementParameters["LowPitchAngle"];
    }

    #endregion
}
