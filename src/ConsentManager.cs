/*
 * Keeps the player's yes or no for each ConsentType in PlayerPrefs and decides when consents count
 * as ready. Initialize creates a child PMConsentManager as the receiver and subscribes to its
 * choose, close and load-fail events. ConsentStart then either marks consents ready at once or
 * shows the form drawn in OnGUI, whose buttons send the answer back through that receiver. Storing
 * an answer, a load failure or the timeout calls SetReady, which raises ConsentsReadyEvent.
 * Initialize must run before the form is used, since OnGUI calls the receiver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;

public class ConsentManager : MonoBehaviour
{
	/// <summary>
	/// Each answer is stored under this prefix plus the type's name, e.g. PM_CONSENT_analytics, as
	/// 1 for yes and 0 for no.
	/// </summary>
	private const string ConsentKey = "PM_CONSENT_";
	private const string UserIdKey = "PM_CONSENT_USER_ID";

	public event AdAction ConsentsReadyEvent;

	private static ConsentManager instance;

	private PMConsentManager receiver;
	private bool consentsStart;
	private bool consentsReady;
	/// <summary>
	/// Starts true, so IsConsentRequired reports consent as required until ConsentStart or
	/// TurnConsentOff decides otherwise.
	/// </summary>
	private bool consentRequired = true;
	private string endpoint = string.Empty;
	private bool formShown;
	private ConsentType[] formTypes;

	public static ConsentManager Instance
	{
		get { return instance; }
	}

	public bool ConsentsReady
	{
		get { return consentsReady; }
	}

	public bool ConsentsStart
	{
		get { return consentsStart; }
	}

	// The dialog's callbacks (a native web view, or the form drawn here) arrive through this receiver.
	public static PMConsentManager GetConsentManager()
	{
		return instance != null ? instance.receiver : null;
	}

	private void Awake()
	{
		// GetConsentManager returns null until Initialize has created the receiver.
		instance = this;
	}

	public void Initialize(Transform parent)
	{
		instance = this;
		if (parent != null)
		{
			transform.parent = parent;
		}
		GameObject go = new GameObject("PMConsentManager", typeof(PMConsentManager));
		go.transform.parent = transform;
		receiver = go.GetComponent<PMConsentManager>();
		receiver.UserChooseConsentEvent += OnUserChooseConsent;
		receiver.ConsentCloseEvent += OnConsentClose;
		receiver.ConsentLoadFailEvent += OnConsentLoadFail;
	}

	// Consent is asked for only in the listed countries (all when none are listed, or the country is
	// unknown); an answer given before is kept. Without an answer within the timeout (seconds) the
	// consents count as ready and refused, until the player answers.
	public void ConsentStart(string endpoint, string timeout, string countries, string style)
	{
		consentsStart = true;
		this.endpoint = endpoint ?? string.Empty;

		string country = PMLocalizationManager.IsReady ? PMLocalizationManager.CountryByIp : PMNativeUtils.GetAppstoreLang();
		// Example: countries "de, fr;it" becomes DE, FR, IT, split on comma, semicolon and space
		// with empty entries dropped.
		string[] list = string.IsNullOrEmpty(countries) ? new string[0] : countries.ToUpper().Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
		consentRequired = list.Length == 0 || country == "XX" || Array.IndexOf(list, country.ToUpper()) >= 0;
		if (PMLogger.DEBUG) PMLogger.Log("ConsentManager : country " + country + ", consent required: " + consentRequired, this);

		// When every type already has a stored key, whatever its value, the form is skipped and
		// consents are ready at once.
		if (!consentRequired || AllAnswered())
		{
			SetReady();
			return;
		}

		ShowConsent();
		float seconds;
		// A timeout that does not parse, or is zero or negative, starts no timer, so readiness
		// waits for an answer or a load failure.
		if (float.TryParse(timeout, out seconds) && seconds > 0)
		{
			StartCoroutine(ReadyAfterTimeout(seconds));
		}
	}

	public void TurnConsentOff()
	{
		consentsStart = true;
		consentRequired = false;
		SetReady();
	}

	public bool IsConsentRequired(ConsentType type)
	{
		return consentRequired;
	}

	public bool HasConsent(ConsentType type)
	{
		// Once consent was found not required, every type counts as given; otherwise a type never
		// answered reads as refused.
		if (consentsStart && !consentRequired)
		{
			return true;
		}
		return PlayerPrefs.GetInt(ConsentKey + type, 0) == 1;
	}

	public Dictionary<ConsentType, bool> GetConsents()
	{
		Dictionary<ConsentType, bool> consents = new Dictionary<ConsentType, bool>();
		foreach (ConsentType type in Enum.GetValues(typeof(ConsentType)))
		{
			consents[type] = HasConsent(type);
		}
		return consents;
	}

	// An anonymous id for players who refused analytics, kept between sessions.
	public string GetUserConsentId(int length)
	{
		string id = PlayerPrefs.GetString(UserIdKey, string.Empty);
		// A stored id of another length, or no stored id, is replaced by a new random one and
		// saved.
		if (id.Length != length)
		{
			id = PMUtils.RandomString(length);
			PlayerPrefs.SetString(UserIdKey, id);
		}
		return id;
	}

	public void ShowConsent()
	{
		ShowConsent((ConsentType[])Enum.GetValues(typeof(ConsentType)));
	}

	public void ShowConsent(ConsentType type)
	{
		ShowConsent(new ConsentType[] { type });
	}

	private void ShowConsent(ConsentType[] types)
	{
		// This only sets state: OnGUI draws the form from its next pass until a close or a load
		// failure clears formShown.
		formTypes = types;
		formShown = true;
	}

	private bool AllAnswered()
	{
		foreach (ConsentType type in Enum.GetValues(typeof(ConsentType)))
		{
			if (!PlayerPrefs.HasKey(ConsentKey + type))
			{
				return false;
			}
		}
		return true;
	}

	private IEnumerator ReadyAfterTimeout(float seconds)
	{
		yield return new WaitForSecondsRealtime(seconds);
		// Skipped when an answer or a load failure has already made consents ready.
		if (!consentsReady)
		{
			SetReady();
		}
	}

	private void SetReady()
	{
		consentsReady = true;
		if (ConsentsReadyEvent != null)
		{
			ConsentsReadyEvent();
		}
	}

	// The consent string names the consented types, separated by ',' ("advertisements,analytics").
	private void OnUserChooseConsent(string consentString)
	{
		// Names are compared exactly: "advertisements" stores 1 for advertisements and 0 for
		// analytics, and a space after a comma stops the next name matching.
		List<string> chosen = new List<string>((consentString ?? string.Empty).Split(','));
		foreach (ConsentType type in Enum.GetValues(typeof(ConsentType)))
		{
			PlayerPrefs.SetInt(ConsentKey + type, chosen.Contains(type.ToString()) ? 1 : 0);
		}
		SetReady();
	}

	private void OnConsentClose()
	{
		// Closing only hides the form; answers and readiness stay as they are.
		formShown = false;
	}

	private void OnConsentLoadFail()
	{
		formShown = false;
		if (!consentsReady)
		{
			SetReady();
		}
	}

	// The answer for the types on the form; the other types keep the answer given before.
	private string ConsentString(bool accept)
	{
		List<string> chosen = new List<string>();
		foreach (ConsentType type in Enum.GetValues(typeof(ConsentType)))
		{
			bool onForm = Array.IndexOf(formTypes, type) >= 0;
			// Example: the form asks about analytics only, Decline is pressed, and advertisements
			// is stored as 1, so the result is "advertisements".
			if (onForm ? accept : PlayerPrefs.GetInt(ConsentKey + type, 0) == 1)
			{
				chosen.Add(type.ToString());
			}
		}
		return string.Join(",", chosen.ToArray());
	}

	private void OnGUI()
	{
		if (!formShown)
		{
			return;
		}

		string types = string.Join(", ", Array.ConvertAll(formTypes, x => x.ToString()));
		GUI.Box(new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f), "Privacy");
		GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.3f, Screen.width * 0.5f, Screen.height * 0.2f),
		          "May we use your data for " + types + "?");
		if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.55f, Screen.width * 0.24f, Screen.height * 0.1f), "Accept"))
		{
			// The answer goes to the receiver before the close, so it is stored before the form is
			// hidden.
			receiver.UserChooseConsent(ConsentString(true));
			receiver.ConsentClose(string.Empty);
		}
		else if (GUI.Button(new Rect(Screen.width * 0.51f, Screen.height * 0.55f, Screen.width * 0.24f, Screen.height * 0.1f), "Decline"))
		{
			receiver.UserChooseConsent(ConsentString(false));
			receiver.ConsentClose(string.Empty);
		}
		else if (endpoint != string.Empty && GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.67f, Screen.width * 0.5f, Screen.height * 0.08f), "Privacy Policy"))
		{
			Application.OpenURL(endpoint);
		}
	}
}
