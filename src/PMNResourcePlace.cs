/// <summary>
/// Where a resource comes from: a normal file, a Unity resource, or a URL.
/// </summary>
public enum PMNResourcePlace
{
	normal_file,
	unity_resource,
	url
}
