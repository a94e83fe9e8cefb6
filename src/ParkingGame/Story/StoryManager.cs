using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Story
{
	/// <summary>
	/// Plays a level's story: the dialog lines before the start and after the first finish, each
	/// shown in dialogLabel for lineTime seconds (real time) or until nextButton is pressed, and the
	/// failed animation. DialogStarted and DialogFinished frame each of them.
	/// </summary>
	public class StoryManager : MonoBehaviour
	{
		public enum DialogType
		{
			Start,
			End
		}

		public string[] startDialog;
		public string[] endDialog;
		public Label dialogLabel;
		public Button nextButton;
		public float lineTime = 3f;
		public GameObjectAnimation lvlFailedAnimation;

		public static StoryManager Instance { get; private set; }

		public bool HasStartStory { get { return startDialog != null && startDialog.Length > 0; } }
		public bool HasEndStory { get { return endDialog != null && endDialog.Length > 0; } }

		public bool IsPlaying { get; private set; }

		private bool nextLineRequested;

		public event Action DialogStarted;
		void OnDialogStarted()
		{
			if (DialogStarted != null)
			{
				DialogStarted();
			}
		}

		public event Action DialogFinished;
		void OnDialogFinished()
		{
			if (DialogFinished != null)
			{
				DialogFinished();
			}
		}

		void Awake()
		{
			Instance = this;
			if (nextButton != null)
			{
				nextButton.ButtonUp += HandleNextButtonUp;
			}
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			if (nextButton != null)
			{
				nextButton.ButtonUp -= HandleNextButtonUp;
			}
		}

		public void PlayDialog(DialogType dialogType)
		{
			StopAllCoroutines();
			StartCoroutine(PlayLines(dialogType == DialogType.Start ? startDialog : endDialog));
		}

		/// <summary>
		/// Plays the failed animation (when there is one) and then reports the dialog finished.
		/// </summary>
		public void PlayLvlFailedAnimation()
		{
			StopAllCoroutines();
			StartCoroutine(PlayFailedAnimation());
		}

		private IEnumerator PlayLines(string[] lines)
		{
			IsPlaying = true;
			OnDialogStarted();
			if (lines != null)
			{
				foreach (string line in lines)
				{
					if (dialogLabel != null)
					{
						dialogLabel.gameObject.SetActive(true);
						dialogLabel.Text = line;
					}
					Debug.Log("Story: " + line);
					nextLineRequested = false;
					float shownAt = Time.realtimeSinceStartup;
					while (!nextLineRequested && Time.realtimeSinceStartup - shownAt < lineTime)
					{
						yield return null;
					}
				}
			}
			if (dialogLabel != null)
			{
				dialogLabel.gameObject.SetActive(false);
			}
			IsPlaying = false;
			OnDialogFinished();
		}

		private IEnumerator PlayFailedAnimation()
		{
			IsPlaying = true;
			OnDialogStarted();
			if (lvlFailedAnimation != null && lvlFailedAnimation.IsDefined)
			{
				lvlFailedAnimation.gameObject.SetActive(true);
				lvlFailedAnimation.Play();
				while (lvlFailedAnimation.IsPlaying)
				{
					yield return null;
				}
			}
			else
			{
				yield return null;
			}
			IsPlaying = false;
			OnDialogFinished();
		}

		private void HandleNextButtonUp(Button button)
		{
			nextLineRequested = true;
		}
	}
}
