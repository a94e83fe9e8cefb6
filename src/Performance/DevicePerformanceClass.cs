namespace Performance
{
	/// <summary>
	/// Device classes from slowest to fastest; each value is also the quality level the class uses
	/// (the value saved as "QualitySelected").
	/// </summary>
	public enum DevicePerformanceClass
	{
		Slow = 0,
		Medium_Slow = 2,
		Medium_Fast = 3,
		Fast = 4
	}
}
