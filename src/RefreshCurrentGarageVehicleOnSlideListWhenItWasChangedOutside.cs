/*
 * Keeps a slide list's selected element matched to the garage config's current vehicle type. It
 * resyncs when the list is built and when the type is changed elsewhere. If no list is assigned it
 * uses a SlideList on the same object, and with none it subscribes to nothing.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using System;
using ParkingGame.Garage.Data;

public class RefreshCurrentGarageVehicleOnSlideListWhenItWasChangedOutside : MonoBehaviour
{
    public SlideList slideList;

    void Awake()
    {
        if (slideList == null)
        {
            slideList = this.GetComponent<SlideList>();
        }

        if (slideList != null)
        {
            slideList.ListCreated += ChangeElementOnSlideListToAcctual;

            Garage.GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
        }
    }

    void HandleCurrentGarageVehicleTypeChanged (VehicleType obj)
    {
        if (slideList != null)
        {
            ChangeElementOnSlideListToAcctual ();
        }
    }

    void ChangeElementOnSlideListToAcctual()
    {
        // A value that is not a defined VehicleType leaves the selection unchanged.
        if (Enum.IsDefined(typeof(VehicleType), Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType))
        {
            foreach (ListElement element in slideList.elements)
            {
                // Selects the first element whose GarageVehicleTypeID matches; every element must
                // carry that component.
                if (element.GetComponent<GarageVehicleTypeID>().vehicleType == Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType)
                {
                    slideList.SetCurrentElement(slideList.elements.IndexOf(element));
                    break;
                }
            }
        }
    }

    void OnDestroy()
    {
        if (slideList != null)
        {
            slideList.ListCreated -= ChangeElementOnSlideListToAcctual;
        }
    }
}
