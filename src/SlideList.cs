/*
 * A touch drag along the list's axis shifts desiredPosition, Update eases currentPosition toward
 * it and writes it to parent's local position, and release snaps desiredPosition to a page or to
 * the end bounds. Positions count in local units along the component picked by intAlignment; one
 * page is the visible area's length, element i of a CurrentPage list sits at i pages times
 * intDirection, so showing it needs the parent at minus that. AddElement lays each element after
 * the last, recomputes the bounds and whether the list can move, and jumps back to the first
 * element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Swipe-driven list that moves a child "Parent" transform along one axis and snaps it to pages or
/// to the list's ends; with Rotation bounds the pages wrap around. The ListElements found under the
/// list at Start become its elements (then ListCreated); more can be added with AddElement.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ObserverCollider))]
public class SlideList : MonoBehaviour {
	public enum SlideMode { Together }
	/// <summary>
	/// None leaves the list where the finger let go; ListBounds keeps it between the first and last
	/// elements' outer edges.
	/// </summary>
	public enum SnapMode { None, CurrentPage, ListBounds }
	public enum ElementMovementBounds { Clamp, Rotation }
	/// <summary>
	/// Cast to int gives the sign of the axis along which the elements follow each other.
	/// </summary>
	public enum ListDirection { Negative = -1, Positive = 1 }

	public Alignment alignment;
	public ListDirection direction = ListDirection.Positive;
	public SlideMode slideMode;
	public SnapMode snapMode = SnapMode.CurrentPage;
	public ElementMovementBounds movementBounds;
	public bool addChildElementsOnStart = true;

	public Vector2 visibleArea = new Vector2(175, 118);
	public Vector2 VisibleArea {
		get { return visibleArea; }
		set {
			// Only a real change refits the collider, resizes the blockers once Start has made
			// them, and raises the event.
			if (visibleArea != value) {
				visibleArea = value;
				if (matchColliderToVisibleArea)
					SetBoxCollider();
				if (createBlockingColliders && blockingColliders != null)
					SetBlockers();
				OnListVisibleAreaChanged(visibleArea);
			}
		}
	}

	public bool matchColliderToVisibleArea = true;
	public bool createBlockingColliders = true;
	/// <summary>
	/// Component index of the slide axis and sign of the element order, both fixed in Awake.
	/// </summary>
	private int intAlignment;
	private int intDirection;

	public Transform parent;
	private ObserverCollider observerCollider;
	private BoxCollider boxCollider;
	public BoxCollider BoxCol {
		get {
			if (boxCollider == null) {
				boxCollider = GetComponent<BoxCollider>();
			}
			return boxCollider;
		}
	}
	private BoxCollider[] blockingColliders;
	/// <summary>
	/// False makes every drag handler return at once.
	/// </summary>
	private bool hasEnoughElementsForMovement = true;

	private float slideSpeed = 10f;
	/// <summary>
	/// Finger speed, in world units per second, above which a release counts as a flick.
	/// </summary>
	private float changeFingerVelocity = 30f;
	private Vector3 desiredPosition;
	/// <summary>
	/// desiredPosition is where the list should rest; currentPosition is what was last written to
	/// parent.
	/// </summary>
	private Vector3 currentPosition;
	private float fingerVelocity;
	private float previousRealTime;
	private float realTime;
	/// <summary>
	/// Signed page the drag started on, used by flicks.
	/// </summary>
	private int startingFocusedElement;
	/// <summary>
	/// Limits of desiredPosition along the axis, set by SetMovementBounds.
	/// </summary>
	private float sliderPositionMin;
	private float sliderPositionMax;
	public float elementMargin = 1f;
	public float depthElementOffset = -0.2f;
	private bool isMoving;

	public List<ListElement> elements = new List<ListElement>();

	/// <summary>
	/// Wrapping is only done when pages are snapped to.
	/// </summary>
	private bool Rotating {
		get { return movementBounds == ElementMovementBounds.Rotation && snapMode == SnapMode.CurrentPage; }
	}

	#region events
	public event Action BeginMove;
	void OnBeginMove() { if (BeginMove != null) BeginMove(); }

	public event Action<ListElement> FocusChange;
	/// <summary>
	/// Raised with the element the list rests on (every frame of the final approach).
	/// </summary>
	public void OnFocusChange() {
		if (FocusChange != null && elements.Count > 0) {
			// Math.Abs turns the signed page into an index, and the clamp keeps a position past
			// either end on the end element.
			FocusChange(elements[Mathf.Clamp(Math.Abs(CalculateCurrentElement()), 0, elements.Count - 1)]);
		}
	}

	public event Action<ListElement> ElementAdded;
	void OnElementAdded(ListElement element) { if (ElementAdded != null) ElementAdded(element); }

	public event Action ListCreated;
	void OnListCreated() { if (ListCreated != null) ListCreated(); }

	public event Action ListCleared;
	void OnListCleared() { if (ListCleared != null) ListCleared(); }

	public event Action<Vector2> ListVisibleAreaChanged;
	void OnListVisibleAreaChanged(Vector2 area) { if (ListVisibleAreaChanged != null) ListVisibleAreaChanged(area); }
	#endregion

	/// <summary>
	/// Awake sets up parent and the axis, which AddElement needs.
	/// </summary>
	protected void Awake() {
		if (matchColliderToVisibleArea) {
			SetBoxCollider();
		}
		CreateParent();
		SetIntEnums();
	}

	private void Start() {
		SetupColliders();
		if (createBlockingColliders) {
			CreateBlockingColliders();
		}
		if (addChildElementsOnStart) {
			// Inactive children count too; the Contains check skips elements already added through
			// AddElement.
			foreach (ListElement element in GetComponentsInChildren<ListElement>(true)) {
				if (!elements.Contains(element)) {
					AddElement(element);
				}
			}
			OnListCreated();
		}
		OnFocusChange();
	}

	private void Update() {
		MoveList();
	}

	private void OnDrawGizmos() {
		Vector3 pos = transform.position;
		ParkingGame.Util.DrawRect(new Rect(pos.x - visibleArea.x / 2, pos.y - visibleArea.y / 2, visibleArea.x, visibleArea.y), Color.green, pos.z);
	}

	private void HandleObserverColliderBeginMove(ObserverTouch touch) {
		if (!hasEnoughElementsForMovement) {
			return;
		}
		previousRealTime = Time.realtimeSinceStartup;
		isMoving = true;
		// A page number, not an element index: with intDirection 1 it is minus the element shown.
		startingFocusedElement = Mathf.RoundToInt(desiredPosition[intAlignment] / visibleArea[intAlignment]);
		OnBeginMove();
	}

	private void HandleObserverColliderMoving(ObserverTouch touch) {
		if (!hasEnoughElementsForMovement) {
			return;
		}
		float offset = touch.deltaWorldPosition[intAlignment];
		desiredPosition[intAlignment] += offset;
		float elapsed = Time.realtimeSinceStartup - previousRealTime;
		// Velocity from the latest move only, so the release speed is that of the last finger
		// step.
		fingerVelocity = elapsed > 0 ? offset / elapsed : 0;
		previousRealTime = Time.realtimeSinceStartup;
	}

	private void HandleObserverColliderEndMove(ObserverTouch touch) {
		if (!hasEnoughElementsForMovement) {
			return;
		}
		SnapList();
		isMoving = false;
	}

	private void MoveList() {
		ApplyPositionLerp();
		MoveElements();
	}

	private void MoveElements() {
		if (parent.localPosition != currentPosition) {
			parent.localPosition = currentPosition;
		}
		if (Rotating) {
			WrapElements();
		}
	}

	/// <summary>
	/// Keeps every element within half the list's length of the visible centre, so the pages
	/// follow each other round and round.
	/// </summary>
	private void WrapElements() {
		float page = visibleArea[intAlignment];
		float length = page * elements.Count;
		for (int i = 0; i < elements.Count; i++) {
			Vector3 position = elements[i].transform.localPosition;
			float basePosition = page * i * intDirection;
			float shown = basePosition + currentPosition[intAlignment];
			// Example: page 100, four elements, intDirection 1, currentPosition 0: element 3 has
			// shown 300, wrapped Repeat(500, 400) - 200 = -100, so it moves to -100, one page
			// before element 0.
			float wrapped = Mathf.Repeat(shown + length / 2, length) - length / 2;
			position[intAlignment] = basePosition + (wrapped - shown);
			elements[i].transform.localPosition = position;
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

	private void ApplyPositionLerp() {
		float distance = Mathf.Abs(parent.localPosition[intAlignment] - desiredPosition[intAlignment]);
		if (distance > 0.05f) {
			// The lerp factor is real seconds since the last frame times slideSpeed, so at 60
			// frames a second each frame covers about a sixth of the gap, whatever Time.timeScale
			// is.
			currentPosition = Vector3.Lerp(parent.localPosition, desiredPosition, (Time.realtimeSinceStartup - realTime) * slideSpeed);
		} else if (!isMoving) {
			// Within 0.05 of the target and not dragged, the list lands on it exactly; while
			// dragged it stays put.
			currentPosition = desiredPosition;
		}
		// The window is 0.05 to 2 units from the target, and only after release.
		if (!isMoving && distance < 2 && distance > 0.05f) {
			OnFocusChange();
		}
		realTime = Time.realtimeSinceStartup;
	}

	private bool ClampPositionToBounds() {
		// A wrapping list has no ends, so it is never clamped.
		if (Rotating) {
			return false;
		}
		if (desiredPosition[intAlignment] < sliderPositionMin) {
			desiredPosition[intAlignment] = sliderPositionMin;
			return true;
		} else if (desiredPosition[intAlignment] > sliderPositionMax) {
			desiredPosition[intAlignment] = sliderPositionMax;
			return true;
		}
		return false;
	}

	private void ClampPositionToPage() {
		if (!ClampPositionToBounds()) {
			// Inside the bounds the nearest page is taken unless the release was a flick.
			int position = Mathf.RoundToInt(desiredPosition[intAlignment] / visibleArea[intAlignment]);
			// A flick moves exactly one page from where the drag began.
			if (Mathf.Abs(fingerVelocity) > changeFingerVelocity) {
				position = startingFocusedElement + (int)Mathf.Sign(fingerVelocity);
				if (!Rotating) {
					// Multiplying by the sign of -intDirection turns the page into an element
					// index, which is clamped and turned back. Example, intDirection 1, three
					// elements: from page -2 a negative flick gives -3, index 3, clamped to 2,
					// page -2, so the list stays on the last element.
					position = Mathf.Clamp(position * (int)Mathf.Sign(-intDirection), 0, elements.Count - 1) * (int)Mathf.Sign(-intDirection);
				}
			}
			desiredPosition[intAlignment] = position * visibleArea[intAlignment];
		}
	}

	private void SetMovementBounds(float lastElementPosition) {
		switch (snapMode) {
			case SnapMode.CurrentPage:
				// One bound is 0, showing the first element, the other minus the last element's
				// position, showing the last.
				if (intDirection < 0) {
					sliderPositionMax = -lastElementPosition;
					sliderPositionMin = 0;
				} else {
					sliderPositionMax = 0;
					sliderPositionMin = -lastElementPosition;
				}
				break;
			case SnapMode.ListBounds:
				if (intDirection < 0) {
					sliderPositionMin = VisibleArea[intAlignment] / 2 + intDirection * elements[0].Size[intAlignment] / 2;
					sliderPositionMax = -lastElementPosition - VisibleArea[intAlignment] / 2 - intDirection * elements[elements.Count - 1].Size[intAlignment] / 2;
				} else {
					// The first element's outer edge rests on the visible area's edge at one bound
					// and the last element's at the other. Example, intDirection 1, visible length
					// 100, first element size 20: max is -50 + 10 = -40, putting that element's
					// low edge at -50.
					sliderPositionMax = -VisibleArea[intAlignment] / 2 + intDirection * elements[0].Size[intAlignment] / 2;
					sliderPositionMin = -lastElementPosition + VisibleArea[intAlignment] / 2 - intDirection * elements[elements.Count - 1].Size[intAlignment] / 2;
				}
				break;
		}
	}

	private void SetMovementBlock() {
		switch (snapMode) {
			case SnapMode.CurrentPage:
				// A single page has nowhere to go.
				hasEnoughElementsForMovement = elements.Count > 1;
				break;
			case SnapMode.ListBounds:
				if (elements.Count > 0) {
					ListElement firstElement = elements[0];
					ListElement lastElement = elements[elements.Count - 1];
					// Distance between the end elements' centres plus both full sizes, compared
					// with the visible length.
					float size = Mathf.Abs(firstElement.transform.localPosition[intAlignment] - lastElement.transform.localPosition[intAlignment]);
					size += firstElement.Size[intAlignment] + lastElement.Size[intAlignment];
					hasEnoughElementsForMovement = size > VisibleArea[intAlignment];
				} else {
					hasEnoughElementsForMovement = false;
				}
				break;
		}
	}

	/// <summary>
	/// The page the list rests on, signed by the list's direction (callers take Math.Abs); with
	/// Rotation it is wrapped into the element range.
	/// </summary>
	public int CalculateCurrentElement() {
		int position = Mathf.RoundToInt(desiredPosition[intAlignment] / visibleArea[intAlignment]);
		if (Rotating && elements.Count > 0) {
			// Example: four elements, intDirection 1, page -5 gives Repeat(5, 4) = 1, returned as
			// -1.
			int index = (int)Mathf.Repeat(-position * intDirection, elements.Count);
			return -index * intDirection;
		}
		return position;
	}

	public void AddElement(ListElement element) {
		// Reparenting comes first so the local position set below is relative to parent.
		element.transform.parent = parent;
		Vector3 position = Vector3.forward * depthElementOffset;
		switch (snapMode) {
			case SnapMode.CurrentPage:
				position[intAlignment] = visibleArea[intAlignment] * elements.Count * intDirection;
				break;
			case SnapMode.ListBounds:
				if (elements.Count == 0) {
					position[intAlignment] = 0;
				} else {
					ListElement lastElement = elements[elements.Count - 1];
					position[intAlignment] = lastElement.transform.localPosition[intAlignment];
					// Example: last element at 0 with size 20, new element size 30, margin 1: 0 +
					// (10 + 1 + 15) times intDirection = 26 times intDirection.
					position[intAlignment] += (lastElement.Size[intAlignment] / 2 + elementMargin + element.Size[intAlignment] / 2) * intDirection;
				}
				break;
		}
		// Added before the bounds and block are computed, since they read the new last element;
		// its position is set before SetMovementBlock reads it.
		elements.Add(element);
		SetMovementBounds(position[intAlignment]);
		element.transform.localPosition = position;
		SetMovementBlock();
		ParkingGame.Util.MoveToLayer(element.transform, gameObject.layer);
		SetUpElementsColliders(element);
		// Every addition moves the list back to its first element.
		ResetSliderPlacement();
		OnElementAdded(element);
	}

	private void ResetSliderPlacement() {
		if (Rotating) {
			currentPosition[intAlignment] = desiredPosition[intAlignment] = 0;
		} else if (intDirection < 0) {
			currentPosition[intAlignment] = sliderPositionMin;
			desiredPosition[intAlignment] = sliderPositionMin;
		} else {
			currentPosition[intAlignment] = sliderPositionMax;
			desiredPosition[intAlignment] = sliderPositionMax;
		}
		MoveList();
	}

	public void SetCurrentElement(int element) {
		SetCurrentElement(element, true);
	}

	public void SetCurrentElement(int element, bool animate) {
		if (elements.Count == 0) {
			return;
		}
		// Out-of-range indices go to the nearest end.
		element = Mathf.Clamp(element, 0, elements.Count - 1);
		int page = element;
		if (Rotating) {
			// The nearest page showing that element, so a wrapped list takes the short way.
			int current = -Mathf.RoundToInt(desiredPosition[intAlignment] / visibleArea[intAlignment]) * intDirection;
			// Example: four elements, current 5 (element 1), target 0: Repeat(-5, 4) = 3, more
			// than 2, so offset -1 and page 4, one step back instead of three forward.
			int offset = (int)Mathf.Repeat(element - current, elements.Count);
			if (offset > elements.Count / 2) {
				offset -= elements.Count;
			}
			page = current + offset;
		}
		desiredPosition[intAlignment] = -page * intDirection * visibleArea[intAlignment];
		OnBeginMove();
		if (!animate) {
			// Without animation the list is placed now and FocusChange fires at once; otherwise
			// Update eases it there.
			currentPosition[intAlignment] = desiredPosition[intAlignment];
			MoveElements();
			OnFocusChange();
		}
	}

	public void SwitchToElementByOne(int direction) {
		// Mathf.Sign gives 1 for 0, so a direction of 0 steps forward.
		int step = (int)Mathf.Sign(direction);
		if (Rotating) {
			desiredPosition[intAlignment] -= step * intDirection * visibleArea[intAlignment];
			OnBeginMove();
			return;
		}
		// At either end the clamp in SetCurrentElement keeps the list where it is.
		SetCurrentElement(Mathf.Abs(CalculateCurrentElement()) + step);
	}

	public void ClearList() {
		foreach (ListElement element in elements) {
			// Destroy takes effect at the end of the frame; the list itself is emptied at once.
			Destroy(element.gameObject);
		}
		currentPosition[intAlignment] = desiredPosition[intAlignment] = 0;
		elements.Clear();
		MoveElements();
		OnListCleared();
	}

	private void SetUpElementsColliders(ListElement element) {
		foreach (ObserverCollider collider in element.GetComponentsInChildren<ObserverCollider>()) {
			SetColliderEvents(collider);
		}
	}

	public void DisconnectElementsColliders(ListElement element) {
		foreach (ObserverCollider collider in element.GetComponentsInChildren<ObserverCollider>()) {
			RemoveColliderEvents(collider);
		}
	}

	private void CreateBlockingColliders() {
		GameObject blockers = new GameObject("CollisionBlockers");
		blockers.transform.parent = transform;
		blockers.transform.localPosition = Vector3.zero;
		blockers.transform.localRotation = Quaternion.identity;
		blockers.transform.localScale = Vector3.one;
		blockingColliders = new BoxCollider[2];
		for (int i = 0; i < 2; i++) {
			GameObject blocker = new GameObject("CollisionBlocker" + (i + 1), new Type[] { typeof(BoxCollider), typeof(ObserverCollider) });
			blocker.layer = gameObject.layer;
			blocker.transform.parent = blockers.transform;
			blocker.transform.localPosition = Vector3.zero;
			blocker.transform.localRotation = Quaternion.identity;
			blocker.transform.localScale = Vector3.one;
			blockingColliders[i] = blocker.GetComponent<BoxCollider>();
		}
		SetBlockers();
	}

	/// <summary>
	/// Two colliders from the visible area's edges out to the screen edges, in front of the
	/// elements, so the parts of the list scrolled out of view cannot be touched. The screen edges
	/// are where the GUI camera shows them.
	/// </summary>
	private void SetBlockers() {
		if (DragObserver.Instance == null || DragObserver.Instance.Cam == null) {
			return;
		}
		Camera uiCamera = DragObserver.Instance.Cam;
		Vector3 lowCorner = uiCamera.ScreenToWorldPoint(Vector3.zero);
		Vector3 highCorner = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		// Lossy scale along the axis converts world distances to local units; a near-zero scale
		// counts as 1.
		float scale = Mathf.Abs(transform.lossyScale[intAlignment]) > 0.0001f ? Mathf.Abs(transform.lossyScale[intAlignment]) : 1f;
		float center = transform.position[intAlignment];
		float halfArea = visibleArea[intAlignment] / 2;
		// Both sizes in local units: from the area's edge out to the screen's edge on each side.
		float highSize = Mathf.Max(0, (Mathf.Max(lowCorner[intAlignment], highCorner[intAlignment]) - center) / scale - halfArea);
		float lowSize = Mathf.Max(0, (center - Mathf.Min(lowCorner[intAlignment], highCorner[intAlignment])) / scale - halfArea);
		// The other of the first two components, the span across the list.
		int nonAligned = (intAlignment + 1) % 2;
		Vector3 highBlockerSize = new Vector3();
		highBlockerSize[intAlignment] = highSize;
		highBlockerSize[nonAligned] = VisibleArea[nonAligned];
		Vector3 lowBlockerSize = new Vector3();
		lowBlockerSize[intAlignment] = lowSize;
		lowBlockerSize[nonAligned] = VisibleArea[nonAligned];
		blockingColliders[0].size = highBlockerSize;
		blockingColliders[1].size = lowBlockerSize;
		Vector3 position = Vector3.zero;
		position.z = -0.9f;
		// Each blocker is centred half its size beyond the visible area's edge. Example: screen 0
		// to 200 along the axis, centre 100, scale 1, visible length 100: both sizes are 50,
		// placed at 75 and -75.
		position[intAlignment] = halfArea + highSize / 2;
		blockingColliders[0].transform.localPosition = position;
		position[intAlignment] = -(halfArea + lowSize / 2);
		blockingColliders[1].transform.localPosition = position;
	}

	private void SetupColliders() {
		observerCollider = GetComponent<ObserverCollider>();
		SetColliderEvents(observerCollider);
	}

	private void SetColliderEvents(ObserverCollider collider) {
		// The same three handlers serve the list's collider and each element's, so a drag starting
		// on an element moves the list.
		collider.registerInAreaOnly = false;
		collider.BeginMove += HandleObserverColliderBeginMove;
		collider.Moving += HandleObserverColliderMoving;
		collider.EndMove += HandleObserverColliderEndMove;
	}

	public void RemoveColliderEvents(ObserverCollider collider) {
		collider.BeginMove -= HandleObserverColliderBeginMove;
		collider.Moving -= HandleObserverColliderMoving;
		collider.EndMove -= HandleObserverColliderEndMove;
	}

	private void SetBoxCollider() {
		BoxCol.size = new Vector3(visibleArea.x, visibleArea.y, 0);
		BoxCol.center = Vector3.zero;
	}

	private void SetIntEnums() {
		// The alignment's int value is used as the vector component index; any alignment other
		// than Horizontal flips the sign, so Positive there lays elements towards the negative end
		// of the axis.
		intAlignment = (int)alignment;
		if (alignment == Alignment.Horizontal)
			intDirection = (int)direction;
		else
			intDirection = -(int)direction;
	}

	private void CreateParent() {
		// A parent assigned in the inspector is kept.
		if (parent != null) {
			return;
		}
		GameObject parentObject = new GameObject("Parent");
		parentObject.transform.parent = transform;
		parentObject.transform.localPosition = Vector3.zero;
		parent = parentObject.transform;
	}
}
