/*
 * Declares a single string constant, DEBUG_LIMIT, whose value equals its name.
 */
namespace PM.Params
{
	public class PMLocalParameters
	{
		public const string DEBUG_LIMIT = "DEBUG_LIMIT";
	}
}
