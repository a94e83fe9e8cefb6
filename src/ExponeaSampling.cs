/// <summary>
/// Three tracking levels, from full tracking down to none.
/// </summary>
public enum ExponeaSampling
{
	full_tracking,
	essential_tracking,
	not_tracking
}
