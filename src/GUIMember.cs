using UnityEngine;

/// <summary>
/// A GUI element on a TouchSurface: a press is given up as soon as the finger starts dragging
/// (so dragging a list does not press the buttons on it) and when the element is disabled.
/// </summary>
public class GUIMember : TouchSurface
{
	public bool cancelTouchOnMove = true;

	protected virtual void OnEnable()
	{
		// A touch that was down when the element went away does not come back with it.
		if (CurrentTouch != null)
		{
			CancelTouch(CurrentTouch);
		}
	}

	protected virtual void OnDisable()
	{
		if (CurrentTouch != null)
		{
			CancelTouch(CurrentTouch);
		}
	}

	public override void HandleColliderBeginMove(ObserverTouch touch)
	{
		base.HandleColliderBeginMove(touch);
		if (cancelTouchOnMove)
		{
			CancelTouch(touch);
		}
	}
}
