/*
 * Identifiers of game items; continue_level is the one value, and so the default.
 */
namespace IAP
{
	public enum GameItemID
	{
		continue_level
	}
}
