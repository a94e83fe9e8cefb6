/// <summary>
/// Calendar unit enum that declares no members; only its default zero exists.
/// </summary>
public enum PMCalendarUnit
{
}
