/// <summary>
/// Holds one app's impression counts by ad kind, all starting at zero.
/// </summary>
public class PMAppImpression
{
	public string appId;
	public int all, ii;
	public int cpInter, cpBanner;
	public int mgBanner, mgIcon;
	public int screenAd;
	
	public PMAppImpression (string appId)
	{
		this.appId = appId;
	}
}
