/*
 * Shows a row of indicator buttons, one for each slide list element, highlights the one for the
 * focused element, and places next and previous buttons at the ends of the row. Slide list events
 * drive it: each added element creates an indicator and re-lays the row, each focus change moves
 * the highlight and hides the arrow at either end, and clearing the list destroys the indicators.
 * Clicking an indicator or an arrow, or pressing T, asks the slide list to move focus.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementIndicator : MonoBehaviour {

	public SlideList slideList;
	public SwitchButton indicatorModel;
	public Button buttonNext;
	public Button buttonPrevius;
	private SwitchButton currentIndicator;

	private float indicatorSize;
	/// <summary>
	/// Holds one entry per added element, null when no model is set, so an element index is also an
	/// indicator index.
	/// </summary>
	private List<SwitchButton> indicators = new List<SwitchButton>();
	private float separation = 0.1f;
	private float buttonsSeparation = 1f;

	void Awake() {
		slideList.ElementAdded += this.HandleSlideListElementAdded;
		slideList.FocusChange += this.HandleSlideListFocusChange;
		slideList.ListCleared += this.HandleSlideListListCleared;
		if (buttonNext) {
			buttonNext.ButtonUp += this.HandleButtonNextButtonPressed;
		}
		if (buttonPrevius) {
            buttonPrevius.ButtonUp += this.HandleButtonPreviusButtonPressed;
        }
	}

    private void HandleButtonPreviusButtonPressed(Button obj)
    {  slideList.SwitchToElementByOne(-1);
    }

    private void Update()
    {
         // The T key steps forward one element, the same as the next button.
         if( Input.GetKeyDown( KeyCode.T ) )
             slideList.SwitchToElementByOne(1);
    }

    private void HandleButtonNextButtonPressed(Button obj)
    {
        slideList.SwitchToElementByOne(1);
    }

	private void HandleSlideListFocusChange(ListElement listElement) {
		// In Rotation mode the highlight and arrow states are left unchanged.
		if (slideList.movementBounds != SlideList.ElementMovementBounds.Rotation) {
			int index = slideList.elements.IndexOf(listElement);
			if (indicators.Count > index && index >= 0 && indicators.Count > 0) {
				if (currentIndicator != null) {
					currentIndicator.SetStateWithoutEvent(false);
				}
				currentIndicator = indicators[index];
				if (currentIndicator != null) {
					currentIndicator.SetStateWithoutEvent(true);
				}
                // The previous arrow hides at the first index and the next arrow at the last, so
                // with a single indicator both are hidden.
                if (index == 0) {
                	if (buttonPrevius) {
                    	buttonPrevius.gameObject.SetActive(false);
                	}
                } else {
                    if (buttonPrevius && !buttonPrevius.gameObject.activeInHierarchy) {
                        buttonPrevius.gameObject.SetActive(true);
                    }
                }

                if (index == indicators.Count - 1) {
                    if (buttonNext) {
                        buttonNext.gameObject.SetActive(false);
                    }
                } else {
                    if (buttonNext && !buttonNext.gameObject.activeInHierarchy) {
                        buttonNext.gameObject.SetActive(true);
                    }
                }
			}
		}
	}

	private void HandleSlideListElementAdded(ListElement obj) {
		CreateIndicator();
		// A lone indicator and both arrows are hidden, and from two indicators on they are all
		// shown; the focus call after this hides the arrow at the current end again.
		if (indicators.Count < 2) {
			SetIndicatorVisibility(false);
		} else {
			SetIndicatorVisibility(true);
		}
		// Mathf.Abs makes a negative CalculateCurrentElement result usable as a list index.
		HandleSlideListFocusChange(slideList.elements[Mathf.Abs(slideList.CalculateCurrentElement())]);
	}

	private void SetIndicatorVisibility(bool state) {
		foreach (SwitchButton indicator in indicators) {
			if (indicator != null) {
				indicator.gameObject.SetActive(state);
			}
		}
		if (buttonNext) {
			buttonNext.gameObject.SetActive(state);
		}
		if (buttonPrevius) {
			buttonPrevius.gameObject.SetActive(state);
		}
	}

	private void HandleSlideListListCleared() {
		foreach (SwitchButton indicator in indicators) {
			if (indicator != null) {
				Destroy(indicator.gameObject);
			}
		}
		indicators.Clear();
	}

	private void CreateIndicator() {
		SwitchButton newIndicator = null;
		if (indicatorModel != null) {
			newIndicator = Instantiate(indicatorModel);
			newIndicator.transform.parent = transform;
			newIndicator.gameObject.layer = gameObject.layer;
			// The model's collider width sets the spacing of the whole row, so the model needs a
			// Collider.
			indicatorSize = newIndicator.GetComponent<Collider>().bounds.size.x;
			newIndicator.ButtonUp += this.HandleButtonPressed;
		}
		// A null entry is still added when there is no model, keeping one entry per element.
		indicators.Add(newIndicator);
		PlaceIndicators();
	}

	private void PlaceIndicators() {
		if (indicatorModel != null) {
			Vector3 basePosition = Vector3.zero;
			// Example: 3 indicators 1 wide with 0.1 separation give a base x of -1.65 and
			// indicator centers at -1.15, -0.05 and 1.05.
			basePosition.x = -(float)indicators.Count / 2f * (indicatorSize + separation);
			for (int i = 0; i < indicators.Count; i++) {
				indicators[i].transform.localPosition = (basePosition + indicatorSize / 2f * Vector3.right + Vector3.right * i * (indicatorSize + separation));
			}
			PlaceButtons(basePosition);
		}
	}

	private void PlaceButtons(Vector3 basePosition) {
		PlaceButton(buttonNext, 1, basePosition);
		PlaceButton(buttonPrevius, -1, basePosition);
	}

	private void PlaceButton(Button button, int direction, Vector3 basePosition) {
		if (!button) {
			return;
		}
		// basePosition is a struct copy, so flipping it does not affect the other call; in the
		// example above next starts from +1.65 and previous from -1.65, each pushed outward by its
		// half width plus buttonsSeparation.
		basePosition.x *= -direction;
		bool stateChanged = false;
		// An inactive button is activated only long enough to be measured, then deactivated again.
		if (!button.gameObject.activeInHierarchy) {
			button.gameObject.SetActive(true);
			stateChanged = true;
		}

		Bounds newButtonBounds = ParkingGame.Util.CalculateObjectBounds(button.gameObject);
		button.transform.localPosition = basePosition + Vector3.right * direction * (newButtonBounds.extents.x + buttonsSeparation);

		if (stateChanged) {
			button.gameObject.SetActive(false);
		}
	}

	private void HandleButtonPressed(Button button) {
		// The pressed indicator's position in the list is the element index to focus.
		slideList.SetCurrentElement(indicators.IndexOf((SwitchButton)button));
	}
}
