/*
 * Condition whose result comes later. Subclasses start the work in TryFulfilling, then report the
 * outcome through OnConditionFullfilled or OnConditionFailedEvent.
 */
using System;

public abstract class ButtonConditionAsync : ButtonCondition
{
	public event Action<ButtonConditionAsync> ConditionFullfilledEvent;

	public void OnConditionFullfilled()
	{
		if (this.ConditionFullfilledEvent != null)
		{
			this.ConditionFullfilledEvent(this);
		}
	}

	public event Action<ButtonConditionAsync> ConditionFailedEvent;

	public void OnConditionFailedEvent()
	{
		if (this.ConditionFailedEvent != null)
		{
			this.ConditionFailedEvent(this);
		}
	}

	public abstract void TryFulfilling();
}
