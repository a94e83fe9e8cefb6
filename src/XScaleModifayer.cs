/*
 * Rescales this object so its measured width matches a share of the screen width. It does this
 * once on Awake and, unless calulateStartOnly is set, on every physics step.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;
	public float XMaxSize = 10;
	// Use this for initialization
	void Awake () {
		Calculate ();
	}

	void FixedUpdate () {
		if(!calulateStartOnly)
			Calculate ();
	}

	public void Calculate(){
		Rect rectBounds = PreviewScreenUtil.getObjectBounds (gameObject);

		// The target width is XMaxSize percent of the screen width; a screen 1080 pixels wide with
		// the default 10 gives 108.
		float newsize = Screen.width / 100f * XMaxSize;
		if (rectBounds.width < newsize && scaleDownOnly)
			return;
		
		float factor = newsize / rectBounds.width;

		transform.localScale = transform.localScale * factor;
	}


}
