/*
 * Base for the More Games entries as selectable UI. A pointer click is routed into OnSubmit, which
 * logs a "MoreGames DisplayStore" event with the app id and opens the store page of an app that is
 * not installed. Subclasses supply the id through appId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

namespace PM.MoreGames
{
    public abstract class AppButton :
        Selectable,
        ISubmitHandler,
        IPointerClickHandler,
		IUpdateSelectedHandler
    {
        public static readonly float _focusTime = 0.25f;

		/// <summary>
		/// Empty by default; with an empty id, OnSubmit only logs and never opens the store.
		/// </summary>
		protected virtual string appId
		{
			get
			{
                return string.Empty;
            }
		}

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            transform.localScale = Vector3.one;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnSubmit(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            string action = "MoreGames DisplayStore";

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("appId", appId);
            PluginManager.LogEvent(action, parameters);

            // An installed app only gets the event logged. The store call passes "more_games" and
            // the local "appId" parameter.
            if (!isInstalled)
            {
                if (!string.IsNullOrEmpty(appId))
                {
                    PluginManager.DisplayAppInStore(appId, "more_games", PluginManager.GetLocalParameter("appId"));
                }
                else
                {
                    PM.Utils.PMLogger.Log("[Valvitix More Games] Was about to show app in the store, but the app id is null!");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(appId))
                    PM.Utils.PMLogger.Log("[Valvitix More Games] Was about to open an app, but the app id is null!");
            }

           
        }
        
        private bool isInstalled
        {
            get { return PluginManager.AppIsInstalled(appId); }
        }
    }
}
