/// <summary>
/// PMFreePointsEarning caches videos of after_cache providers when they are added and after each
/// show; it never caches instant ones.
/// </summary>
public enum PMVideoAvailability
{
	instant,
	after_cache
}
