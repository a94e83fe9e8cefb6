using System.Collections.Generic;

/// <summary>
/// One radio track of the cross-promo config ("radioTracks").
/// </summary>
public struct PMCrossPromoMusicData
{
	public string title;
	public string artist;
	public string songUrl;
	public string album;
	public string bannerUrl;
	public Dictionary<string, string> additionalLinks;
}
