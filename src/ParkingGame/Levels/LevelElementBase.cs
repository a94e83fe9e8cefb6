using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// What LevelElement (placed by the level file) and NestedLevelElement (part of a scenery)
	/// share: the parameters saved with the level (elementParameters), which subclasses read in
	/// ElementParametersLoaded and write in ElementParametersSaving, and the reset at level start.
	/// </summary>
	public abstract class LevelElementBase : MonoBehaviour
	{
		public Dictionary<object, object> elementParameters;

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

		/// <summary>
		/// Hands the element its saved parameters and lets it read them.
		/// </summary>
		public void LoadParameters(Dictionary<object, object> parameters)
		{
			elementParameters = parameters ?? new Dictionary<object, object>();
			ElementParametersLoaded();
		}

		/// <summary>
		/// Lets the element write its parameters and returns them for saving.
		/// </summary>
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
