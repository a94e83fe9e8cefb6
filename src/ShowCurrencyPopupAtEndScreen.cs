using System;
using IAP;

/// <summary>
/// Picks the vehicle the end screen offers next: the first vehicle after the current one (in
/// VehicleType order) that has an unlock item and is not owned yet.
/// </summary>
public static class ShowCurrencyPopupAtEndScreen
{
	public static bool TryGetNextVehicle(VehicleType currentVehicle, out VehicleType nextVehicle)
	{
		foreach (VehicleType vehicle in Enum.GetValues(typeof(VehicleType)))
		{
			IAPItemID unlockItem;
			if (vehicle > currentVehicle && IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicle, out unlockItem) && !StoreManager.Instance.ItemOrDependenciesPurchaseCheck(unlockItem))
			{
				nextVehicle = vehicle;
				return true;
			}
		}
		nextVehicle = currentVehicle;
		return false;
	}
}
