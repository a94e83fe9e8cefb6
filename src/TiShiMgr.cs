/*
 * Shows the Tishi object and hides it two seconds later; the first instance to start becomes
 * _Instance.
 */
using UnityEngine;

public class TiShiMgr : MonoBehaviour {
    public static TiShiMgr _Instance;
    public GameObject Tishi;
    // Use this for initialization
    void Start () {
		if(_Instance==null)
        {
            _Instance = this;
        }
	}
	
    public void ShowTishi()
    {
        Tishi.SetActive(true);
        Invoke("HideTishi",2f);
    }

    public void HideTishi()
    {
        Tishi.SetActive(false);
    }
}
