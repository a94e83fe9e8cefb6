/*
 * Platform enum in PM.Settings; it declares no members.
 */
namespace PM.Settings {
	public enum Platform {
	}
}
