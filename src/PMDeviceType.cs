/// <summary>
/// Device kind; Unknown, with value zero, is its only member.
/// </summary>
public enum PMDeviceType
{
	Unknown
}
