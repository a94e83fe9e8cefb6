/// <summary>
/// One more-games entry: app id, cached image name, title, star rating and sort priority.
/// </summary>
public class PMMGAppInfo
{
	public string appId;
	public string iconInResources;
	public string title;
	public float rating;
	public int priority;
}
