namespace AndroidTools
{
	/// <summary>
	/// Stored in PlayerPrefs "LowQualityButtonState"; no key yet reads as NotSet.
	/// </summary>
	public enum ButtonQualityState
	{
		NotSet = -1
	}
}
