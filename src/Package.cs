/*
 * Controls a gift package panel and its button, using static flags shared by all instances. Init
 * runs on every enable and hides the button. Buy waits for a rewarded video, then closes the
 * panel, requests the deluxe purchase and runs Init again.
 */
using IAP;
using UnityEngine;

public class Package : MonoBehaviour {

    public GameObject package;

    public GameObject packageBtn;


    public static Package _Instance;

    public static bool isFirst;
    public static bool isShow;

    // Use this for initialization 
    void Start () {
        if(_Instance==null)
        {
            _Instance = this;
        }
	}
	
    void Rest()
    {
        isFirst = true;
      
    }

    private void OnEnable()
    {
        Init();
    }
    /// <summary>
    /// 初始化是否显示大礼包
    /// </summary>
    public void Init()
    {
        Debug.Log("killer--Package--isFirst>>>>>>>>>>>>" + isFirst);
        if (PlayerPrefs.GetInt("BuyLuxury")!=0)
        {
            packageBtn.SetActive(false);
            
            return;
        }
        else
        {
            packageBtn.SetActive(false);
            if (isFirst)
            {
                package.SetActive(false);
                isShow = false;
                return;

            }
            else
            {
                // While isFirst is false, Init only sets it, so each later Init takes the branch
                // above and clears isShow.
                isFirst = true;
            }
        }
    }

    public void Buy()
    {
        UnityCallSDK.Instance.WatchVideo(() =>
        {
            Closed();
            StoreManager.Instance.TryPurchuase(IAPItemID.iap_deluxe, true);
            Init();
        });
    }

    public void Closed()
    {
        package.SetActive(false);
        isShow = false;
    }
}
