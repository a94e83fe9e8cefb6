/*
 * Puts the elements of a SlideList on a visible or an invisible layer. A drag start shows every
 * element. Each focus change hides either the elements lying wholly outside the hide area, or
 * every element except the focused one. Layer indices and the hide area size are read once in
 * Awake, so later changes to the list's visible area or collider do not reach this component.
 */
using UnityEngine;
using ParkingGame;

public class SlideListElementHider : MonoBehaviour {
	public enum HideArea {
		ListVisibleArea,
		ListCollider
	}

	public string guiLayerVisible = "GUI";
	public string guiLayerInvisible = "GUIInvisible";
	public HideArea hideArea;
	private Vector2 hideAreaSize;

	private SlideList list;

	private int invisibleLayer;
	private int visibleLayer;

	public bool hideOutsideAreaOnly;
	private float maxAreaPosition;
	private float minAreaPosition;

	// Use this for initialization
	void Awake() {
		if (list == null) {
			list = GetComponent<SlideList>();
		}
		list.BeginMove += HandleListBeginMove;
		list.FocusChange += HandleListFocusChange;

		invisibleLayer = LayerMask.NameToLayer(guiLayerInvisible);
		visibleLayer = LayerMask.NameToLayer(guiLayerVisible);

		switch (hideArea) {
		case HideArea.ListVisibleArea:
			hideAreaSize = list.VisibleArea;
			break;
		case HideArea.ListCollider:
			hideAreaSize = list.BoxCol.size;
			break;
		default:
			break;
		}
	}

	void HandleListBeginMove() {
		// Make all list elements visible
		foreach (var element in list.elements) {
			Util.MoveToLayer(element.transform, visibleLayer);
		}
	}

	void HandleListFocusChange(ListElement item) {
		// Show Element
		// Hide other elements
		minAreaPosition = list.transform.position[(int)list.alignment]-hideAreaSize[(int)list.alignment]/2;
		maxAreaPosition = list.transform.position[(int)list.alignment]+hideAreaSize[(int)list.alignment]/2;
		for (int i=0; i<list.elements.Count; i++) {
			if (hideOutsideAreaOnly) {
				float min = list.elements[i].transform.position[(int)list.alignment] - list.elements[i].Size[(int)list.alignment] / 2;
				float max = list.elements[i].transform.position[(int)list.alignment] + list.elements[i].Size[(int)list.alignment]/2;
				// Any overlap keeps an element shown: one centred at 100 with size 50 spans 75 to
				// 125 and stays visible.
				if (max<minAreaPosition || min>maxAreaPosition) {
					HideListElement(list.elements[i]);
				} else {
					Util.MoveToLayer(list.elements[i].transform, visibleLayer);
				}
			} else {
				// The focused element is not moved here, so it keeps whatever layer it already
				// had.
				if(list.elements[i]!=item)
					HideListElement(list.elements[i]);
			}
		}
	}

	void HideListElement(ListElement element) {
		Util.MoveToLayer(element.transform, invisibleLayer);
	}
}
