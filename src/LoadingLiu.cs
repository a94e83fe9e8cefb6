/*
 * Each time this object is enabled, hides the load object one second of scaled time later.
 */
using UnityEngine;

public class LoadingLiu : MonoBehaviour {

    public GameObject load;
    private void OnEnable()
    {
        Invoke("Hide",1f);
    }
    void Hide()
    {
        load.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

    }
    private void OnDisable()
    {
        
    }

}
