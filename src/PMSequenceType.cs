/// <summary>
/// Ad sequence kinds; PMFreePointsEarning loads its sequences as video and offer_wall.
/// </summary>
public enum PMSequenceType
{
	interstitial,
	banner,
	video,
	more_games,
	offer_wall
}
