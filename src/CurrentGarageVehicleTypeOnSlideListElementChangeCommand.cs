/*
 * Keeps the garage's current vehicle in step with the focused element of the SlideList on this
 * GameObject. Each focus change reads the element's GarageVehicleTypeID and writes its vehicleType
 * to the garage config. The handler is detached in OnDestroy.
 */
using UnityEngine;
using ParkingGame.Garage.Data;
using Garage;

public class CurrentGarageVehicleTypeOnSlideListElementChangeCommand : MonoBehaviour 
{
    SlideList slideList;
    void Start () 
    {
        slideList = GetComponent<SlideList>();
        // Without a SlideList on the same GameObject, the component stays inert.
        if(slideList != null)
        {
            slideList.FocusChange += HandleFocusChange;
        }
    }
    
    void HandleFocusChange (ListElement element)
    {
        GarageVehicleTypeID id = element.GetComponent<GarageVehicleTypeID>();
        // Elements without a GarageVehicleTypeID leave the current vehicle unchanged.
        if(id != null)
        {
            GarageConfigDataManager.Instance.Config.CurrentVehicleType = id.vehicleType;
        }
    }
    
    void OnDestroy()
    {
        if(slideList != null)
        {
            slideList.FocusChange -= HandleFocusChange;
        }
    }
}
