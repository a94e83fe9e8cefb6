/*
 * Control profile states that IInputDevice.SetProfileState takes; Menu is value 0 and the default.
 */
namespace InputManagement
{
	public enum ProfileState
	{
		Menu,
		Gameplay
	}
}
