using Garage;

/// <summary>
/// Paints the vehicle shown in the garage with the next colour of the garage's colour list (after
/// the last one it gets its own colour back) and saves the choice.
/// </summary>
public class PaintGarageVehicleCommand : ButtonCommand
{
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		GarageVehicle vehicle = GarageVehiclesList.Instance != null ? GarageVehiclesList.Instance.CurrentGarageVehicle : null;
		if (vehicle == null)
		{
			return;
		}
		vehicle.CurrentColorID = (vehicle.CurrentColorID + 1) % GarageColorsList.Instance.colors.Length;
		GarageConfigDataManager.Instance.SaveGarageConfig();
	}
}
