/// <summary>
/// Class for Facebook info that declares no fields or methods.
/// </summary>
public class PMFacebookInfo
{
}
