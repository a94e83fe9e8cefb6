/*
 * Keeps one shared list of music data for all callers.
 */
using System.Collections.Generic;

public class PMCrossPromoMusicDataCollection
{
    public PMCrossPromoMusicDataCollection() { }
    
    /// <summary>
    /// Static, so instances share this list rather than owning one.
    /// </summary>
    public static List<PMCrossPromoMusicData> musicData = new List<PMCrossPromoMusicData>();
}
