/*
 * Holds a relative camera position and a camera type, both set only in the constructor. KeyC is a
 * separate enum of view names.
 */
using ParkingGame.Cameras;

public class CameraTypes
{
	public enum KeyC
	{
		Back,
		Outside,
		Center,
		Front,
		Right,
		Left
	}

	private RelativeCameraPosition currentPosition;

	private CameraType currentType;

	public CameraType Type => currentType;

	public RelativeCameraPosition Position => currentPosition;

	public CameraTypes(RelativeCameraPosition selectedPosition, CameraType selectedType)
	{
		currentPosition = selectedPosition;
		currentType = selectedType;
	}
}
