using System;
using UnityEngine;

namespace ParkingGame.Story
{
	/// <summary>
	/// The mission description shown at a level's start; its close button hides it and raises
	/// MissionDescriptionClosed (the HUD then comes back).
	/// </summary>
	public class StoryMissionDecription : MonoBehaviour
	{
		public Button closeButton;

		public static StoryMissionDecription Instance { get; private set; }

		public event Action MissionDescriptionClosed;

		void Awake()
		{
			Instance = this;
			if (closeButton != null)
			{
				closeButton.ButtonUp += HandleCloseButtonUp;
			}
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			if (closeButton != null)
			{
				closeButton.ButtonUp -= HandleCloseButtonUp;
			}
		}

		private void HandleCloseButtonUp(Button button)
		{
			Close();
		}

		public void Close()
		{
			gameObject.SetActive(false);
			if (MissionDescriptionClosed != null)
			{
				MissionDescriptionClosed();
			}
		}
	}
}
