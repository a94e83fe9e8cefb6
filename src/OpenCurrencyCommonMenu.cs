/*
 * On button release, logs the button and the configured vehicle type, then opens the common
 * currency menu for that vehicle type.
 */
using UnityEngine;

using SmartLocalization;

public class OpenCurrencyCommonMenu : ButtonCommand
{
	public VehicleType vehicleType;
	
	protected override void HandleButtonUp (Button button)
	{	
		Debug.Log("button>>>>>>>>>>>>>"+button);
		Debug.Log("vehicleType----------------------"+vehicleType);
		
		
		base.HandleButtonUp (button);
		CurrencyMenus.OpenCommon(vehicleType);		
	}
}
