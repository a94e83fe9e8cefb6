/*
 * On button release, reads the garage's current vehicle, asks ShowCurrencyPopupAtEndScreen for the
 * vehicle after it, and opens the end-screen currency menu for that next vehicle. When no next
 * vehicle is found, nothing opens.
 */
using UnityEngine;

using SmartLocalization;
using Garage;
using IAP;

public class OpenCurrencyEndScreenMenu : ButtonCommand
{
	VehicleType currentVehicle;
	VehicleType nextVehicle;
	
	IAPItemID iapID;
	
	protected override void HandleButtonUp (Button button)
	{
		base.HandleButtonUp (button);
		
		currentVehicle = GarageConfigDataManager.Instance.Config.CurrentVehicleType;
		
		if (ShowCurrencyPopupAtEndScreen.TryGetNextVehicle(currentVehicle, out nextVehicle))
		{
			CurrencyMenus.OpenEndScreen(nextVehicle);
		}
	}
}
