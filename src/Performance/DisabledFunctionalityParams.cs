namespace Performance
{
	/// <summary>
	/// Per-device parameters of one functionality.
	/// </summary>
	public class DisabledFunctionalityParams
	{
		public PerformanceFunctionality functionalityType;
		public DisabledDeviceParam[] deviceParams = new DisabledDeviceParam[0];
	}
}
