using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Base of every object a level file places. It registers with LevelElementManager and
	/// remembers the pose it was placed with so a restart can put it back.
	/// </summary>
	public class LevelElement : LevelElementBase
	{
		/// <summary>
		/// The element's prefab path under LevelElements/ in the resources.
		/// </summary>
		public string elementPath;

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
	}
}
