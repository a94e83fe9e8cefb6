/*
 * Links analytics code with ExponeaProvider in two directions. Instance methods raise static
 * events so that subscribers hear about session start, parameter updates, readiness and successful
 * purchases. Static methods pass tracking, identity, parameter and session calls straight to
 * ExponeaProvider. The class keeps no state beyond its event subscriber lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PM
{
    public class Exponea
    {
        public static event PMAction SessionStartEvent;
		public static event PMAction UpdateExponeaParametersEvent;


        public void OnUpdateExponeaParameters()
        {
            // The event is raised only when something is subscribed, since invoking a null event
            // would throw.
            if (UpdateExponeaParametersEvent != null)
            {
                UpdateExponeaParametersEvent();
            }
        }

        public void OnSessionStart()
        {
            if (SessionStartEvent != null)
            {
                SessionStartEvent();
            }

		}

        public static event PMAction ExponeaReadyEvent;

        public void OnExponeaReady()
        {
            if (ExponeaReadyEvent != null)
            {
                ExponeaReadyEvent();
            }
        }

        public static event PMAction<string, string, string, string> PurchaseSuccsefullEvent;
        
        /// <summary>
        /// Hands the four purchase strings to subscribers unchanged, in the order key, price,
        /// currency, base cost.
        /// </summary>
        public void OnPurchaseSuccesfull(string iapKey, string price, string currency, string baseCost)
        {
            if (PurchaseSuccsefullEvent != null)
            {
                PurchaseSuccsefullEvent(iapKey, price, currency, baseCost);
            }
        }


        public static void TrackEvent(string eventName)
        {
            ExponeaProvider.TrackEvent(eventName);
        }

        public static void TrackEvent(string eventName, Dictionary<string, object> properties)
        {
            ExponeaProvider.TrackEvent(eventName, properties);
        }

        public static void Identify(string playerIdentity)
        {
            ExponeaProvider.Identify(playerIdentity);
        }

        public static void UpdateExponeaParemeter(string paramKey, System.Object paramValue)
        {
            // The provider is told that a parameter was set before the value itself is passed on,
            // and the dictionary overload below keeps the same order.
            ExponeaProvider.AnyParametersWasSet();
            ExponeaProvider.UpdateExponeaParemeter(paramKey, paramValue);
        }

        public static void UpdateExponeaParemeters(Dictionary<string, object> exponeaParameters)
        {
            ExponeaProvider.AnyParametersWasSet();
            ExponeaProvider.UpdateExponeaParemeters(exponeaParameters);
        }

        public static int GetSessionNumber()
        {
            return ExponeaProvider.GetSessionNumber();
        }

        public static string GetBaseCost(string inappKey)
        {
            // Without a provider instance no lookup is tried, and the empty string stands for an
            // unknown base cost.
            if (ExponeaProvider.instance != null)
            {
                return ExponeaProvider.instance.GetBaseCost(inappKey);
            }

            return string.Empty;
        }
    }
}
