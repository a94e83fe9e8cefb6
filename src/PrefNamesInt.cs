/// <summary>
/// Names of int prefs; each member's name is its key in RemotePrefsAgent.
/// </summary>
public enum PrefNamesInt
{
	RateMeCompleted,
	WasAppRated,
	IsTwitterFollowed,
	IsFacebookLiked,
	WasCloudInfoDisplayed,
	WasHelpOpened,
	SteeringHand,
	SteeringType,
	StarCount,
	CrashCountSinceAdPopup,
	CrashCountSincePopup,
	OutOfTimeCountSinceAd,
	OutOfTimeCountSincePopup,
	UseAdPopupInterval
}
