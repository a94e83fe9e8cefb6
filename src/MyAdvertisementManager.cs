/*
 * Forwards ad requests from the game to a Java class on Android, one static call per ad kind. Each
 * method builds a fresh AndroidJavaClass and calls a static method on it, so these calls only work
 * in an Android build where that class exists. Interstitial, native and full-screen video requests
 * first pass a random roll. Banner and plain video requests are always sent.
 */
using UnityEngine;

public class MyAdvertisementManager
{
    /// <summary>
    /// Public flag that starts as true; nothing in this class reads or changes it.
    /// </summary>
    public static bool isFirstInGame = true;

    //展示插屏
    public static void OnShowInnerAds(int indexborder)
    {
        Debug.Log("ads--弹出插屏广告：" + indexborder);
        // Range with int arguments leaves out the upper bound, so the roll is 0 to 9 and
        // indexborder works as a chance in tenths. A value of 3 shows the ad 30% of the time, 0 or
        // less never shows it, and 10 or more always shows it.
        int randomRoll = UnityEngine.Random.Range(0, 10);
        if (randomRoll < indexborder)
        {
            AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc.CallStatic("mediaLoadInter");
        }
    }

    //展示Banner广告
    public static void OnShowBannerAds(bool istop)
    {
        Debug.Log("ads--弹出Banner广告：" + istop.ToString());
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoadBanner",istop);
    }

    //展示原生插屏
    public static void OnShowNativeAds(int indexborder)
    {
        Debug.Log("ads--弹出原生插屏广告：" + indexborder);
        int randomRoll = UnityEngine.Random.Range(0, 10);
        if (randomRoll < indexborder)
        {
            AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc.CallStatic("mediaLoadNative");
        }
    }

    //是否展示过原生广告
    public static int OnGetMediaFlag()
    {
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        // Returns whatever int the Java side reports; the meaning of that number is decided there.
        return jc.CallStatic<int>("getMediaFlag");
    }

    //展示视频广告
    public static void OnShowVideoAds()
    {
        Debug.Log("ads--弹出视频广告：");
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoadVideo");
    }

    //展示确认视频广告（看完视频广告才给钱）
    public static void OnShowConfirmVideoAds()
    {
        Debug.Log("ads--弹出视频广告：");
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoadConfirmVideo");
    }

    //展示全屏视频广告
    public static void OnShowScreenVideoAds(int indexborder)
    {
        Debug.Log("ads--弹出全屏视频广告：" + indexborder);
        int randomRoll = UnityEngine.Random.Range(0, 10);
        if (randomRoll < indexborder)
        {
            AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc.CallStatic("mediaLoadInterVideo");
        }
    }

    //展示LoopBanner广告
    public static void OnShowLoopBannerAds(bool istop)
    {
        Debug.Log("ads--弹出LoopBanner广告：" + istop.ToString());
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoopBanner");
    }
}
