/*
 * Shows the value of the nearest Slider on this object or a parent in this object's Text,
 * refreshing on each value change and once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderText : MonoBehaviour {
	private Slider mySlider;
	private Text myText;

	void Awake(){
		mySlider = GetComponentInParent<Slider> ();
		if (mySlider != null) {
			mySlider.onValueChanged.AddListener ((float val) => {
				UpdateTex ();
			});
		}

		myText = GetComponent<Text> ();
		UpdateTex ();
	}

	public void UpdateTex(){
		if (mySlider != null && myText != null) {
			myText.text = mySlider.value.ToString ();
		}
	}
}
