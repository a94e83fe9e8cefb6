/*
 * Keeps one controller object alive across scenes and, once it starts, asks for a top banner ad
 * every 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyGameManagerController : MonoBehaviour
{
private static MyGameManagerController instance;

    private void Start()
    {
        Debug.Log("dev--MyGameManagerController--Start");
        instance = this;

        StartCoroutine(OnShowBannerAds());
    }

    //获取实例化的控制中心(若不存在则创建)
    public static MyGameManagerController GetInstance()
    {
        // instance is only set in Start, so the first call creates a new object and returns its
        // component directly.
        if(instance==null)
        {
            Debug.Log("dev--MyGameManagerController--创建控制类");
            GameObject newGameObject = new GameObject();
            newGameObject.AddComponent<MyGameManagerController>();
            newGameObject.name = "MyGameManagerController";
            newGameObject.SetActive(true);

            DontDestroyOnLoad(newGameObject.gameObject);

            return newGameObject.GetComponent<MyGameManagerController>();
        }
        else
        {
            return instance;
        }
    }

    IEnumerator OnShowBannerAds()
    {
        MyAdvertisementManager.OnShowBannerAds(true);

        // The wait is in real time, so Time.timeScale does not pause it. The coroutine then starts
        // itself again, and the chain ends only when the object is disabled or destroyed.
        yield return new WaitForSecondsRealtime(20f);

        StartCoroutine(OnShowBannerAds());
    }
}
