using UnityEngine;

/// <summary>
/// The touch dispatcher of the plugin manager's overlay camera (ValvitixCamera). Each frame it reads
/// Input.touches (the mouse when no finger is down), raycasts from Cam on the layers of LayerMask at
/// every new touch to find the ObserverColliderPMGUI under it and then reports that touch's moves,
/// release or cancel to the same collider.
/// </summary>
public class DragObserverPMGUI : MonoBehaviour
{
	public delegate void MultiTouchDelegate(ObserverMultiTouchPMGUI multiTouch);

	public static int MaxTouchCount = 5;

	public Camera Cam;

	/// <summary>
	/// Layers whose colliders can be touched; the plugin manager uses layer 31 only.
	/// </summary>
	public int LayerMask = -1;

	/// <summary>
	/// Screen distance in pixels a touch must travel before it counts as a move.
	/// </summary>
	public float moveThreshold = 5f;

	public float raycastDistance = 1000f;

	public ObserverTouchPMGUI[] Touches;

	private static DragObserverPMGUI instance;
	public static DragObserverPMGUI Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DragObserverPMGUI)) as DragObserverPMGUI;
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
		Touches = new ObserverTouchPMGUI[MaxTouchCount];
		for (int i = 0; i < MaxTouchCount; i++)
		{
			Touches[i] = new ObserverTouchPMGUI(i);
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

	private void HandleTouch(ObserverTouchPMGUI touch, TouchPhase phase, Vector3 screenPosition)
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

	private void BeginTouch(ObserverTouchPMGUI touch, Vector3 screenPosition)
	{
		if (Cam == null || !Cam.enabled)
		{
			return;
		}
		ObserverColliderPMGUI observerCollider = FindObserverCollider(screenPosition);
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

	private void MoveTouch(ObserverTouchPMGUI touch, Vector3 screenPosition)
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
		ObserverColliderPMGUI observerCollider = touch.collider;
		if (observerCollider == null)
		{
			touch.active = false;
			return;
		}
		if (observerCollider.registerInAreaOnly && FindObserverCollider(screenPosition) != observerCollider)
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

	private void EndTouch(ObserverTouchPMGUI touch)
	{
		touch.phase = TouchPhase.Ended;
		touch.active = false;
		ObserverColliderPMGUI observerCollider = touch.collider;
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

	private void CancelTouch(ObserverTouchPMGUI touch)
	{
		touch.phase = TouchPhase.Canceled;
		touch.active = false;
		ObserverColliderPMGUI observerCollider = touch.collider;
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
	/// The nearest collider on the observed layers decides: one without a touchable
	/// ObserverColliderPMGUI (a blocker, a background) swallows the touch.
	/// </summary>
	private ObserverColliderPMGUI FindObserverCollider(Vector3 screenPosition)
	{
		RaycastHit hit;
		if (!Physics.Raycast(Cam.ScreenPointToRay(screenPosition), out hit, raycastDistance, LayerMask))
		{
			return null;
		}
		ObserverColliderPMGUI observerCollider = hit.collider.GetComponent<ObserverColliderPMGUI>();
		if (observerCollider == null || !observerCollider.IsTouchable)
		{
			return null;
		}
		return observerCollider;
	}
}
