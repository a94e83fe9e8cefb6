/*
 * Touch surface that steps an integer State between minState and maxState along one screen axis,
 * with optional wrap-around. A touch down records the start position. A drag end, or a release
 * with no drag, then picks the direction. Slides of 5 units or more follow the slide direction.
 * Shorter ones depend on which side of the object's screen position the touch ended. Each change
 * stores the previous state and raises StateChange with the new and previous values.
 */
using System;
using UnityEngine;

public class StateControll : TouchSurface
{
	
	public enum Axis
	{

		x,

		y,

		z
	}
	
	public int maxState;
	
	public int minState;
	
	public StateControll.Axis axis;
	
	public int defaultState;
	
	public bool allowRotateState;
	
	private Camera cam;
	
	protected bool wasMoving;
	
	protected Vector3 touchDownPosition;
	
	/// <summary>
	/// Slides shorter than this along the chosen axis are decided by the object's screen position
	/// instead.
	/// </summary>
	private float minimumSlideDistance = 5f;
	
	public event Action<int, int> StateChange;
	
	public int State { get; protected set; }

	public int LastState { get; protected set; }
	
	protected override void Start()
	{
		base.Start();
		// Both values start at the default, and one StateChange is raised so listeners pick up the
		// initial state.
		this.State = this.defaultState;
		this.LastState = this.defaultState;
		this.cam = DragObserver.Instance.Cam;
		this.OnStateChange();
	}
	
	protected void ResetState()
	{
		this.State = this.defaultState;
		this.LastState = this.defaultState;
		this.OnStateChange();
	}
	
	private Vector3 GetRelativePosition()
	{
		return this.cam.WorldToScreenPoint(base.transform.position);
	}
	
	public override void HandleColliderTouchUp(ObserverTouch touch)
	{
		base.HandleColliderTouchUp(touch);
		// Skips the change when an end-move has already handled a drag since the last touch down.
		if (!wasMoving)
		{
			this.ChangeState(touch);
			
		}
	}
	
	public override void HandleColliderEndMove(ObserverTouch touch)
	{
		this.wasMoving = true;
		base.HandleColliderEndMove(touch);
		this.ChangeState(touch);
	}
	
	public override void HandleColliderTouchDown(ObserverTouch touch)
	{
		this.wasMoving = false;
		base.HandleColliderTouchDown(touch);
		this.touchDownPosition = touch.position;
	}
	
	private void ChangeState(ObserverTouch touch)
	{
		Vector3 relative = this.GetRelativePosition();
		// The enum value serves as the vector component index: x is 0, y is 1, z is 2.
		float slideDistance = Mathf.Abs(touch.position[(int)this.axis] - this.touchDownPosition[(int)this.axis]);
		// Example on x: down at 100 and release at 120 is a 20-unit slide, which increases.
		// Release at 102 is a short slide; with the object at screen x 150, 102 is at or below
		// 150, so it decreases.
		if ((touch.position[(int)this.axis] > this.touchDownPosition[(int)this.axis] && slideDistance >= this.minimumSlideDistance) || (touch.position[(int)this.axis] > relative[(int)this.axis] && slideDistance < this.minimumSlideDistance))
		{
			this.IncreaseState();
		}
		else if ((touch.position[(int)this.axis] < this.touchDownPosition[(int)this.axis] && slideDistance >= this.minimumSlideDistance) || (touch.position[(int)this.axis] <= relative[(int)this.axis] && slideDistance < this.minimumSlideDistance))
		{
			this.DecreaseState();
		}
	}
	
	public void IncreaseState()
	{
		// At maxState it wraps to minState only when allowRotateState is set. Otherwise nothing
		// changes and no event fires.
		if (this.State < this.maxState)
		{
			this.LastState = this.State;
			this.State++;
			this.OnStateChange();
		}
		else if (this.allowRotateState)
		{
			this.LastState = this.State;
			this.State = this.minState;
			this.OnStateChange();

		}
	}
	
	public void DecreaseState()
	{
		// At minState it wraps to maxState only when allowRotateState is set.
		if (this.State > this.minState)
		{
			this.LastState = this.State;
			this.State--;
			this.OnStateChange();

		}
		else if (this.allowRotateState)
		{
			this.LastState = this.State;
			this.State = this.maxState;
			this.OnStateChange();

		}
	}
	
	/// <summary>
	/// Sets the state with no range check and without raising StateChange.
	/// </summary>
	public virtual void SetStateWithoutEvent(int state)
	{
		this.LastState = this.State;
		this.State = state;
	}
	
	protected virtual void OnStateChange()
	{
		if (this.StateChange != null)
		{
			this.StateChange(this.State, this.LastState);
		}
	}
}
