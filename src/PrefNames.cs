/// <summary>
/// Names of float prefs; each member's name is its key in RemotePrefsAgent.
/// </summary>
public enum PrefNames
{
	Sound,
	Music,
	AllLevelUnlockedThisVersion,
	SteeringSensitivity
}
