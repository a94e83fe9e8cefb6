/*
 * Input modes; Everything is the only value, and so the default.
 */
namespace InputManagement
{
	public enum InputMode
	{
		Everything
	}
}
