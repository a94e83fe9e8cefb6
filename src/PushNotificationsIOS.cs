/*
 * Takes in push and local notification messages as strings and rebroadcasts them through static
 * events. Each event is raised only when it has subscribers. Registration stores the device token
 * statically and announces it. Local notification user info is decoded with Prime31.Json into a
 * dictionary. Push payloads are scanned with plain string searches to pull out the alert text, the
 * "u" data block and the message type. Every notification is tagged START, BACKGROUND or NORMAL
 * depending on the entry method that received it.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void PushNotifications(string someString);
public delegate void PushNotificationsDouble(string somePayload, string state);
public delegate void PushNotificationsParams(string text, string additionalData, string type);
public delegate void PushNotificationsUseInfo(string state, Dictionary<string, object> userInfo);

public class PushNotificationsIOS : MonoBehaviour
{
    public static event PushNotifications OnRegisteredForPushNotificationsEvent;
    public static event PushNotificationsDouble ReceivePushEvent;
    public static event PushNotificationsParams ReceivePushWithParamsEvent;
    public static event PushNotificationsUseInfo ReceivedLocalNotifEvent;
    
    private static string pushToken;
    
    /// <summary>
    /// Null until a registration callback has arrived.
    /// </summary>
    public static string PushToken { get { return pushToken; } }

    void OnReceivePush(string json, string when)
    {
        if (ReceivePushEvent != null)
        {
            ReceivePushEvent(json, when);
        }
    }
    
    void OnReceivePushWithParams(string text, string additionalData, string type)
    {
        if (ReceivePushWithParamsEvent != null)
        {
            ReceivePushWithParamsEvent(text, additionalData, type);
        }
    }

    void Start()
    {
    }
    

    void onRegisteredForPushNotifications(string token)
    {
        Debug.Log("onRegisteredforPush: " + token);

        pushToken = token;
        
        if (OnRegisteredForPushNotificationsEvent != null)
        {
            OnRegisteredForPushNotificationsEvent(token);
        }
    }

    void onFailedToRegisteredForPushNotifications(string error)
    {
        Debug.Log(error);
    }


    void onPauseLocalNotificationsReceived(string userInfo)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("PushNotificationIOS :: onPauseLocalNotificationsReceived");
        }

        if (ReceivedLocalNotifEvent != null)
        {
            ReceivedLocalNotifEvent("BACKGROUND", ParseUserInfo(userInfo));
        }
    }

    void onStartLocalNotificationsReceived(string userInfo)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("PushNotificationIOS :: onStartLocalNotificationsReceived");
        }
        
        if (ReceivedLocalNotifEvent != null)
        {
            ReceivedLocalNotifEvent("START", ParseUserInfo(userInfo));
        }
    }

    void onLocalNotificationsReceived(string userInfo)
    {
        if (PM.Utils.PMLogger.DEBUG)
        {
            PM.Utils.PMLogger.Log("PushNotificationIOS :: onLocalNotificationsReceived");
        }
        
        if (ReceivedLocalNotifEvent != null)
        {
            ReceivedLocalNotifEvent("NORMAL", ParseUserInfo(userInfo));
        }
    }

    /// <summary>
    /// An empty string or text that fails to decode gives an empty dictionary. Valid JSON that is
    /// not an object comes back as null through the as cast.
    /// </summary>
    Dictionary<string, object> ParseUserInfo(string userInfo)
    {
        if (userInfo == string.Empty)
        {
            return new Dictionary<string, object>();
        }
        
        Dictionary<string, object> result;
        try
        {
            object json = Prime31.Json.jsonDecode(userInfo);
            result = json as Dictionary<string, object>;
        }
        catch (System.Exception)
        {
            Debug.LogWarning("PushNotificationIOS :: ParseUserInfo Can't decode json =" + userInfo);
            result = new Dictionary<string, object>();
        }
        return result;
    }

    void onPausePushNotificationsReceived(string payload)
    {
        onNewPushNotificationsReceived(payload, false, true);
    }

    void onStartPushNotificationsReceived(string payload)
    {
        onNewPushNotificationsReceived(payload, true, false);
    }
    
    void onPushNotificationsReceived(string payload)
    {
        onNewPushNotificationsReceived(payload, false, false);
    }

    void onNewPushNotificationsReceived(string payload, bool start, bool background)
    {
        // The raw payload is always forwarded first, whether or not the fields below are found.
        OnReceivePush(payload, WhenPush(start, background));
        string additionalData = string.Empty;
        
        // additionalData is the text between "u":{ and the next closing brace, without the braces.
        // A nested object inside it is cut off at its first brace.
        int startIndex = payload.IndexOf("\"u\":{");
        
        if (startIndex >= 0)
        {
            startIndex += "\"u\":{".Length;
            int endIndex = payload.IndexOf("}", startIndex);
            if (endIndex > startIndex)
            {
                additionalData = payload.Substring(startIndex, endIndex - startIndex);
            }
        }
        
        const string APP_MESSAGE_WITH_FEATURE_TYPE = "\"t\":\"ampwf\"";
        
        // Any payload containing "t":"ampwf" is typed AMPWF; all others are typed PW.
        bool isAppMessageType = payload.IndexOf(APP_MESSAGE_WITH_FEATURE_TYPE) >= 0;

        startIndex = payload.IndexOf("\"alert\":\"");
        
        if (startIndex >= 0)
        {
            startIndex += "\"alert\":\"".Length;
            // The alert ends at the next quote character, so an escaped quote cuts the text short.
            // An empty alert gives endIndex equal to startIndex, and no params event is raised.
            int endIndex = payload.IndexOf("\"", startIndex);
            if (endIndex > startIndex)
            {
                string text = payload.Substring(startIndex, endIndex - startIndex);
                
                Debug.Log("onPushNotificationsReceived " + text + " additionalData=" + additionalData + " type=" + (isAppMessageType ? "AMPWF" : "PW"));
                
                // Example: {"aps":{"alert":"Hi"},"u":{"k":"v"}} received normally raises ("Hi",
                // "\"k\":\"v\"", "PW_NORMAL").
                OnReceivePushWithParams(text, additionalData, (isAppMessageType ? "AMPWF" : "PW") + "_" + WhenPush(start, background));
            }
        }
    }
    
    string WhenPush(bool start, bool background)
    {
        // start is checked first, so start wins if both flags were set.
        if (start)
            return "START";
        
        if (background)
            return "BACKGROUND";
        
        return "NORMAL";
    }
}
