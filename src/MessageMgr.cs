/*
 * A persistent message popup. ShowDialog shows the text and records the real time, and Update
 * hides the popup once two seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageMgr : MonoBehaviour {

    public static MessageMgr _Instance;
    bool isShow;
    public GameObject dialog;
    public Text text;
    private float shownAtTime;

	// Use this for initialization
	void Start () {
		// Only the first instance becomes _Instance and survives scene loads.
		if(_Instance==null)
        {
            _Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
		if(isShow)
        {
            // Uses realtimeSinceStartup, so the two seconds still pass while time scale is zero; a
            // new ShowDialog restarts the count.
            if(Time.realtimeSinceStartup-shownAtTime>=2)
            {
                isShow = false;
                HideDialog();
                shownAtTime = 0;
            }
            
        }
	}

    public void ShowDialog(string info="暂无广告")
    {
        dialog.SetActive(true);
        text.text = info;
        shownAtTime = Time.realtimeSinceStartup;
        isShow = true;
    }


    public void HideDialog()
    {
        dialog.SetActive(false);
    }
}
