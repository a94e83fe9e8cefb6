/*
 * Scrolls a row or column of elements by moving one generated child transform, under which every
 * added element is parented. Drag events from ObserverColliderPMGUI components, on this object and
 * under each added element, shift a desired position along the alignment axis. Update eases the
 * child toward that position, and releasing the drag snaps it to a page or clamps it to the list
 * bounds. Focus changes are reported as a page index, and two optional blocker colliders are sized
 * to span the screen on either side of the visible area.
 */
using UtilPMGUI = ParkingGame.Util;
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ObserverColliderPMGUI))]
public class SlideListPMGUI: MonoBehaviour {
	public enum SlideMode { Together }
	public enum SnapMode { None, CurrentPage, ListBounds }

	public AlignmentPMGUI alignment;
	public DirectionPMGUI direction;
	public SlideMode slideMode;
	public SnapMode snapMode = SnapMode.CurrentPage;

	public Vector2 visibleArea = new Vector2(175, 118);
	public Vector2 VisibleArea {
		get { return visibleArea; }
		set {
			// Setting an equal value does nothing; otherwise the collider and blockers are refit
			// before ListVisibleAreaChanged fires.
			if (visibleArea != value) {
				visibleArea = value;
				if(matchColliderToVisibleArea)
					SetBoxCollider();
				// SetBlockers needs the blocker colliders from Start; before Start they are placed
				// when Start creates them.
				if(createBlockingColliders && blockingColliders != null)
					SetBlockers();
				OnListVisibleAreaChanged(visibleArea);
			}
		}
	}

	public bool matchColliderToVisibleArea = true;
	public bool createBlockingColliders = true;
	/// <summary>
	/// Cached by SetIntEnums: the vector component scrolled along, and the direction value, negated
	/// for vertical lists, whose sign sets the layout side.
	/// </summary>
	private int intAlignment;
	private int intDirection;

	public Transform parent;
	private ObserverColliderPMGUI observerCollider;
	private BoxCollider boxCollider;
	public BoxCollider BoxCol {
		get {
			if (boxCollider == null) {
				boxCollider = (BoxCollider)GetComponent<Collider>() ;
			}
			return boxCollider;
		}
	}
	private BoxCollider[] blockingColliders;
	private bool hasEnoughElementsForMovement = true;

	private float slideSpeed;
	private float slideSpeedBase = 10f;
	/// <summary>
	/// Release speed, in world units per real second along the axis, above which a release steps
	/// one page from where the drag began.
	/// </summary>
	private float changeFingerVelocity = 30f;
	private Vector3 desiredPosition;
	private Vector3 currentPosition;
	private Vector3 offset;
	private float fingerVelocity;
	private float fingerDistance;
	private int startingFocusedElement;
	private float previousRealTime;
	private float realTime;
	private float sliderPositionMin;
	private float sliderPositionMax;
	public float elementMargin = 1f;
	public float depthElementOffset = -0.2f;
	private bool isMoving;

	public List<ListElementPMGUI> elements = new List<ListElementPMGUI>();
	
	private bool blockMoving = false;

	#region events
	public event Action BeginMove;
	void OnBeginMove() { if (BeginMove != null) BeginMove(); }

	public event Action<int> FocusChange;
	/// <summary>
	/// CalculateCurrentElement returns a page number whose sign follows the layout direction, so
	/// its absolute value is passed on.
	/// </summary>
	public void OnFocusChange() { if (FocusChange != null) FocusChange(Math.Abs(CalculateCurrentElement())); }

	public event Action<ListElementPMGUI> ElementAdded;
	void OnElementAdded(ListElementPMGUI ListElementPMGUI) { if (ElementAdded != null) ElementAdded(ListElementPMGUI); }

	public event Action ListCleared;
	void OnListCleared() { if (ListCleared != null) ListCleared(); }

	public event Action<Vector2> ListVisibleAreaChanged;
	void OnListVisibleAreaChanged(Vector2 visibleArea) { if (ListVisibleAreaChanged != null) ListVisibleAreaChanged(visibleArea); }
	#endregion

	protected void Awake () {
		if (matchColliderToVisibleArea) {
			SetBoxCollider();
		}
		// AddElement uses parent and the cached axis, so both must exist before any element is
		// added.
		CreateParent();
		SetIntEnums();
		blockMoving = false;
	}

	private void Start () {
		SetupColliders();
		if (createBlockingColliders) {
			CreateBlockingColliders();
		}
		OnFocusChange();
	}

	private void Update () {
		MoveList();
	}

	private void OnDrawGizmos() {
		Vector3 pos = transform.position;
		UtilPMGUI.DrawRect(new Rect(pos.x+(-visibleArea.x/2), transform.position.y+(-visibleArea.y/2), visibleArea.x, visibleArea.y), Color.green, transform.position.z);
	}

	private void HandleObserverColliderBeginMove (ObserverTouchPMGUI touch) {
		if(blockMoving) return;
		if (!hasEnoughElementsForMovement) {
			return;
		}
		previousRealTime = Time.realtimeSinceStartup;
		isMoving = true;
		// The starting page is kept so that a fast release moves exactly one page away from it.
		startingFocusedElement = CalculateCurrentElement();
		OnBeginMove();
	}

	private void HandleObserverColliderMoving (ObserverTouchPMGUI touch) {
		if(blockMoving) return;
		if (!hasEnoughElementsForMovement) {
			return;
		}
		offset = Vector3.zero;
		// Only the alignment-axis part of the touch delta counts; velocity divides it by the real
		// time since the last event, e.g. 6 units over 0.1 s gives 60, a flick.
		offset[intAlignment] = touch.deltaWorldPosition[intAlignment];
		desiredPosition += offset;
		fingerVelocity = offset[intAlignment]/(Time.realtimeSinceStartup-previousRealTime);
		fingerDistance += offset[intAlignment];
		previousRealTime = Time.realtimeSinceStartup;
	}

	private void HandleObserverColliderEndMove (ObserverTouchPMGUI touch) {
		if(blockMoving) return;
		if (!hasEnoughElementsForMovement) {
			return;
		}
		// Snapping only changes the target; ApplyPositionLerp then eases the list toward it on
		// later frames.
		SnapList();
		isMoving = false;
		fingerDistance = 0;
	}

	private void MoveList () {
		ApplyPositionLerp();
		MoveElements();
	}

	private void MoveElements () {
		switch (slideMode) {
			case SlideMode.Together:
				MoveListTogether();
				break;
		}
	}

	private void SnapList() {
		switch (snapMode) {
			case SnapMode.CurrentPage:
				ClampPositionToPage();
				break;
			case SnapMode.ListBounds:
				ClampPositionToBounds();
				break;
		}
	}

	private void ApplyPositionLerp () {
		CalculateMovementSpeed();
		float distance = Mathf.Abs(parent.localPosition[intAlignment]-desiredPosition[intAlignment]);
		if (distance>0.05f) {
			// The factor is real elapsed time times slideSpeed, so at 60 frames a second each step
			// covers about a sixth of the gap, regardless of Time.timeScale.
			currentPosition = Vector3.Lerp(parent.localPosition, desiredPosition, (Time.realtimeSinceStartup-realTime)*slideSpeed);
		} else if (!isMoving) {
			currentPosition = desiredPosition;
		}
		// Focus changes are raised every frame while a released list settles within 2 units of its
		// target, but not on the final jump.
		if (!isMoving && distance<2 && distance>0.05f) {
			OnFocusChange();
		}
		realTime = Time.realtimeSinceStartup;
	}

	private void MoveListTogether() {
		if (parent.localPosition != currentPosition) {
			parent.localPosition = currentPosition;
		}
	}
	
	private void CalculateMovementSpeed () {
		PositionOutOfBoundsDistance(desiredPosition);
		slideSpeed = slideSpeedBase;
	}

	/// <summary>
	/// Returns how far a position lies outside the slider bounds; with bounds -350 and 0, a
	/// position of 20 gives 20 and -100 gives 0.
	/// </summary>
	private float PositionOutOfBoundsDistance (Vector3 position) {
		if (position[intAlignment]<sliderPositionMin) {
			return Mathf.Abs(sliderPositionMin-position[intAlignment]);
		} else if (position[intAlignment]>sliderPositionMax) {
			return Mathf.Abs(sliderPositionMax-position[intAlignment]);
		}
		return 0;
	}

	/// <summary>
	/// Clamps the desired position to bounds.
	/// </summary>
	/// <returns><c>true</c>, if slider is out of bounds, <c>false</c> otherwise.</returns>
	private bool ClampPositionToBounds () {
		if (desiredPosition[intAlignment]<sliderPositionMin) {
			desiredPosition[intAlignment] = sliderPositionMin;
			return true;
		} else if (desiredPosition[intAlignment]>sliderPositionMax) {
			desiredPosition[intAlignment] = sliderPositionMax;
			return true;
		}
		return false;
	}

	private void ClampPositionToPage () {
		// A release outside the bounds is only clamped to the nearer bound; inside them the list
		// snaps to the nearest page, or after a flick to the page beside the starting one.
		if (!ClampPositionToBounds()) {
			int position = CalculateCurrentElement();
			if (Mathf.Abs(fingerVelocity)>changeFingerVelocity) {
				position = startingFocusedElement + (int)Mathf.Sign(fingerVelocity);
				// The sign of -intDirection makes the index non-negative for the clamp, then
				// restores its sign: with intDirection 1 and three elements, a leftward flick from
				// page 0 gives -1, then 1, clamped to 1, then back to -1.
				position = Mathf.Clamp(position*(int)Mathf.Sign(-intDirection), 0, elements.Count-1)*(int)Mathf.Sign(-intDirection);
			}
			desiredPosition[intAlignment] = position*visibleArea[intAlignment];
		}
	}

	private void SetMovementBounds (float lastElementPosition) {
		switch (snapMode) {
			case SnapMode.CurrentPage:
				// Paged bounds run from 0 to the negated last element position; a last element at
				// 350 with intDirection 1 gives min -350 and max 0.
				if (intDirection<0) {
					sliderPositionMax = -lastElementPosition;
					sliderPositionMin = 0;
				} else {
					sliderPositionMax = 0;
					sliderPositionMin = -lastElementPosition;
				} 
				break;
			// Bounded limits let the end elements' edges meet the visible edges: with intDirection
			// 1, width 175 and 50-wide ends, max is -62.5, and a last element at 400 gives min
			// -337.5.
			case SnapMode.ListBounds:
				if (intDirection<0) {
					sliderPositionMin = VisibleArea[intAlignment]/2 + intDirection * elements[0].Size[intAlignment]/2;
					sliderPositionMax = -lastElementPosition - VisibleArea[intAlignment]/2 - intDirection * elements[elements.Count-1].Size[intAlignment]/2;
				} else {
					sliderPositionMax = -VisibleArea[intAlignment]/2 + intDirection * elements[0].Size[intAlignment]/2;
					sliderPositionMin = -lastElementPosition + VisibleArea[intAlignment]/2 - intDirection * elements[elements.Count-1].Size[intAlignment]/2;
				}
				break;
		}
	}

	private void SetMovementBlock () {
		switch (snapMode) {
			case SnapMode.CurrentPage:
				hasEnoughElementsForMovement = elements.Count>1;
				break;
			case SnapMode.ListBounds:
				if (elements.Count>0) {
					ListElementPMGUI firstElement = elements[0];
					ListElementPMGUI lastElement = elements[elements.Count-1];
					// The span is the distance between the end centres plus both full sizes;
					// centres 0 and 100 with sizes 50 give 200, which exceeds a 175 wide area.
					float size = Mathf.Abs(firstElement.transform.localPosition[intAlignment] - lastElement.transform.localPosition[intAlignment]);
					size += firstElement.Size[intAlignment] + lastElement.Size[intAlignment];
					hasEnoughElementsForMovement = (size>VisibleArea[intAlignment]);
				} else {
					hasEnoughElementsForMovement = false;
				}
				break;
		}
	}

	public int CalculateCurrentElement () {
		// Rounds the target to the nearest page, e.g. -200 over 175 is -1.14 and so -1.
		return Mathf.RoundToInt(desiredPosition[intAlignment]/visibleArea[intAlignment]);
	}

	public void AddElement (ListElementPMGUI element) {
		element.transform.parent = parent;
		Vector3 position = Vector3.forward*depthElementOffset;
		switch (snapMode) {
			case SnapMode.CurrentPage:
				// Paged elements sit one visible width apart, the third at 350 for width 175;
				// bounded ones follow the last by half of each size plus elementMargin, e.g. 0 +
				// 25 + 1 + 15 = 41.
				position[intAlignment] = visibleArea[intAlignment]*elements.Count*intDirection;
				break;
			case SnapMode.ListBounds:
				if (elements.Count==0) {
					position[intAlignment] = 0;
				} else {
					ListElementPMGUI lastElement = elements[elements.Count-1];
					position[intAlignment] = lastElement.transform.localPosition[intAlignment];
					position[intAlignment] += (lastElement.Size[intAlignment]/2 + elementMargin + element.Size[intAlignment]/2) * intDirection;
				}
				break;
		}
		// The element must be in the list and placed before the bounds and movement checks, since
		// both read the last element.
		elements.Add(element);
		SetMovementBounds(position[intAlignment]);
		element.transform.localPosition = position;
		SetMovementBlock();
		UtilPMGUI.MoveToLayer(element.transform, gameObject.layer); 
		SetUpelementsColliders(element);
		ResetSliderPlacement();
		OnElementAdded(element);
	}

	private void ResetSliderPlacement () {
		// Both positions go to the bound that shows the first element, which for a paged list is 0
		// in either direction.
		if (intDirection<0) {
			currentPosition[intAlignment] = sliderPositionMin;
			desiredPosition[intAlignment] = sliderPositionMin;
		} else {
			currentPosition[intAlignment] = sliderPositionMax;
			desiredPosition[intAlignment] = sliderPositionMax;
		}
		MoveList();
	}

	public void SetCurrentElement (int element) {
		if(blockMoving)
			SetCurrentElement(element, false);
		else
			SetCurrentElement(element, true);
	}

	public void SetCurrentElement (int element, bool animate) {
		// The clamped index takes the sign of -intDirection: index 5 in a three element list with
		// intDirection 1 becomes -2, a target of -350 for width 175.
		element = Mathf.Clamp(element, 0, elements.Count-1)*(-intDirection);
		desiredPosition[intAlignment] = element*visibleArea[intAlignment];
		OnBeginMove();
		// Without animation the child moves at once and focus is raised here; otherwise Update
		// eases it toward the target.
		if (!animate) {
			currentPosition[intAlignment] = desiredPosition[intAlignment];
			MoveElements();
			OnFocusChange();
		}
	}

	public void SwitchToElementByOne (int direction) {
		// Mathf.Sign returns 1 for 0, so a direction of 0 steps forward.
		SetCurrentElement(Mathf.Abs(CalculateCurrentElement())+(int)Mathf.Sign(direction));
	}

	public void ClearList () {
		foreach (ListElementPMGUI element in elements) {
			// Destroy takes effect at the end of the frame, so the objects still exist while the
			// list is reset.
			Destroy(element.gameObject);
		}

		currentPosition[intAlignment] = desiredPosition[intAlignment] = 0;
		elements.Clear();
		MoveElements();
		OnListCleared();
	}

	private void SetUpelementsColliders (ListElementPMGUI element) {
		// Every ObserverColliderPMGUI under the element forwards its drags to this list, so
		// dragging an element scrolls the list.
		ObserverColliderPMGUI[] colliders = element.GetComponentsInChildren<ObserverColliderPMGUI>();
		foreach (ObserverColliderPMGUI collider in colliders) {
			SetColliderEvents(collider);
		}
	}

	public void DisconnectElementsColliders (ListElementPMGUI element) {
		ObserverColliderPMGUI[] colliders = element.GetComponentsInChildren<ObserverColliderPMGUI>();
		foreach (ObserverColliderPMGUI collider in colliders) {
			RemoveColliderEvents(collider);
		}
	}

	private void CreateBlockingColliders () {
		GameObject blockers = new GameObject("CollisionBlockers");
		blockers.transform.parent = transform;
		blockers.transform.localPosition = Vector3.zero;
		blockers.transform.localRotation = Quaternion.identity;
		blockers.transform.localScale = Vector3.one;
		CreateBlockers(blockers.transform);
		SetBlockers();
	}

	private void CreateBlockers (Transform parent) {
		blockingColliders = new BoxCollider[2];
		for (int i=0; i<2; i++) {
			// Each blocker carries a BoxCollider and an ObserverColliderPMGUI on this object's
			// layer; their drag events are not subscribed here.
			GameObject blocker = new GameObject("CollisionBlocker"+(i+1), new Type[]{typeof(BoxCollider), typeof(ObserverColliderPMGUI)});
			blocker.layer = gameObject.layer;
			blocker.transform.parent = parent;
			blocker.transform.localPosition = Vector3.zero;
			blocker.transform.localRotation = Quaternion.identity;
			blocker.transform.localScale = Vector3.one;
			blockingColliders[i] = blocker.GetComponent<BoxCollider>();
		}
	}

	private void SetBlockers () {
		Camera uiCamera = DragObserverPMGUI.Instance.Cam;
		// orthographicSize is half the view height; for horizontal lists the screen aspect turns
		// it into half the view width.
		float screenSize = uiCamera.orthographicSize;
		if (alignment == AlignmentPMGUI.Horizontal) {
			screenSize *= (float)Screen.width/(float)Screen.height;
		}
		// Each blocker runs from a visible edge to the screen edge, shifted by the list's local
		// offset; half-width 177.8, offset 0 and width 175 give 90.3.
		float firstBlockerPosition = screenSize+transform.localPosition[intAlignment]-visibleArea[intAlignment]/2;
		float secondBlockerPosition = screenSize-transform.localPosition[intAlignment]-visibleArea[intAlignment]/2;
		int nonAligned = (intAlignment+1)%2;
		Vector3 firstBlockerSize = new Vector3();
		firstBlockerSize[intAlignment] = firstBlockerPosition;
		firstBlockerSize[nonAligned] = VisibleArea[nonAligned];
		Vector3 secondBlockerSize = new Vector3();
		secondBlockerSize[intAlignment] = secondBlockerPosition;
		secondBlockerSize[nonAligned] = VisibleArea[nonAligned];
		blockingColliders[0].size = firstBlockerSize;
		blockingColliders[1].size = secondBlockerSize;
		int aligned = 1;
		if (alignment == AlignmentPMGUI.Vertical) {
			aligned = -1;
		}
		Vector3 position = Vector3.zero;
		position.z = -0.9f;
		// Blockers are centred half their length plus half the visible area from the middle, e.g.
		// 132.65, the first on the positive side, or the negative side for vertical lists.
		position[intAlignment] = aligned*(blockingColliders[0].size[intAlignment]/2+VisibleArea[intAlignment]/2);
		position[nonAligned] = 0;
		blockingColliders[0].transform.localPosition = position;
		position[intAlignment] = -aligned*(blockingColliders[1].size[intAlignment]/2+VisibleArea[intAlignment]/2);
		position[nonAligned] = 0;
		blockingColliders[1].transform.localPosition = position;
	}

	private void SetupColliders () {
		observerCollider = GetComponent<ObserverColliderPMGUI>();
		observerCollider.registerInAreaOnly = false;
		SetColliderEvents(observerCollider);
	}

	private void SetColliderEvents (ObserverColliderPMGUI collider) {
		collider.registerInAreaOnly = false;
		collider.BeginMove += HandleObserverColliderBeginMove;
		collider.Moving += HandleObserverColliderMoving;
		collider.EndMove += HandleObserverColliderEndMove;
	}

	public void RemoveColliderEvents (ObserverColliderPMGUI collider) {
		collider.BeginMove -= HandleObserverColliderBeginMove;
		collider.Moving -= HandleObserverColliderMoving;
		collider.EndMove -= HandleObserverColliderEndMove;
	}

	private void SetBoxCollider () {
		BoxCol.size = new Vector3(visibleArea.x, visibleArea.y, 0);
		BoxCol.center = Vector3.zero;
	}

	private void SetIntEnums() {
		intAlignment = (int)alignment;
		if(alignment==AlignmentPMGUI.Horizontal)
			intDirection = (int)direction;
		else
			intDirection = -(int)direction;
	}

	private void CreateParent () {
		GameObject parentObject = new GameObject("Parent");
		parentObject.transform.parent = this.transform;
		parentObject.transform.localPosition = Vector3.zero;
		parent = parentObject.transform;
	}
}
