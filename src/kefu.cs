/*
 * Caches the Text component in Awake, then sets a fixed string in Start; Awake runs first, so
 * _text is always set by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class kefu : MonoBehaviour {

	Text _text;
	// Use this for initialization
	void Awake () {
		_text=GetComponent<Text>();
	}
	void Start(){
		Debug.Log("killer--kefu--Start:");
		string content="客服电话：aaaaaa";
		_text.text=content;
	}
}
