/*
 * Runs three signed HTTP exchanges: redeeming a code for rewards, uploading a profile, and
 * downloading a profile by code. Outcomes are reported through static events. One GameObject
 * created by InitIfDoesntExist hosts the coroutines, and the static entry points do nothing until
 * it exists. Redeeming first shows a native one-field prompt through PluginManager, and its finish
 * handler starts the reward request. Each request signs an hour-resolution local time token with a
 * key, and both the URL and the key can be overridden by remote parameters. Replies are JSON
 * objects parsed with MiniJSON and checked for a Success flag.
 */
using System;
using System.Collections;
using MiniJSON;
using PM.Utils;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Collections.Generic;


public class PMRewardForCode : MonoBehaviour
{
    /// <summary>
    /// Receives a failure code string: AUTHORIZATION_FAILED, CAMPAIGN_DISABLED, WRONG_CODE,
    /// CODE_USED or SERVICE_NOT_WORK.
    /// </summary>
    public static event AdActionString FailToGetRewardEvent;

    public static event AdActionString FailToSendProfileEvent;

    public static event AdActionString FailToGetProfileEvent;

    /// <summary>
    /// Raised once for each reward entry whose value parses as an int, with the reward key and the
    /// count.
    /// </summary>
    public static event AdAction<string, int> GetRewardSuccessEvent;

    public static event AdAction<string> GetProfileSuccessEvent;

    public static event AdAction<string> SendProfileSuccessEvent;

    private static void OnFailToGetReward(string failCode)
    {
        if (FailToGetRewardEvent != null)
        {
            FailToGetRewardEvent(failCode);
        }
    }

    private static void OnGetRewardSuccess(string rewardType, int count)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : OnGetRewardSuccess : " + rewardType + " : " + count);
        }

        if (GetRewardSuccessEvent != null)
        {
            GetRewardSuccessEvent(rewardType, count);
        }
    }

    private static void OnFailToSendProfile(string failCode)
    {
        if (FailToSendProfileEvent != null)
        {
            FailToSendProfileEvent(failCode);
        }
    }

    private static void OnGetProfileSuccess(string profile)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : OnGetProfileSuccess : " + profile);
        }
        if (GetProfileSuccessEvent != null)
        {
            GetProfileSuccessEvent(profile);
        }
    }

    private static void OnFailToGetProfile(string failCode)
    {
        if (FailToGetProfileEvent != null)
        {
            FailToGetProfileEvent(failCode);
        }
    }

    private static void OnSendProfileSuccess(string code)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : OnSendProfileSuccess : " + code);
        }
        if (SendProfileSuccessEvent != null)
        {
            SendProfileSuccessEvent(code);
        }
    }

    /// <summary>
    /// The hosting component; every static entry point below checks it and silently does nothing
    /// while it is null.
    /// </summary>
    private static PMRewardForCode instance;

    /// <summary>
    /// Creating the GameObject with the component type attaches the component, which is then
    /// fetched and stored. Later calls are ignored once an instance exists. A null parent leaves
    /// the object at the scene root.
    /// </summary>
    public static void InitIfDoesntExist(Transform parent)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("RewardForCode", typeof(PMRewardForCode));
            instance =
                (PMRewardForCode)
                go.GetComponent (typeof(PMRewardForCode));
            if (parent != null)
            {
                instance.transform.parent = parent;
            }
        }
    }

    public static void GetRewardForCode()
    {
        if (instance != null)
        {
            instance.getRewardForCode();
        }
    }

    public static void SendProfile(string profile)
    {
        if (instance != null)
        {
            instance.StartCoroutine (instance.SendProfileCoroutine (profile));
        }
    }

    public static void GetProfile(string code)
    {
        if (instance != null)
        {
            instance.StartCoroutine (instance.GetProfileCoroutine (code));
        }
    }

    /// <summary>
    /// Posts datapoint=code to the read URL. Success requires Success true and a contents field.
    /// Every other outcome, including transport errors and unparsable replies, goes to
    /// FailToGetProfile.
    /// </summary>
    private IEnumerator GetProfileCoroutine(string code)
    {
        string MerchantID_PROFILES_RECEIVE_PROFILE_URL;
        string profileTimeToken;


        MerchantID_PROFILES_RECEIVE_PROFILE_URL = "http://203.0.113.10/DancingBallProfiles/Profile/read";
        if (PluginManager.GetRemoteParameter("PM_GET_PRO_URL")!=string.Empty)
        {
            MerchantID_PROFILES_RECEIVE_PROFILE_URL = PluginManager.GetRemoteParameter("PM_GET_PRO_URL");
        }

        // Year, month, day and hour with no zero padding, so month 3, day 5, hour 9 end in 3-5-9.
        // The token, and so the signature, changes each local clock hour.
        profileTimeToken= System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Hour;

        string MerchantID_PROFILES_PRIV_KEY = "YOUR_PRIVATE_KEY";
        if (PluginManager.GetRemoteParameter("PM_GET_PRO_PRIVKEY") != string.Empty)
        {
            MerchantID_PROFILES_PRIV_KEY = PluginManager.GetRemoteParameter("PM_GET_PRO_PRIVKEY");
        }
        string preGet=MerchantID_PROFILES_RECEIVE_PROFILE_URL;
        // The r argument is the lowercase hex MD5 of key + "_" + token. It is appended to whatever
        // base URL was chosen above.
        MerchantID_PROFILES_RECEIVE_PROFILE_URL = preGet+"?t="+profileTimeToken+"&r="+MD5(MerchantID_PROFILES_PRIV_KEY+"_"+profileTimeToken);

        string PostData = "datapoint=" + code;

        byte[] bodyRaw = Encoding.ASCII.GetBytes(PostData);

        WWW www = new WWW(MerchantID_PROFILES_RECEIVE_PROFILE_URL, bodyRaw);
        // Suspends the coroutine until the request finishes. A WWW built with a body sends a POST.
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            try
            {
                Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                // If the reply is not a JSON object, dict is null and ContainsKey throws into the
                // catch below. Likewise, a non-boolean Success makes the cast throw. Either case
                // is reported as WWW ERROR.
                if (dict.ContainsKey("Success"))
                {
                    if ((bool)dict["Success"] == false)
                    {
                        OnFailToGetProfile(dict["Error"].ToString());
                    }
                    else
                    {
                        if (dict.ContainsKey("contents"))
                        {
                            OnGetProfileSuccess(dict["contents"].ToString());
                        }
                        else
                        {
                            OnFailToGetProfile("UNDEFINED ERROR");
                        }
                    }
                }
                else
                {
                    OnFailToGetProfile("UNDEFINED ERROR");
                }
            }
            catch (Exception e)
            {
                Debug.Log("OnFailToGetProfile ERROR while parsing application ");
                Debug.Log(e.StackTrace);
                OnFailToGetProfile("WWW ERROR");
            }
        }
        else
        {
            OnFailToGetProfile("UNDEFINED ERROR");
        }
    }

    /// <summary>
    /// Uploads the profile to the write URL, signed the same way as the read request. The server's
    /// datapoint value is handed to SendProfileSuccessEvent.
    /// </summary>
    private IEnumerator SendProfileCoroutine(string profile)
    {
        string MerchantID_PROFILES_SEND_PROFILE_URL;
        string profileTimeToken;



        MerchantID_PROFILES_SEND_PROFILE_URL = "http://203.0.113.10/DancingBallProfiles/Profile/write";
        if (PluginManager.GetRemoteParameter("PM_SEND_PRO_URL") != string.Empty)
        {
            MerchantID_PROFILES_SEND_PROFILE_URL = PluginManager.GetRemoteParameter("PM_SEND_PRO_URL");
        }

        profileTimeToken =  System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Hour;

        string MerchantID_PROFILES_PRIV_KEY = "YOUR_PRIVATE_KEY";
        if (PluginManager.GetRemoteParameter("PM_SEND_PRO_PRIVKEY") != string.Empty)
        {
            MerchantID_PROFILES_PRIV_KEY = PluginManager.GetRemoteParameter("PM_SEND_PRO_PRIVKEY");
        }
        string preSend = MerchantID_PROFILES_SEND_PROFILE_URL;
        MerchantID_PROFILES_SEND_PROFILE_URL = preSend + "?t=" + profileTimeToken + "&r=" + MD5(MerchantID_PROFILES_PRIV_KEY + "_" + profileTimeToken);

        // Escaping first keeps the form body intact when the profile contains & or =. It also
        // keeps the body within ASCII, which the encoding below requires.
        profile = WWW.EscapeURL(profile);
        string PostData = "contents=" + profile;

        byte[] bodyRaw = Encoding.ASCII.GetBytes(PostData);

        WWW www = new WWW(MerchantID_PROFILES_SEND_PROFILE_URL, bodyRaw);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            try
            {
                var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                if (dict.ContainsKey("Success"))
                {
                    if ((bool)dict["Success"] == false)
                    {
                        OnFailToSendProfile(dict["Error"].ToString());
                    }
                    else
                    {
                        if (dict.ContainsKey("datapoint"))
                        {
                            OnSendProfileSuccess(dict["datapoint"].ToString());
                        }
                        else
                        {
                            OnFailToSendProfile("UNDEFINED ERROR");
                        }
                    }
                }
                else
                {
                    // Unlike the read request, a reply with no Success field still counts as
                    // success if it carries a datapoint.
                    if (dict.ContainsKey("datapoint"))
                    {
                        OnSendProfileSuccess(dict["datapoint"].ToString());
                    }
                    else
                    {
                        OnFailToSendProfile("UNDEFINED ERROR");
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Send Profile ERROR while parsing application ");
                Debug.Log(e.StackTrace);
                OnFailToSendProfile("WWW ERROR");
            }
        }
        else
        {
            OnFailToSendProfile("UNDEFINED ERROR");
        }
    }


    /// <summary>
    /// Both prompt handlers remove both subscriptions, so whichever answer arrives first ends the
    /// pair added in getRewardForCode.
    /// </summary>
    private void PromptCancelled()
    {
        PluginManager.PromptCancelledEvent -= PromptCancelled;
        PluginManager.PromptWithOneFieldFinishedEvent -= PromptFinnished;

        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : PromptCancelledEvent");
        }
    }

    private void PromptFinnished(string text)
    {
        PluginManager.PromptCancelledEvent -= PromptCancelled;
        PluginManager.PromptWithOneFieldFinishedEvent -= PromptFinnished;
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : PromptWithOneFieldFinishedEvent : " + text);
        }

        // The entered text is passed to the server request unchanged.
        instance.GetReward(text);
    }

    /// <summary>
    /// The title and message fall back to fixed English text unless the remote parameters are
    /// non-empty. The handlers are subscribed before ShowPrompt, so the answer event has a listener
    /// when it fires.
    /// </summary>
    private void getRewardForCode()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : getRewardForCode");
        }
        string title=  "Redeem Code";
        string msg= "Enter the code to get your reward";

        if (PluginManager.GetRemoteParameter("PM_REWARD_TITLE") != string.Empty)
        {
            title = PluginManager.GetRemoteParameter("PM_REWARD_TITLE");
        }
        if (PluginManager.GetRemoteParameter("PM_REWARD_MESSAGE") != string.Empty)
        {
            msg = PluginManager.GetRemoteParameter("PM_REWARD_MESSAGE");
        }
        
        PluginManager.PromptCancelledEvent += PromptCancelled;
        PluginManager.PromptWithOneFieldFinishedEvent +=
            PromptFinnished;
        PluginManager.ShowPrompt(title, msg, string.Empty, false);
    }

    private void GetReward(string code)
    {
      StartCoroutine(GetRewardFromServer(code));
    }

    /// <summary>
    /// Sends a GET with the code in the query. Here the signature covers the code too: MD5 of key +
    /// "_" + code + "_" + token. The reply's Error or Rewards field decides which events and popups
    /// follow.
    /// </summary>
    private IEnumerator GetRewardFromServer(string code)
    {
        string MerchantID_REWARD_REDEEM_URL;
        string phpGetTimeToken;

        
        MerchantID_REWARD_REDEEM_URL = "http://203.0.113.10/CodeRewards/Rewards";
        if (PluginManager.GetRemoteParameter("PM_REWARD_URL") != string.Empty)
        {
            MerchantID_REWARD_REDEEM_URL = PluginManager.GetRemoteParameter("PM_REWARD_URL");
        }
        phpGetTimeToken=  System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Hour;
        string MerchantID_REWARD_PRIV_KEY = "YOUR_PRIVATE_KEY";
        if (PluginManager.GetRemoteParameter("PM_REWARD_PRIVKEY") != string.Empty)
        {
            MerchantID_REWARD_PRIV_KEY = PluginManager.GetRemoteParameter("PM_REWARD_PRIVKEY");
        }

        string preG = MerchantID_REWARD_REDEEM_URL;

        MerchantID_REWARD_REDEEM_URL = preG + "/send?code=" + code + "&t=" + phpGetTimeToken + "&r=" +
                                       MD5(MerchantID_REWARD_PRIV_KEY + "_" + code + "_" + phpGetTimeToken);
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMRewardForCode : GetRewardFromServer : " + MerchantID_REWARD_REDEEM_URL);
        }
        WWW www = new WWW(MerchantID_REWARD_REDEEM_URL);
        // Only the exact string FALSE suppresses the error popups; any other value, including
        // empty, keeps them. The failure events are raised either way.
        bool showFailPopup = true;
        if (PluginManager.GetRemoteParameter("PM_REWARD_SHOW_FAIL") == "FALSE")
        {
            showFailPopup = false;
        }

        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Debug.Log("PMRewardForCode : GetRewardFromServer : "+ www.text);

            try
            {
                var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                if (dict.ContainsKey("Success"))
                {
                    if ((bool)dict["Success"] == false)
                    {
                        // AUTHORIZATION_FAILED and CAMPAIGN_DISABLED keep their own codes but show
                        // the generic service-unavailable popup. WRONG_CODE and CODE_USED get
                        // popups with their own wording.
                        if (dict["Error"].ToString() == "AUTHORIZATION_FAILED")
                        {
                            GetRewardFail("AUTHORIZATION_FAILED", showFailPopup);
                        }
                        else
                        {
                            if (dict["Error"].ToString() == "CAMPAIGN_DISABLED")
                            {
                                GetRewardFail("CAMPAIGN_DISABLED", showFailPopup);
                            }
                            else
                            {
                                if (dict["Error"].ToString() == "WRONG_CODE")
                                {
                                    Debug.LogWarning("WARNING problem with connections to get REWARD ");
                                    if (showFailPopup)
                                    {
                                        PluginManager.ShowPopup("REDEEM ERROR", "WRONG CODE, PLEASE TRY AGAIN", "OK");
                                    }
                                    OnFailToGetReward("WRONG_CODE");
                                }
                                else
                                {
                                    if (dict["Error"].ToString() == "CODE_USED")
                                    {
                                        Debug.LogWarning("WARNING problem with connections to get REWARD ");
                                        if (showFailPopup)
                                        {
                                            PluginManager.ShowPopup("REDEEM ERROR", "This Code has already been Redeemed",
                                                "OK");
                                        }
                                        OnFailToGetReward("CODE_USED");
                                    }
                                    
                                }
                                
                            }
                            
                        }
                        
                    }
                    else
                    {

                        if ((bool) dict["Success"] == true)
                        {
                            // Rewards maps reward type to count. Each value is turned into a
                            // string and parsed, so 5 or "5" both yield 5. A value of 2.5 or any
                            // non-number is skipped without an event.
                            var rewards = dict["Rewards"] as Dictionary<string, object>;

                           
                            // The keys are copied into an array so they can be walked by index. A
                            // reply with several rewards raises GetRewardSuccessEvent once per
                            // parsed entry.
                            string[] keys = new string[rewards.Keys.Count];
                            rewards.Keys.CopyTo(keys, 0);

                            for (int i = 0; i != keys.Length; i++)
                            {
                            
                            int cnt;
                            if (Int32.TryParse(rewards[keys[i]].ToString(), out cnt))
                                {
                                    OnGetRewardSuccess(keys[i], cnt);
                                }
                            }
                        }
                        else
                        {
                            GetRewardFail(showFailPopup);
                        }
                    }
                }
                else
                {
                    GetRewardFail(showFailPopup);
                }
            }
            catch (Exception e)
            {
                Debug.Log("GetRewardFromServer ERROR while parsing application ");
                Debug.Log(e.StackTrace);
                GetRewardFail(showFailPopup);
            }
        }
        else
        {
            // A transport error or an unfinished request lands here as SERVICE_NOT_WORK.
            GetRewardFail(showFailPopup);
        }
    }

    /// <summary>
    /// The popup text is the same for every code passed here; only the code forwarded to
    /// FailToGetRewardEvent differs.
    /// </summary>
    private void GetRewardFail(string failCode, bool showFailPopup)
    {
        Debug.LogWarning("WARNING problem with connections to get REWARD ");
        if (showFailPopup)
        {
            PluginManager.ShowPopup("REDEEM ERROR", "SERVICE UNAVAILABLE, PLEASE TRY AGAIN LATER", "OK");
        }
        OnFailToGetReward(failCode);
    }

    /// <summary>
    /// Used for transport errors, unparsable replies and replies without Success.
    /// </summary>
    private void GetRewardFail(bool showFailPopup)
    {
        GetRewardFail("SERVICE_NOT_WORK", showFailPopup);
    }

    /// <summary>
    /// Hashes the ASCII bytes of the text. BitConverter renders the bytes as dash-separated
    /// uppercase hex, so bytes AB 01 become "AB-01". Removing the dashes and lowercasing gives
    /// "ab01", and the full result is 32 hex characters.
    /// </summary>
    private string MD5(string textToHash)
    {
        byte[] dataToHash = ASCIIEncoding.ASCII.GetBytes(textToHash);
        byte[] hashValue = MD5CryptoServiceProvider.Create().ComputeHash(dataToHash);
        return BitConverter.ToString(hashValue).Replace("-", String.Empty).ToLower();
    }
}
