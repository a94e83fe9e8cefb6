namespace Performance
{
	/// <summary>
	/// iOS device models; a device is matched by its model name without spaces (e.g. "iPhone6").
	/// </summary>
	public enum iOSDeviceType
	{
		Unknown,
		iPhone4,
		iPhone4S,
		iPhone5,
		iPhone5C,
		iPhone5S,
		iPhone6,
		iPhone6Plus,
		iPhone6S,
		iPhone6SPlus,
		iPhoneSE,
		iPhone7,
		iPhone7Plus,
		iPhone8,
		iPhone8Plus,
		iPhoneX,
		iPad2,
		iPad3,
		iPad4,
		iPadMini1,
		iPadMini2,
		iPadMini3,
		iPadMini4,
		iPadAir1,
		iPadAir2,
		iPadPro
	}
}
