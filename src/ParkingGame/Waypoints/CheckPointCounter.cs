using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The HUD countdown of a parking checkpoint ("3", "2", "1", "GO!"): a coloured text that can
	/// be shown, hidden, or shown as a message for a while.
	/// </summary>
	public class CheckPointCounter : MonoBehaviour
	{
		public static CheckPointCounter instance;

		public exSpriteFont font;

		private float messageEndTime = -1f;

		private void Awake()
		{
			instance = this;
			if (font == null)
			{
				font = GetComponentInChildren<exSpriteFont>(true);
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		private void Update()
		{
			if (messageEndTime >= 0f && Time.realtimeSinceStartup >= messageEndTime)
			{
				messageEndTime = -1f;
				SetText(string.Empty);
				SetFontActive(false);
			}
		}

		public string GetText()
		{
			return font != null ? font.text : string.Empty;
		}

		public void SetText(string text)
		{
			if (font != null)
			{
				font.text = text;
			}
		}

		public bool GetFontActive()
		{
			return font != null && font.gameObject.activeSelf;
		}

		public void SetFontActive(bool active)
		{
			if (font != null)
			{
				font.gameObject.SetActive(active);
			}
		}

		public void SetColor(Color color)
		{
			if (font != null)
			{
				font.topColor = color;
				font.botColor = color;
			}
		}

		/// <summary>
		/// Shows the text in the colour for duration seconds, then hides it.
		/// </summary>
		public void SetMessage(Color color, string text, float duration)
		{
			SetColor(color);
			SetText(text);
			SetFontActive(true);
			messageEndTime = Time.realtimeSinceStartup + duration;
		}
	}
}
