/// <summary>
/// Provider kinds: ad, mix, or analytics.
/// </summary>
public enum PMProviderType
{
	ad,
	mix,
	analytics
}
