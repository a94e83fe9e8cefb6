using UnityEngine;

/// <summary>
/// Marks a collider as touchable for a drag observer, which finds it under a new touch and reports
/// the touch's life to it. With registerInAreaOnly a touch that leaves the collider is cancelled
/// instead of released. ObserverCollider and ObserverColliderPMGUI pass the reports on as their
/// events.
/// </summary>
public abstract class ObserverColliderBase<TTouch> : MonoBehaviour
{
	public bool registerInAreaOnly = true;

	private Collider col;
	public Collider Col
	{
		get
		{
			if (col == null)
			{
				col = GetComponent<Collider>();
			}
			return col;
		}
	}

	/// <summary>
	/// Touches only start on colliders that are enabled and on an active object.
	/// </summary>
	public bool IsTouchable
	{
		get { return enabled && gameObject.activeInHierarchy; }
	}

	public abstract void OnTouchDown(TTouch touch);
	public abstract void OnTouchUp(TTouch touch);
	public abstract void OnTouchCancel(TTouch touch);
	public abstract void OnBeginMove(TTouch touch);
	public abstract void OnMoving(TTouch touch);
	public abstract void OnEndMove(TTouch touch);
}
