namespace InputManagement
{
	/// <summary>
	/// A connected input device whose control profile follows the game's state.
	/// </summary>
	public interface IInputDevice
	{
		void SetProfileState(ProfileState profileState);
	}
}
