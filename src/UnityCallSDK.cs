/*
 * Acts as the singleton bridge between the game and native ad and SDK calls. Most members only log
 * or return nothing. The working path is video ads: WatchVideo or WatchVideoGetCoins stores a
 * callback, then registers this object's name and the method name WatchVideoFinish with an Android
 * Java class, then asks MyAdvertisementManager to show a video. When the native side calls
 * WatchVideoFinish, the stored callback runs, so the reward is given only after the video
 * completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnityCallSDK :Singleton<UnityCallSDK>
{
    private static AndroidJavaClass U3dPlugin;
    private const string SDK_JAVA_CLASS = "com.obritra.sdk.U3dPlugin";

    public static float timer;
    public static bool timeDone;
    public float hitNumber;

    public int currentSceneIndex;

    [HideInInspector]
	public bool loadingDoing=false;
    [HideInInspector]
    public bool isLoading=false;

    private bool opened = false;
    private float updateTime = 0;
    private float closedUpdateTime = 0;
    private bool isBanner =false;
    private System.Action LoadingSuccess;
    public static bool isLoadingFinish;

    public float startAdsTime;
    public bool isStart;
    [HideInInspector]
    public readonly bool isADsOpen=true;
    public bool isOnceAdsEight=true;
    public int soundState=-1;
    public int musicState=-1;
    public int index=-1;

    private int bannerState=-1;
    public string gameName=string.Empty;

    private static Dictionary<string, GetStateFunc> listEvent = new Dictionary<string, GetStateFunc>();
    private float waiteTime = 50;
    private Data dataMessage;

    bool isTwo;

    public bool isFiftyShow;
    public float fiftyTime=0;
    bool startTime;

    private GameObject tempMissionl;
	void Start () {
	}

    public bool isBoardAds = false;
    public bool isPaush;
    public int num;
    public float lastInterval = 0;
    private float updateInterval = 0;

    private Action _closeUI;
    public bool isInitSucced;
    public bool startProtection;
    public Action InitAndroidAction;
    public Action KaiPingAction;
    private Action ResurgenceAction;
    private Action BuyCions_3000Action;
    private Action BuyCions_10000Action;
    private Action BuyCions_25000Action;
    private Action BuyCions_55000Action;
    private Action BuyCions_100000Action;
    private Action BuyCions_300000Action;
    private Action InvincibleAction;
    private Action LuxuryAction;
    private Action InterestingAction;
    private Action ResurgenceAdsAction;
    private Action DoubleGlodsAction;
    private Action Cions_500Action;
    private Action MinivanAdsAction;
    private Action VehicleCarrierAction;
    private Action BlueTruckAction;
    private Action PlatformCarAction;
    private Action WhiteVanAction;
    private Action ChevroletSilveradoAction;
    private Action DOUBLETRUCKAction;
    private Action BusAction;

    public void Init()
    {
        Debug.Log("killer--UnityCallSDK初始化完成");
    }


    public static void U3dCallSDK(string funcName, params object[] obj)
    {
    }
    public static void U3dCallSDKGameProgress(string funcName, string arg1 = "", string arg2 = "", string arg3 = "", string arg4 = "")
    {
    }


    public static void U3dCallSDKGameProgressZYSDK(string key, string value)
    {
    }
    /// <summary>
    /// Returns null, so callers must handle a null array.
    /// </summary>
    public static string[] U3dCallSDKReturnString(string funcName, params object[] obj)
    {
        return null;
    }

    public void QuitGame()
    {
        Debug.Log("killer--UnityCallSDK--QuitGame");
    }

    public static void SendQueryStateID(string _id, GetStateFunc _callBackEvent)
    {
        Debug.Log("killer--UnityCallSDK--SendQueryStateID");
    }

    public void ThreadGetState(string message)
    {
        Debug.Log("killer--UnityCallSDK--ThreadGetState");
    }

    public void InsertAD_01()
    {
    }
    private void Fifty(Data message)
    {
        Debug.Log("killer--UnityCallSDK--Fifty");
    }


    public void InformationBoard()
    {
        Debug.Log("killer--UnityCallSDK--InformationBoard");
    }




    public void PushGame()
    {
        Debug.Log("killer--UnityCallSDK--PushGame");
    }
    public void OpenMap()
    {
        Debug.Log("killer--UnityCallSDK--OpenMap");
    }
    public void GameSuccessed()
    {
        Debug.Log("killer--UnityCallSDK--GameSuccessed");
    }
    public void OpenShop()
    {
        Debug.Log("killer--UnityCallSDK--OpenShop");
    }
   

    public UnityCallSDK()
    {
    }
    /// <summary>
    /// Signature for callbacks that receive state as a Data object.
    /// </summary>
    public delegate void GetStateFunc(Data _message);

    public int coins;
    public string companyName;

    /// <summary>
    /// Only one callback is held, so a second video request before the first finishes replaces the
    /// first reward.
    /// </summary>
    private Action watchCallBack;
    public void WatchVideo(Action call)
    {
        Debug.Log("killer--UnityCallSDK--WatchVideo");
        watchCallBack = call;
        AndroidJavaObject obj= new AndroidJavaClass ("org.roid.sharp.ILBridge");
		// The bridge receives this object's name and the method name as strings, so renaming the
		// game object or WatchVideoFinish breaks the completion callback.
		obj.CallStatic("setVideoCompleteCallback",new object[]{gameObject.name,"WatchVideoFinish","rewardId"});	
		MyAdvertisementManager.OnShowVideoAds();
    }

    /// <summary>
    /// Follows the same path as WatchVideo and shares its callback slot.
    /// </summary>
    public void WatchVideoGetCoins(Action callBack)
    {
        Debug.Log("killer--UnityCallSDK--WatchVideoGetCoins");
        watchCallBack = callBack;
        AndroidJavaObject obj= new AndroidJavaClass ("org.roid.sharp.ILBridge");
		obj.CallStatic("setVideoCompleteCallback",new object[]{gameObject.name,"WatchVideoFinish","rewardId"});	
		MyAdvertisementManager.OnShowVideoAds();
    }

    /// <summary>
    /// Must stay public and keep this name for the native callback. The callback is not cleared, so
    /// a repeated finish runs it again.
    /// </summary>
    public void WatchVideoFinish()
    {
        Debug.Log("killer--UnityCallSDK--WatchVideoFinish");
        if(watchCallBack!=null){
            watchCallBack();
        }
    }

}
