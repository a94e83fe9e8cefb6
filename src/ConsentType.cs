/// <summary>
/// Each value gets its own stored answer and form entry in ConsentManager.
/// </summary>
public enum ConsentType
{
	advertisements,
	analytics
}
