/*
 * Holds the string identifiers that the game passes around for ads, banners, coin purchases,
 * rewards and vehicle unlocks, as static readonly fields on one class. Every value except DontOpen
 * is a string of digits, and no value repeats, so each identifier can be told apart by its value
 * alone.
 */
using UnityEngine;

class ADsID{


    public static readonly string kefu = "100";
    /// <summary>
    /// DontOpen is the only value that is not digits, so int.Parse on it would throw.
    /// </summary>
    public static readonly string DontOpen="暂不开放";
    public static readonly string QuitGame="111";
    /// <summary>
    /// These are static readonly rather than const, so they cannot be used as switch case labels.
    /// </summary>
    public static readonly string OpenBannerTop = "104";
    public static readonly string OpenBannerBottom="126";
    public static readonly string OpenOriginateBannerTop="128";
    public static readonly string OpenOriginateBannerBottom="129";
    public static readonly string CloseBanner = "112";
    public static readonly string GetSth = "101";
    public static readonly string OpenMap = "108";
    public static readonly string InsertAD_01 = "106";
    public static readonly string Loading="113";
    public static readonly string GameSuccesed="114";
    public static readonly string Push="105";
    public static readonly string OpenShop="118";
    public static readonly string Resurgence="50";
    /// <summary>
    /// The six coin purchase IDs run from "1" to "6" in the same order as the coin amounts in their
    /// names.
    /// </summary>
    public static readonly string BuyCions_3000="1";
    public static readonly string BuyCions_10000="2";
    public static readonly string BuyCions_25000="3";
    public static readonly string BuyCions_55000="4";
    public static readonly string BuyCions_100000="5";
    public static readonly string BuyCions_300000="6";
    public static readonly string ResurgenceAds="57";
    public static readonly string DoubleGlods="58";
    public static readonly string Cions_500="59";
    public static readonly string MinivanAds="60";
    public static readonly string VehicleCarrier="61";
    public static readonly string BlueTruck="62";
    public static readonly string PlatformCar="63";
    public static readonly string WhiteVan="64";
    /// <summary>
    /// These three use descending numbers: Interesting is 17, Luxury 16 and Invincible 15.
    /// </summary>
    public static readonly string Interesting="17";
    public static readonly string Luxury="16";
    public static readonly string Invincible="15";
    public static readonly string ChevroletSilverado="68";
    public static readonly string DOUBLETRUCK="69";
    public static readonly string Bus="70";
    public static readonly string InformationBoard="132";

    public static readonly string initAndroid="800";
}
