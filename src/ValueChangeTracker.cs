/*
 * Keeps a timeline of timed value changes and answers which value held at a given time. Changes
 * are only appended and never sorted, so GetValue and RemoveToTime give correct answers only if
 * AddChange is called in ascending time order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ValueChangeTracker<T>
{
	public List<ValueChange<T>> valueChanges;

	public ValueChangeTracker()
	{
		this.valueChanges = new List<ValueChange<T>>();
	}

	public ValueChangeTracker(T _startValue): this()
	{
		this.AddChange(0.0f, _startValue);
	}

	public void AddChange(float _atTime, T _toValue)
	{
		this.valueChanges.Add(new ValueChange<T>(_atTime, _toValue));
	}

	public T GetValue(float _time)
	{
		// Returns the last change at or before _time, or default(T) if there is none; with 0→A and
		// 5→B, time 3 gives A and time 5 gives B.
		T value = default(T);
		for (int i = 0; i < this.valueChanges.Count; i++)
		{
			if (this.valueChanges[i].atTime > _time)
			{
				break;
			}

			value = this.valueChanges[i].toValue;
		}

		return value;
	}

	public void RemoveToTime(float _toTime)
	{
		for (int i = 0; i < this.valueChanges.Count; i++)
		{
			// Drops the first change later than _toTime and every change after it.
			if (this.valueChanges[i].atTime > _toTime)
			{
				this.valueChanges.RemoveRange(i, this.valueChanges.Count-i);
				break;
			}
		}
	}

	public override string ToString()
	{
		string _description = string.Empty;
		for (int i = 0; i < this.valueChanges.Count; i++)
		{
			_description += i + ". atTime " + this.valueChanges[i].atTime + " toValue " + this.valueChanges[i].toValue + "\n";
		}

		return string.Format("[IntStateChanges, Count = " + this.valueChanges.Count + "]:\n" + _description);
	}

	[System.Serializable]
	public class ValueChange<U>
	{
		public float atTime;
		public U toValue;

		public ValueChange(float _atTime, U _toValue)
		{
			this.atTime = _atTime;
			this.toValue = _toValue;
		}
	}
}
