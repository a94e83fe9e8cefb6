/// <summary>
/// Resource kinds for download; texture is the only member.
/// </summary>
public enum PMNResourceType
{
	texture
}
