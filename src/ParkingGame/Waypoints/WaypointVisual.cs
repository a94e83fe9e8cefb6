using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The visible marker of a waypoint: its renderers and particles are shown or hidden
	/// (Enabled), faded (Visibility, the colour's alpha) and tinted (Color). Size is the marker's
	/// world size; a scaleTarget, when set, takes it as its scale.
	/// </summary>
	public class WaypointVisual : MonoBehaviour
	{
		public Color defaultColor = Color.white;
		public Transform scaleTarget;

		private Vector3 size = Vector3.one;
		private bool visualEnabled = true;
		private float visibility = 1f;
		private Color color;
		private bool colorSet;

		public Color DefaultColor
		{
			get
			{
				return defaultColor;
			}
		}

		public Vector3 Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
				if (scaleTarget != null)
				{
					scaleTarget.localScale = value;
				}
			}
		}

		public Vector3 Position
		{
			set
			{
				transform.position = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return visualEnabled;
			}
			set
			{
				visualEnabled = value;
				foreach (Renderer visualRenderer in GetComponentsInChildren<Renderer>(true))
				{
					visualRenderer.enabled = value;
				}
				foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (value)
					{
						particle.Play();
					}
					else
					{
						particle.Stop();
					}
				}
			}
		}

		public float Visibility
		{
			get
			{
				return visibility;
			}
			set
			{
				visibility = Mathf.Clamp01(value);
				ApplyColor();
			}
		}

		public Color Color
		{
			get
			{
				return colorSet ? color : defaultColor;
			}
			set
			{
				color = value;
				colorSet = true;
				ApplyColor();
			}
		}

		private void ApplyColor()
		{
			Color tint = Color;
			tint.a = visibility;
			foreach (Renderer visualRenderer in GetComponentsInChildren<Renderer>(true))
			{
				if (visualRenderer.sharedMaterial != null)
				{
					visualRenderer.material.color = tint;
				}
			}
		}
	}
}
