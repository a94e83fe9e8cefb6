/// <summary>
/// Resource kinds: resources or bubbles.
/// </summary>
public enum PMResourceType
{
	resources,
	bubbles
}
