using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Base of every object a level file places. It registers with LevelElementManager, remembers
	/// the pose it was placed with so a restart can put it back, and carries the parameters saved
	/// with the level (elementParameters), which subclasses read in ElementParametersLoaded and
	/// write in ElementParametersSaving.
	/// </summary>
	public class LevelElement : MonoBehaviour
	{
		/// <summary>
		/// The element's prefab path under LevelElements/ in the resources.
		/// </summary>
		public string elementPath;

		public Dictionary<object, object> elementParameters;

		private Vector3 defaultPosition;
		private Quaternion defaultRotation;
		private Vector3 defaultScale;

		protected virtual void Awake()
		{
			StoreDefaultTransform();
			LevelElementManager.Instance.Register(this);
		}

		protected virtual void OnDestroy()
		{
			LevelElementManager.Instance.Unregister(this);
		}

		/// <summary>
		/// Takes the current pose as the one ResetTransformToDefault returns to; the loader calls it
		/// after placing the element.
		/// </summary>
		public void StoreDefaultTransform()
		{
			defaultPosition = transform.position;
			defaultRotation = transform.rotation;
			defaultScale = transform.localScale;
		}

		public void ResetTransformToDefault()
		{
			transform.position = defaultPosition;
			transform.rotation = defaultRotation;
			transform.localScale = defaultScale;
		}

		/// <summary>
		/// Enables or disables every collider of the element and its children.
		/// </summary>
		public void SetCollidersState(bool enabled)
		{
			foreach (Collider elementCollider in GetComponentsInChildren<Collider>(true))
			{
				elementCollider.enabled = enabled;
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
