using UnityEngine;

/// <summary>
/// A touchable object: it listens to the ObserverCollider on the same object and turns its events
/// into the virtual HandleCollider* calls that subclasses override. Listening starts in Start (or
/// an earlier Initialize).
/// </summary>
[RequireComponent(typeof(ObserverCollider))]
public class TouchSurface : MonoBehaviour
{
	protected ObserverCollider observerCollider;

	/// <summary>
	/// A touch given up by CancelTouch reports nothing more to this surface.
	/// </summary>
	private ObserverTouch cancelledTouch;

	public bool IsInitialized { get; private set; }

	public ObserverTouch CurrentTouch { get; private set; }

	protected virtual void Awake()
	{
		observerCollider = GetComponent<ObserverCollider>();
	}

	protected virtual void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (IsInitialized)
		{
			return;
		}
		if (observerCollider == null)
		{
			observerCollider = GetComponent<ObserverCollider>();
		}
		if (observerCollider == null)
		{
			observerCollider = gameObject.AddComponent<ObserverCollider>();
		}
		observerCollider.TouchDown += OnColliderTouchDown;
		observerCollider.TouchUp += OnColliderTouchUp;
		observerCollider.TouchCancel += OnColliderTouchCancel;
		observerCollider.BeginMove += OnColliderBeginMove;
		observerCollider.Moving += OnColliderMoving;
		observerCollider.EndMove += OnColliderEndMove;
		IsInitialized = true;
	}

	/// <summary>
	/// Gives up the current touch: the surface gets a cancel now and no further event of it.
	/// </summary>
	protected void CancelTouch(ObserverTouch touch)
	{
		if (touch == null || touch != CurrentTouch)
		{
			return;
		}
		cancelledTouch = touch;
		CurrentTouch = null;
		HandleColliderTouchCancel(touch);
	}

	private bool IsCancelled(ObserverTouch touch)
	{
		return touch == cancelledTouch;
	}

	private void OnColliderTouchDown(ObserverTouch touch)
	{
		cancelledTouch = null;
		CurrentTouch = touch;
		HandleColliderTouchDown(touch);
	}

	private void OnColliderTouchUp(ObserverTouch touch)
	{
		if (IsCancelled(touch))
		{
			cancelledTouch = null;
			return;
		}
		CurrentTouch = null;
		HandleColliderTouchUp(touch);
	}

	private void OnColliderTouchCancel(ObserverTouch touch)
	{
		if (IsCancelled(touch))
		{
			cancelledTouch = null;
			return;
		}
		CurrentTouch = null;
		HandleColliderTouchCancel(touch);
	}

	private void OnColliderBeginMove(ObserverTouch touch)
	{
		if (!IsCancelled(touch))
		{
			HandleColliderBeginMove(touch);
		}
	}

	private void OnColliderMoving(ObserverTouch touch)
	{
		if (!IsCancelled(touch))
		{
			HandleColliderMoving(touch);
		}
	}

	private void OnColliderEndMove(ObserverTouch touch)
	{
		if (!IsCancelled(touch))
		{
			HandleColliderEndMove(touch);
		}
	}

	// The handlers below are the hooks subclasses override; the base keeps no state of its own
	// beyond CurrentTouch, which the dispatchers above maintain.
	public virtual void HandleColliderTouchDown(ObserverTouch touch)
	{
	}

	public virtual void HandleColliderTouchUp(ObserverTouch touch)
	{
	}

	public virtual void HandleColliderTouchCancel(ObserverTouch touch)
	{
	}

	public virtual void HandleColliderBeginMove(ObserverTouch touch)
	{
	}

	public virtual void HandleColliderMoving(ObserverTouch touch)
	{
	}

	public virtual void HandleColliderEndMove(ObserverTouch touch)
	{
	}
}
