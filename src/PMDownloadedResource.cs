/// <summary>
/// One download request of PMNewResourceManager: what to fetch, from where, and the how-many-th
/// try it is.
/// </summary>
public class PMDownloadedResource
{
	public string tag;
	public PMNResourceType type;
	public string url;
	public int tryCount;
}
