namespace Performance
{
	/// <summary>
	/// Features that can be turned off or tuned per device.
	/// </summary>
	public enum PerformanceFunctionality
	{
		QUALITY_SETTINGS,
		VIDEO_ADS
	}
}
