/*
 * Lets two held buttons step an ElementsBar's integer value, the first increasing and the second
 * decreasing, repeating faster the longer they are held. Each press resets the delay, and release
 * or cancel stops the repeats.
 */
using UnityEngine;

[RequireComponent(typeof(ElementsBar))]
public class ElementsBarSlider : MonoBehaviour {
	public bool debug;
	ElementsBar bar;
	public Button[] buttons;
	int valueChange;

	bool isPressed;
	float startTime;
	private float valueChangeIntervalMax = 0.9f;
	private float valueChangeIntervalMin = 0.1f;
	private float valueChangeIntervalCurrent = 1f;

	void Start () {
		bar = GetComponent<ElementsBar>();
		// With fewer than two buttons no handlers are attached and the slider does nothing.
		if (buttons.Length > 1) {
			buttons[0].ButtonDown += HandleButtonPressedIncrease;
			buttons[1].ButtonDown += HandleButtonPressedDecrease;
			buttons[0].ButtonUp += HandleButtonReleased;
			buttons[0].ButtonCancel += HandleButtonReleased;
			buttons[1].ButtonUp += HandleButtonReleased;
			buttons[1].ButtonCancel += HandleButtonReleased;
		}
	}

	void Update(){
		if (debug) {
			Debug.Log(bar.ValueInt);
		}
		if (isPressed) {
			if(Time.realtimeSinceStartup - startTime > valueChangeIntervalCurrent){
				bar.ValueInt += valueChange;
				// The delay halves after each step, 0.9, 0.45, 0.225, 0.1125, then stays at 0.1.
				valueChangeIntervalCurrent = Mathf.Clamp(valueChangeIntervalCurrent / 2f, valueChangeIntervalMin, valueChangeIntervalMax);
		
				startTime = Time.realtimeSinceStartup;
			}
		}
	}
	void HandleButtonPressedIncrease(Button button){
		ResetValueChangeInterval();
		isPressed = true;
		valueChange = 1;
	}
	void HandleButtonPressedDecrease(Button button){
		ResetValueChangeInterval();
		isPressed = true;
		valueChange = -1;
	}
	void HandleButtonReleased(Button button){
		isPressed = false;
	}

	private void ResetValueChangeInterval(){
		valueChangeIntervalCurrent = valueChangeIntervalMax;
		// Backdating startTime by the full interval makes the first step happen on the next Update
		// after the press.
		startTime = Time.realtimeSinceStartup - valueChangeIntervalCurrent;
	}
}
