using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The outline frame of a parking spot: every frame its renderers take Color with visibility
	/// as the alpha. DefaultColor is the frame's colour as placed.
	/// </summary>
	public class FrameVisual : MonoBehaviour
	{
		public Color defaultColor = new Color(1f, 1f, 1f, 0.5f);
		public float visibility = 1f;

		private Color color;
		private bool colorSet;

		public Color DefaultColor
		{
			get
			{
				return defaultColor;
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
			}
		}

		private void LateUpdate()
		{
			Color tint = Color;
			tint.a = Mathf.Clamp01(visibility);
			foreach (Renderer frameRenderer in GetComponentsInChildren<Renderer>())
			{
				if (frameRenderer.sharedMaterial != null)
				{
					frameRenderer.material.color = tint;
				}
			}
		}
	}
}
