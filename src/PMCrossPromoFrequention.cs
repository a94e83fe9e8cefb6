/// <summary>
/// Config values 1 to 3 are the timed modes; everytime is the fallback.
/// </summary>
public enum PMCrossPromoFrequention
{
	everytime,
	once_per_day,
	once_per_hour,
	once_per_specified_time
}
