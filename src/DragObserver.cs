using UnityEngine;

/// <summary>
/// The touch dispatcher of the GUI camera. Each frame it reads Input.touches (the mouse when no
/// finger is down), raycasts from Cam at every new touch to find the ObserverCollider under it and
/// then reports that touch's moves, release or cancel to the same collider.
/// </summary>
public class DragObserver : MonoBehaviour
{
	public static int MaxTouchCount = 5;

	/// <summary>
	/// While set (a locking menu animates, an ad is shown) new touches are ignored; touches already
	/// down still finish.
	/// </summary>
	public static bool BlockTouches;

	public Camera Cam;

	/// <summary>
	/// Screen distance in pixels a touch must travel before it counts as a move.
	/// </summary>
	public float moveThreshold = 5f;

	public float raycastDistance = 1000f;

	public ObserverTouch[] Touches;

	private static DragObserver instance;
	public static DragObserver Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DragObserver)) as DragObserver;
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		if (Cam == null)
		{
			Cam = GetComponent<Camera>();
		}
		if (Cam == null)
		{
			Cam = Camera.main;
		}
		Touches = new ObserverTouch[MaxTouchCount];
		for (int i = 0; i < MaxTouchCount; i++)
		{
			Touches[i] = new ObserverTouch(i);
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

	private void HandleTouch(ObserverTouch touch, TouchPhase phase, Vector3 screenPosition)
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
				EndTouch(touch);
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

	private void BeginTouch(ObserverTouch touch, Vector3 screenPosition)
	{
		if (BlockTouches || Cam == null)
		{
			return;
		}
		ObserverCollider observerCollider = FindObserverCollider(screenPosition);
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
		touch.worldPosition = ScreenToWorld(screenPosition);
		touch.deltaWorldPosition = Vector3.zero;
		observerCollider.OnTouchDown(touch);
	}

	private void MoveTouch(ObserverTouch touch, Vector3 screenPosition)
	{
		Vector3 worldPosition = ScreenToWorld(screenPosition);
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
		ObserverCollider observerCollider = touch.collider;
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

	private void EndTouch(ObserverTouch touch)
	{
		touch.phase = TouchPhase.Ended;
		touch.active = false;
		ObserverCollider observerCollider = touch.collider;
		touch.collider = null;
		if (observerCollider == null)
		{
			return;
		}
		if (touch.isMoving)
		{
			observerCollider.OnEndMove(touch);
		}
		observerCollider.OnTouchUp(touch);
		touch.isMoving = false;
	}

	private void CancelTouch(ObserverTouch touch)
	{
		touch.phase = TouchPhase.Canceled;
		touch.active = false;
		ObserverCollider observerCollider = touch.collider;
		touch.collider = null;
		if (observerCollider == null)
		{
			return;
		}
		if (touch.isMoving)
		{
			observerCollider.OnEndMove(touch);
		}
		observerCollider.OnTouchCancel(touch);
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
	/// The nearest collider under the point decides: one without a touchable ObserverCollider
	/// (a blocker, a menu background) swallows the touch.
	/// </summary>
	private ObserverCollider FindObserverCollider(Vector3 screenPosition)
	{
		RaycastHit hit;
		if (!Physics.Raycast(Cam.ScreenPointToRay(screenPosition), out hit, raycastDistance))
		{
			return null;
		}
		ObserverCollider observerCollider = hit.collider.GetComponent<ObserverCollider>();
		if (observerCollider == null || !observerCollider.IsTouchable)
		{
			return null;
		}
		return observerCollider;
	}

	/// <summary>
	/// Whether the point's ray crosses the collider's box where the box lies (the GUI camera looks
	/// along z).
	/// </summary>
	private bool IsOver(ObserverCollider observerCollider, Vector3 screenPosition)
	{
		Collider target = observerCollider.Col;
		if (target == null)
		{
			return true;
		}
		Bounds bounds = target.bounds;
		Ray ray = Cam.ScreenPointToRay(screenPosition);
		Vector3 point = ray.origin;
		if (Mathf.Abs(ray.direction.z) > 0.0001f)
		{
			point += ray.direction * ((bounds.center.z - ray.origin.z) / ray.direction.z);
		}
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}

	private Vector3 ScreenToWorld(Vector3 screenPosition)
	{
		return Cam.ScreenToWorldPoint(screenPosition);
	}
}
