/// <summary>
/// The recorded states of one object (the buffer of its frame records).
/// </summary>
public interface IObjectState
{
}
