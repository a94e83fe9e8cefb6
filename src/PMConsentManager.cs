/*
 * Turns three string-argument callbacks into C# events, logging each call when debug logging is
 * on. ConsentClose and LoadConsentFail drop their argument, while UserChooseConsent passes the
 * consent string on. Each checks for subscribers first, so a call with none does nothing.
 */
using UnityEngine;

using PM.Utils;

public class PMConsentManager : MonoBehaviour {


	public event AdAction ConsentCloseEvent;
	public event AdAction ConsentLoadFailEvent;

	public event AdActionString UserChooseConsentEvent;


	public void ConsentClose(string empty)
	{
		if (PMLogger.DEBUG) {PMLogger.Log ("PMWKTagsManager : ConsentClose");}

		if (this.ConsentCloseEvent != null)
			this.ConsentCloseEvent();
	}

	public void LoadConsentFail(string placement)
	{
		if (PMLogger.DEBUG) {PMLogger.Log ("PMWKTagsManager : LoadConsentFail");}

		if (this.ConsentLoadFailEvent != null)
			this.ConsentLoadFailEvent();
	}

	public void UserChooseConsent(string consentString)
	{
		if (PMLogger.DEBUG) {PMLogger.Log ("PMWKTagsManager : UserChooseConsent : " + consentString);}

		if (this.UserChooseConsentEvent != null)
			this.UserChooseConsentEvent(consentString);
	}

}
