/// <summary>
/// Indexes MessageLabel.icons, so the order must match that array (None leaves its slot empty).
/// </summary>
public enum MessageIcon
{
	None,
	Warning
}
