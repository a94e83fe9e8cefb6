using System;
using ParkingGame.Cameras;

/// <summary>
/// Switches the car camera to the next of its views: behind the vehicle, farther out, the cabin,
/// and round again.
/// </summary>
public class SwitchCameraCommand : ButtonCommand
{
	public RelativeCameraPosition[] positions = new RelativeCameraPosition[]
	{
		RelativeCameraPosition.Back,
		RelativeCameraPosition.Outside,
		RelativeCameraPosition.Center
	};

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		CameraSettingsManager manager = CameraSettingsManager.Instance;
		if (manager == null || manager.CarCamera == null || positions.Length == 0)
		{
			return;
		}
		// A view not in the list (a cutscene's) goes on with the first one.
		int index = Array.IndexOf(positions, manager.CarCamera.Position);
		manager.SetCameraPosition(positions[(index + 1) % positions.Length]);
	}
}
