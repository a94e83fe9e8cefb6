using Garage;

/// <summary>
/// Raises the upgrade level of the vehicle shown in the garage by one (or lowers it, with
/// downgrade set); the level is saved at once and its settings apply in the next level played.
/// </summary>
public class UpgradeGarageVehicleCommand : ButtonCommand
{
	public bool downgrade;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		GarageVehicle vehicle = GarageVehiclesList.Instance != null ? GarageVehiclesList.Instance.CurrentGarageVehicle : null;
		if (vehicle == null)
		{
			return;
		}
		if (downgrade)
		{
			GarageUpgrades.DowngradeVehicle(vehicle.vehicleType);
		}
		else
		{
			GarageUpgrades.UpgradeVehicle(vehicle.vehicleType);
		}
	}
}
