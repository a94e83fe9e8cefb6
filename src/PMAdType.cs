/// <summary>
/// Ad formats: interstitial, banner, video and interactive icon.
/// </summary>
public enum PMAdType
{
	interstitial,
	banner,
	video,
	interactive_icon
}
