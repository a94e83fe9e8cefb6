public class PMVersion
{
	/// <summary>
	/// Compile-time constants are copied into callers, so changing them needs a rebuild of those
	/// callers.
	/// </summary>
	public const bool IsDevelopment = false;
	public const string Version = "2.75.1";
}
