/*
 * Serializable popup text: a title, a message that may hold a {0} slot, and the button labels,
 * with shared static instances for common store results.
 */
using System;
using UnityEngine;
namespace IAP
{
    [Serializable]
    public class PopupContent
    {
        public PopupContent(string title, string message, string[] buttons)
        {
            this.title = title;
            this.message = message;
            this.buttons = buttons;
        }

        /// <summary>
        /// Gives an empty title and message and null buttons.
        /// </summary>
        public PopupContent() : this(string.Empty, string.Empty, null) { }

        /// <summary>
        /// These static fields are shared and writable, so changing one changes it for every user.
        /// </summary>
        public static PopupContent contentPurchuaseQuery = new PopupContent("Content Purchase", "Not yet unlocked. Would you like to unlock it now?", new string[] { "Yes", "No" });
        public static PopupContent contentPurchuaseFail = new PopupContent("Purchase Failed", "Purchase failed. Please try again.", new string[] { "OK" });
        public static PopupContent contentPurchuaseSuccess = new PopupContent("Purchase Successful", "Purchase was successful. Thank you!", new string[] { "OK" });
        public static PopupContent contentPurchuaseAlreadyDone = new PopupContent("Purchase Already Done", "You have already purchased {0}. Thank you!", new string[] { "OK" });
        public static PopupContent restoreFail = new PopupContent("Restore Failed", "Restore failed. Please try again.", new string[] { "OK" });
        public static PopupContent restoreSuccess = new PopupContent("Restore Successful", "Restore was successful.", new string[] { "OK" });
        public static PopupContent storeNotReady = new PopupContent("Store not ready", "In app store is not yet ready. Please try again in a minute or check internet connection.", new string[] { "OK" });

        public string title;
        public string message;
        public string[] buttons;

        /// <summary>
        /// Fills {0} through string.Format: with the param Remove Ads, contentPurchuaseAlreadyDone
        /// gives "You have already purchased Remove Ads. Thank you!"; a message without {0} comes
        /// back unchanged.
        /// </summary>
        public string GetPopupMessage(string param)
        {
            return string.Format(message, param);
        }

    }
}
