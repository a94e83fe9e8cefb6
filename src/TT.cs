/*
 * Each time it is enabled, shows a random entry from message, then turns itself off half a second
 * later and clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TT : MonoBehaviour {

    public static TT _Instance;
    [SerializeField]
    string[] message;
    int index;
    public Text text;
    // Use this for initialization
    void Start () {
		if(_Instance==null)
        {
            _Instance = this;
        }
	}
	
    private void OnEnable()
    {
        // The int overload excludes Length, so the index stays in range whenever message has
        // entries.
        index = Random.Range(0, message.Length);
        text.text = message[index]; 
        Invoke("Hide",0.5f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        text.text = string.Empty;
    }
}
