/// <summary>
/// Provider priorities, from on_start through on_idle and on_demand to never.
/// </summary>
public enum PMProviderPriority
{
	on_start,
	on_idle,
	on_demand,
	never
}
