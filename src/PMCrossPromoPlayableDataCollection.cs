/*
 * Picks a playable ad URL at random from one of two static lists, using each entry's chance as its
 * percentage share of a 0–100 roll.
 */
using UnityEngine;
using System.Collections.Generic;

public class PMCrossPromoPlayableData
{
    /// <summary>
    /// Percentage weight, summed in list order; entries after the running total reaches 100 are
    /// never picked.
    /// </summary>
    public float chance;
    public string playableURL;
}

public class PMCrossPromoPlayableDataCollection {

  public static List<PMCrossPromoPlayableData> playableAds_inter = new List<PMCrossPromoPlayableData>();

  public static List<PMCrossPromoPlayableData> playableAds_video = new List<PMCrossPromoPlayableData>();



  public static string getPlayableAdURL_inter() {

    float cumulativeChance = 0;
    float rnd = Random.Range(0f, 100f);

    // Now calculate a random playable from this
    for (int i = 0; i < playableAds_inter.Count; i++) {
      cumulativeChance += playableAds_inter[i].chance;

      // With chances 30 and 50 and a roll of 65, 30 stays below 65, then 80 passes it, so the
      // second URL wins.
      if (cumulativeChance >= rnd) {
        return playableAds_inter[i].playableURL;
      }
    }

    // Reached when the list is empty or all chances total less than the roll.
    return string.Empty;
  }// EOF getPlayableAdURL_inter




  public static string getPlayableAdURL_video() {

    float cumulativeChance = 0;
    // Same weighted pick as the interstitial method, over the video list.
    float rnd = Random.Range(0f, 100f);

    // Now calculate a random playable from this
    for (int i = 0; i < playableAds_video.Count; i++) {
      cumulativeChance += playableAds_video[i].chance;

      if (cumulativeChance >= rnd) {
        return playableAds_video[i].playableURL;
      }
    }

    return string.Empty;
  }// EOF getPlayableAdURL_video


}// EOF PMCrossPromoPlayableDataCollection
