/*
 * Only logs a message when the object awakes; it holds no state.
 */
using UnityEngine;

public class AdsMgr : MonoBehaviour {

    private void Awake()
    {
        Debug.Log("killer--AdsMgr--Awake");
    
    }
}
