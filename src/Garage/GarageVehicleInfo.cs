using UnityEngine;

namespace Garage
{
	/// <summary>
	/// The garage's info panel: the name, upgrade level and paint of the vehicle shown, kept up to
	/// date while the player browses, upgrades and paints.
	/// </summary>
	public class GarageVehicleInfo : MonoBehaviour
	{
		public exSpriteFont nameText;
		public exSpriteFont upgradeText;
		public exSpriteFont paintText;

		private void Update()
		{
			if (GarageVehiclesList.Instance == null)
			{
				return;
			}
			GarageVehicle vehicle = GarageVehiclesList.Instance.CurrentGarageVehicle;
			if (vehicle == null)
			{
				return;
			}

			GarageVehicleSerializableParameters parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicle.vehicleType);
			SetText(nameText, vehicle.vehicleType.ToString());
			SetText(upgradeText, "Upgrade " + parameters.upgradeLevel + "/" + parameters.maxUpgradeLevel);
			// Paint 0 is the vehicle's own colour.
			SetText(paintText, vehicle.CurrentColorID == 0 ? "Paint: original" : "Paint: " + vehicle.CurrentColorID);
		}

		private static void SetText(exSpriteFont font, string text)
		{
			if (font != null && font.text != text)
			{
				font.text = text;
			}
		}
	}
}
