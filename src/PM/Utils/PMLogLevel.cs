/*
 * Four log levels ordered from LOW to HIGHEST, lowest value first.
 */
namespace PM.Utils {
	public enum PMLogLevel {
		LOW,
		NORMAL,
		HIGH,
		HIGHEST
	}
}
