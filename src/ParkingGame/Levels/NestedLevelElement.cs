using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// An element that is part of a scenery rather than placed by the level file. A level can still
	/// give it parameters, found by the element's path inside the scenery (ElementID).
	/// </summary>
	public class NestedLevelElement : MonoBehaviour
	{
		public Dictionary<object, object> elementParameters;

		/// <summary>
		/// The names from the scenery's root down to this object, joined with '/'.
		/// </summary>
		public string ElementID
		{
			get
			{
				string id = name;
				for (Transform parent = transform.parent; parent != null; parent = parent.parent)
				{
					id = parent.name + "/" + id;
				}
				return id;
			}
		}

		/// <summary>
		/// Brings the element back to its state at level start; a moving element stops.
		/// </summary>
		public virtual void ResetObjectState()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}

		public void LoadParameters(Dictionary<object, object> parameters)
		{
			elementParameters = parameters ?? new Dictionary<object, object>();
			ElementParametersLoaded();
		}

		public Dictionary<object, object> SaveParameters()
		{
			ElementParametersSaving();
			return elementParameters;
		}

		protected virtual void ElementParametersLoaded()
		{
			if (elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
		}

		protected virtual void ElementParametersSaving()
		{
			if (elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
		}
	}
}
