/*
 * Declares the public events through which the platform plugin manager reports outcomes to
 * listeners: in-app purchase setup, rewarded video, offer wall points, thumbnails, video
 * recording, launches from notifications, config refresh, app rating, interactive icons, Twitter,
 * Facebook and push messages. Most outcomes come as a success and failure pair, so a listener
 * usually subscribes to both.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	/// <summary>
	/// These are field-like events: each stays null until something subscribes, and only code
	/// inside PlatformPluginManager, in any of its partial parts, can raise it, so subclasses must
	/// go through a method of this class.
	/// </summary>
	public event AdAction InitInappsSuccessfullEvent;

	public event AdAction InitInappsFailEvent;

	public event AdActionInt VideoWatchedWithSuccessEvent;

	public event AdAction FailWhileWathchingVideoEvent;

	public event AdAction VideoWatchingCancelledEvent;

	public event AdAction FailWhileShowingOfferWallEvent;

	public event AdActionInt EarnPointsByOfferWallEvent;

	/// <summary>
	/// Unlike GetAllOfferWallPointsEvent, which carries one int, this passes an int together with a
	/// string.
	/// </summary>
	public event AdAction<int,string> GetOfferWallPointsEvent;

	public event AdActionInt GetAllOfferWallPointsEvent;

	public event AdAction FailToGetOfferWallPointsEvent;

	public event AdActionString ThumbnailReadyAtFilePathEvent;

	public event AdAction ThumbnailLoadErrorEvent;

	public event AdAction<Texture2D> ThumbnailLoadSuccessEvent;

	public event AdAction StartRecordingVideoEvent;

	public event AdAction StopRecordingVideoEvent;

	/// <summary>
	/// Local notification launches hand over a generic string-keyed dictionary, while the remote
	/// variant with parameters uses a non-generic IDictionary.
	/// </summary>
	public event AdAction<Dictionary<string,object>> LaunchAfterLocalNotificationEvent;

	public event AdAction LaunchAfterRemoteNotificationEvent;

	public event AdAction<IDictionary> LaunchAfterRemoteNotificationWithParamsEvent;

	public event AdAction RefreshConfigSuccessEvent;

	public event AdAction RefreshConfigFailEvent;

	public event AdAction RateThisAppSuccessEvent;

	public event AdAction RateThisAppFailEvent;

	public event AdAction RateThisAppWasOpenEvent;

	public event AdAction<int, int> InteractiveIconWasShownEvent;

	public event AdAction<int, int> InteractiveIconWasHiddenEvent;

	public event AdActionString TwitterFollowFailEvent;

	public event AdActionString TwitterFollowSuccessEvent;

	public event AdActionString TwitterCheckFollowFailEvent;

	public event AdAction<string, bool> TwitterCheckFollowSuccessEvent;

	public event AdAction FacebookIsInitializedEvent;

	public event AdAction<PMFacebookInfo> FacebookLoginCompletedEvent;

	public event AdAction FacebookLoginFailEvent;

	public event AdAction FacebookLogoutEvent;

	public event AdAction FacebookInviteCompletedEvent;

	public event AdAction FacebookInviteFailEvent;

	public event AdAction FacebookShareCompletedEvent;

	public event AdAction FacebookShareFailEvent;

	public event AdAction FacebookAppRequestCompletedEvent;

	public event AdAction FacebookAppRequestFailEvent;

	public event AdActionString FacebookDeepLinkingEvent;

	public event AdAction LaunchAfterFBNotificationEvent;

	public event AdActionDoubleString ReceivePushEvent;
	
	/// <summary>
	/// Carries three strings where ReceivePushEvent carries two.
	/// </summary>
	public event AdActionTripleString ReceivePushWithParamsEvent;
}
