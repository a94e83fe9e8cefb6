/// <summary>
/// Enum type for an HTTP request method, with no named values listed.
/// </summary>
public enum HTTPMethod
{
}
