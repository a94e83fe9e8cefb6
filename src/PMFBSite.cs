/// <summary>
/// Enum of Facebook sites that declares no members.
/// </summary>
public enum PMFBSite
{
}
