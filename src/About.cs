/*
 * Shows two text documents loaded from a per-company folder, and hides a mask while a static open
 * flag is set. Start fills the company label from UnityCallSDK and maps it to a CompanyName. Load
 * starts one GetPhotos coroutine per document. Each coroutine writes its text into yh or ys, then
 * starts ChangeSize to fit the containers. OpenBool and HideBool set and clear the flag that
 * Update reads every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class About : MonoBehaviour
{
    private CompanyName companyName;
    public Text yh;
    public Text ys;
    /// <summary>
    /// Static, so every About instance shares it; Update hides the mask while it is true.
    /// </summary>
    public static bool isOpen;
    public GameObject iphon;
    public GameObject moreBtn;
    public Transform mask;
    public RectTransform _ysRect;
    public RectTransform _yhRect;
    public Text company;
    // Use this for initialization
    void Start()
    {
        Debug.Log("killer--About--Start");

        if (UnityCallSDK.Instance.companyName!=null)
        {
            company.text = UnityCallSDK.Instance.companyName;
            companyName = GYManager.GetName(UnityCallSDK.Instance.companyName);
            Debug.Log("killer--companyName========" + companyName.ToString());
        }
       iphon.SetActive(false);
     }
    public void Load(string path,string companyName)
    {
        // No separator is added here, so path must end with one: path "base/" and company "c" give
        // "base/c/yhxy.txt" in GetPhotos.
        var info = path + companyName;
        StartCoroutine(GetPhotos(info, "yhxy"));
        StartCoroutine(GetPhotos(info, "yszc"));
    }

    public void OpenBool()
    {
        isOpen = true;
    }

    public void HideBool()
    {
        // Clears the flag one second later through FF, so the mask stays hidden for that second.
        Invoke("FF",1f);
    }
	// Update is called once per frame
	void Update () {
		if(isOpen)
        {
            mask.localScale = Vector3.zero;
        }
        else
        {
            mask.localScale = Vector3.one;
        }
	}
    public void FF()
    {
        isOpen = false;
    }

    IEnumerator ChangeSize()
    {
        // Waits for the end of the frame before reading the text heights, so layout changes from
        // the new text can apply first.
        yield return new WaitForEndOfFrame();
        RectTransform ysRect = ys.GetComponent<RectTransform>();
        // Each container becomes 20 units taller than its text and keeps its own width.
        _ysRect.sizeDelta = new Vector2(_ysRect.sizeDelta.x, ysRect.sizeDelta.y+20);
        RectTransform yhRect = yh.GetComponent<RectTransform>();
        _yhRect.sizeDelta = new Vector2(_yhRect.sizeDelta.x, yhRect.sizeDelta.y+20);
    }
    /// <summary>
    /// 获取文本
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="fileName">文件名</param>
    public IEnumerator GetPhotos(string path, string fileName)
    {
        string info = path + "/" + fileName + ".txt";
        Debug.Log("info=="+info);
        WWW w = new WWW(info);
        yield return w;
        Debug.Log("w=="+w.text);
        switch (fileName)
        {
            case "yhxy":
                yh.text = w.text;
                break;
            case "yszc":
                ys.text = w.text;
                break;
        }
        StartCoroutine("ChangeSize");
    }
}
