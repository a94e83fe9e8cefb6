using UnityEngine;

/// <summary>
/// The touch dispatcher of a GUI camera. Each frame it reads Input.touches (the mouse when no
/// finger is down), raycasts from Cam at every new touch to find the collider under it and then
/// reports that touch's moves, release or cancel to the same collider. DragObserver serves the
/// game's ObserverColliders, DragObserverPMGUI the plugin manager's ObserverColliderPMGUIs.
/// </summary>
public abstract class DragObserverBase<TSelf, TTouch, TCollider> : MonoBehaviour
	where TSelf : DragObserverBase<TSelf, TTouch, TCollider>
	where TTouch : ObserverTouchBase<TCollider>
	where TCollider : ObserverColliderBase<TTouch>
{
	public static int MaxTouchCount = 5;

	public Camera Cam;

	/// <summary>
	/// Screen distance in pixels a touch must travel before it counts as a move.
	/// </summary>
	public float moveThreshold = 5f;

	public float raycastDistance = 1000f;

	public TTouch[] Touches;

	private static TSelf instance;
	public static TSelf Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TSelf)) as TSelf;
			}
			return instance;
		}
	}

	/// <summary>
	/// Whether a new touch may start now.
	/// </summary>
	protected virtual bool TakesNewTouches
	{
		get { return Cam != null; }
	}

	/// <summary>
	/// The layers whose colliders can be touched.
	/// </summary>
	protected virtual int RaycastLayers
	{
		get { return Physics.DefaultRaycastLayers; }
	}

	protected abstract TTouch NewTouch(int fingerId);

	/// <summary>
	/// Whether the point is still over the collider a touch went down on.
	/// </summary>
	protected abstract bool IsOver(TCollider observerCollider, Vector3 screenPosition);

	private void Awake()
	{
		instance = (TSelf)this;
		if (Cam == null)
		{
			Cam = GetComponent<Camera>();
		}
		if (Cam == null)
		{
			Cam = Camera.main;
		}
		Touches = new TTouch[MaxTouchCount];
		for (int i = 0; i < MaxTouchCount; i++)
		{
			Touches[i] = NewTouch(i);
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++)
			{
				if (touches[i].fingerId >= 0 && touches[i].fingerId < MaxTouchCount)
				{
					HandleTouch(Touches[touches[i].fingerId], touches[i].phase, touches[i].position);
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			HandleTouch(Touches[0], TouchPhase.Began, Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			HandleTouch(Touches[0], TouchPhase.Ended, Input.mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			HandleTouch(Touches[0], TouchPhase.Moved, Input.mousePosition);
		}
	}

	private void HandleTouch(TTouch touch, TouchPhase phase, Vector3 screenPosition)
	{
		switch (phase)
		{
		case TouchPhase.Began:
			if (touch.active)
			{
				CancelTouch(touch);
			}
			BeginTouch(touch, screenPosition);
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (touch.active)
			{
				MoveTouch(touch, screenPosition);
			}
			break;
		case TouchPhase.Ended:
			// A touch that began and ended between two frames is still a tap.
			if (!touch.active)
			{
				BeginTouch(touch, screenPosition);
			}
			if (touch.active)
			{
				MoveTouch(touch, screenPosition);
				ReleaseTouch(touch, TouchPhase.Ended);
			}
			break;
		case TouchPhase.Canceled:
			if (touch.active)
			{
				CancelTouch(touch);
			}
			break;
		}
	}

	private void BeginTouch(TTouch touch, Vector3 screenPosition)
	{
		if (!TakesNewTouches)
		{
			return;
		}
		TCollider observerCollider = FindObserverCollider(screenPosition);
		if (observerCollider == null)
		{
			return;
		}
		touch.active = true;
		touch.isMoving = false;
		touch.multiTouch = false;
		touch.collider = observerCollider;
		touch.phase = TouchPhase.Began;
		touch.position = screenPosition;
		touch.startPosition = screenPosition;
		touch.deltaPosition = Vector3.zero;
		touch.worldPosition = Cam.ScreenToWorldPoint(screenPosition);
		touch.deltaWorldPosition = Vector3.zero;
		observerCollider.OnTouchDown(touch);
	}

	private void MoveTouch(TTouch touch, Vector3 screenPosition)
	{
		Vector3 worldPosition = Cam.ScreenToWorldPoint(screenPosition);
		touch.deltaPosition = screenPosition - touch.position;
		touch.deltaWorldPosition = worldPosition - touch.worldPosition;
		touch.position = screenPosition;
		touch.worldPosition = worldPosition;
		if (touch.deltaPosition == Vector3.zero)
		{
			touch.phase = TouchPhase.Stationary;
			return;
		}
		touch.phase = TouchPhase.Moved;
		TCollider observerCollider = touch.collider;
		if (observerCollider == null)
		{
			touch.active = false;
			return;
		}
		if (observerCollider.registerInAreaOnly && !IsOver(observerCollider, screenPosition))
		{
			CancelTouch(touch);
			return;
		}
		if (!touch.isMoving)
		{
			if ((touch.position - touch.startPosition).magnitude < moveThreshold)
			{
				return;
			}
			touch.isMoving = true;
			observerCollider.OnBeginMove(touch);
		}
		if (touch.active)
		{
			observerCollider.OnMoving(touch);
		}
	}

	private void CancelTouch(TTouch touch)
	{
		ReleaseTouch(touch, TouchPhase.Canceled);
	}

	/// <summary>
	/// Lifts the touch and reports it to its collider: a release when Ended, a cancel when Canceled.
	/// </summary>
	private void ReleaseTouch(TTouch touch, TouchPhase phase)
	{
		touch.phase = phase;
		touch.active = false;
		TCollider observerCollider = touch.collider;
		touch.collider = null;
		if (observerCollider == null)
		{
			return;
		}
		if (touch.isMoving)
		{
			observerCollider.OnEndMove(touch);
		}
		if (phase == TouchPhase.Ended)
		{
			observerCollider.OnTouchUp(touch);
		}
		else
		{
			observerCollider.OnTouchCancel(touch);
		}
		touch.isMoving = false;
	}

	/// <summary>
	/// Cancels every touch that is down; they report nothing more until lifted and touched again.
	/// </summary>
	public void EndAllTouches()
	{
		if (Touches == null)
		{
			return;
		}
		for (int i = 0; i < Touches.Length; i++)
		{
			if (Touches[i].active)
			{
				CancelTouch(Touches[i]);
			}
		}
	}

	/// <summary>
	/// The nearest collider under the point decides: one without a touchable observed collider
	/// (a blocker, a menu background) swallows the touch.
	/// </summary>
	protected TCollider FindObserverCollider(Vector3 screenPosition)
	{
		RaycastHit hit;
		if (!Physics.Raycast(Cam.ScreenPointToRay(screenPosition), out hit, raycastDistance, RaycastLayers))
		{
			return null;
		}
		TCollider observerCollider = hit.collider.GetComponent<TCollider>();
		if (observerCollider == null || !observerCollider.IsTouchable)
		{
			return null;
		}
		return observerCollider;
	}
}
