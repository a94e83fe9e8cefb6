/*
 * Shows a float from 0 to 1 as a row of exSprite segments, enabling the first rounded
 * count-times-value of them, and raises ValueChange on every set. When no segments are assigned,
 * Start clones the child renderer up to elementCount and spreads the children evenly across the
 * bounds along the orientation's axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ElementsBar : MonoBehaviour {
	public enum BarOrientation {
		LeftToRight,
		RightToLeft
	}
	public BarOrientation orientation;
	public int elementCount;
	public Bounds bounds;
	BoxCollider boxCollider;
	public exSprite[] elements;
	public float val;
	public bool updateDuringEdit;
	System.Action<float> valueChangeHandlers;
	public event System.Action<float> ValueChange{
		add{
			valueChangeHandlers = (System.Action<float>)System.Delegate.Combine(valueChangeHandlers, value);
		}
		remove{
			valueChangeHandlers = (System.Action<float>)System.Delegate.Remove(valueChangeHandlers, value);
		}
	}
	public float Value{
		get{
			return val;
		}
		set{
			// Each set clamps to 0..1, updates the sprites and then notifies listeners, even when
			// the value has not changed.
			val = Mathf.Clamp01(value);
			MatchBarVisuals();
			OnValueChange();
		}
	}
	public int ValueInt {
		get {
			// Example: 10 elements at 0.34 give 3.4, rounded to 3.
			return Mathf.RoundToInt(elements.Length * Value);
		}
		set {
			if (elements != null && elements.Length > 0) {
				// Example: setting 12 on 10 elements clamps to 10 and stores 1; with no elements
				// the value becomes 0.
				Value = (float) Mathf.Clamp(value, 0, elements.Length) / elements.Length;
			} else {
				Value = 0;
			}
		}
	}

	void Start () {
		if(elements == null || elements.Length == 0){
			MatchElementCount();
			SetElementPlacement();
		}
	}
	void OnDrawGizmosSelected(){
		// bounds is stored relative to the object, so its center is shifted by the transform
		// position before drawing.
		Bounds drawBounds = new Bounds( bounds.center + transform.position, bounds.size);
		ParkingGame.Util.DrawBounds(drawBounds, Color.blue);
	}

	void MatchBarVisuals(){
		int value = ValueInt;
		for (int i = 0; i < elements.Length; i++) {
			elements[i].enabled = i < value;
		}
	}

	void MatchElementCount(){
		Renderer templateRenderer = GetComponentInChildren<Renderer>();
		int currentCount = 0;
		if(elements != null){
			currentCount = elements.Length;
		}
		if(elementCount > currentCount)
		{
			// The template child counts as one existing element when none are listed, so an empty
			// bar with elementCount 5 gets four clones.
			for (int i = 0; i < (elementCount - Mathf.Max(currentCount, 1)); i++) {
				GameObject newObj = Object.Instantiate(templateRenderer.gameObject);
				newObj.transform.parent = transform;
			}
		} else {
			for (int i = 0; i < (currentCount - elementCount); i++) {
				DestroyImmediate(elements[i].gameObject);
			}
		}
	}

	void SetElementPlacement(){
		elements = GetComponentsInChildren<exSprite>();
		int axis = GetAxis();
		int direction = GetDirection();
		Vector3 moveVector = Vector3.zero;
		moveVector[axis] = bounds.extents[axis] * -direction;
		Vector3 StartPoint = transform.position + bounds.center + moveVector;
		// Example: x extents 2, direction 1 and four elements start at center x minus 2 with a
		// step of 1, giving centers at -1.5, -0.5, 0.5 and 1.5 from the center.
		moveVector[axis] = (-moveVector[axis] * 2) / elements.Length;
		for (int i = 0; i < elements.Length ; i++) {
			elements[i].transform.position = StartPoint + moveVector / 2 + moveVector * i;
		}
	}

	int GetAxis(){
		if ((int)orientation < 2) {
			return 0;
		} else {
			return 1;
		}
	}

	int GetDirection(){
		if ((int)orientation % 2 == 1) {
			return -1;
		} else {
			return 1;
		}
	}

	void OnValueChange(){
		if (valueChangeHandlers != null) {
			valueChangeHandlers.Invoke(Value);
		}
	}
}
