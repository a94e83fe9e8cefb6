/*
 * Runs a star-rating dialog. ShowRTA resets it and opens it, and PMRTAStar objects drive star
 * highlighting and clicks. Four or more stars are reported at once; fewer stars open a mail panel,
 * whose text is sent along with the count. Escape or the exit button hides the dialog and raises
 * the fail event. Results leave only through the three static events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

namespace PM.RateThisApp {
	public class PMRTA : MonoBehaviour {

		/// <summary>
		/// The events are static, so a handler hears every PMRTA instance and stays attached until
		/// it is removed; the private On… helpers skip raising an event that has no subscribers.
		/// </summary>
		public static event Action RateThisAppFailEvent;
		public static event Action<int> RateThisAppSuccessEvent;
		public static event Action<int, string> RateThisAppSuccessWithMailEvent;

		public GameObject RTAParent;
		public EventSystem EventSystemComponent;

		public GameObject StarsPanel;
		public RectTransform[] Stars;

		public GameObject MailPanel;
		public InputField MailMessage;

		private bool rtaVisible = false;

		byte starsNo;

		/// <summary>
		/// Activates the first starsAmmount entries of Stars and deactivates the rest: with five
		/// stars and 3, indices 0–2 show and 3–4 hide, and 0 or less hides all of them.
		/// </summary>
		public void SetVisibleStarsNumber( int starsAmmount )
		{
			for( int starIndex = 0; starIndex < Stars.Length; starIndex++ )
			{
				if( starIndex < starsAmmount )
				{
					Stars[ starIndex ].gameObject.SetActive( true );
				}
				else
				{
					Stars[ starIndex ].gameObject.SetActive( false );
				}
			}
		}

		public void ShowRTA()
		{
			EventSystemComponent.gameObject.SetActive( true );
			SetVisibleStarsNumber( 0 );
			StarsPanel.SetActive( true );
			MailPanel.SetActive( false );

			RTAParent.gameObject.SetActive( true );
			rtaVisible = true;
		}

		public void ExitButtonPressed()
		{
			HideRTA();
			OnRateThisAppFailEvent();
		}




		public void HideRTA()
		{
			// The flag makes a second call return early, but ExitButtonPressed still raises the
			// fail event after this returns.
			if( !rtaVisible ) return;

			rtaVisible = false;
			EventSystemComponent.gameObject.SetActive( false );
			RTAParent.gameObject.SetActive( false );
			SetVisibleStarsNumber( 0 );
		}

		void Update () 
		{
			if( !rtaVisible ) return;

			if( Input.GetKeyUp( KeyCode.Escape ) )
			{
				ExitButtonPressed();
			}
		}

		/// <summary>
		/// The count is stored for SendMailPressed. One to three stars switch to the mail panel and
		/// four or more report immediately, so 3 followed by SendMailPressed yields (3, text).
		/// </summary>
		public void HandleStarClicked( byte stars )
		{
			starsNo = stars;
			if( stars < 4 )
			{
				ShowMailPanel();
			}
			else
			{
				ReportStars( stars );
			}
		}

		void ShowMailPanel()
		{
			MailPanel.SetActive( true );
			StarsPanel.SetActive( false );
		}

		void ReportStars( byte stars )
		{
			OnRateThisAppSuccessEvent( stars );
			HideRTA();
		}

		public void SendMailPressed()
		{
			OnRateThisAppSuccessWithMailEvent( starsNo, MailMessage.text );
			HideRTA();
		}

		private void OnRateThisAppFailEvent()
		{
			if( RateThisAppFailEvent != null )
			{
				RateThisAppFailEvent();
			}
		}

		private void OnRateThisAppSuccessEvent( int starsNo )
		{
			if( RateThisAppSuccessEvent != null )
			{
				RateThisAppSuccessEvent( starsNo );
			}
		}

		private void OnRateThisAppSuccessWithMailEvent( int stars, string msg )
		{
			if( RateThisAppSuccessWithMailEvent != null )
			{
				RateThisAppSuccessWithMailEvent( stars, msg );
			}
		}
		
	}
}
