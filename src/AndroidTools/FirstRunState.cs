namespace AndroidTools
{
	/// <summary>
	/// Stored in PlayerPrefs "FirstRunFPSCheck"; no key yet reads as FirstRun.
	/// </summary>
	public enum FirstRunState
	{
		FirstRun
	}
}
