// Stand-in for the Facebook Audience Network SDK's banner view: on this desktop platform there is no ad network, so a load fails with "No fill" on the next frame, as a request that gets no ad does.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }

    public delegate void FBAdViewBridgeCallback();

    public delegate void FBAdViewBridgeErrorCallback(string error);

    public sealed class AdView : IDisposable
    {
        public FBAdViewBridgeCallback AdViewDidLoad;
        public FBAdViewBridgeCallback AdViewWillLogImpression;
        public FBAdViewBridgeErrorCallback AdViewDidFailWithError;
        public FBAdViewBridgeCallback AdViewDidClick;

        string placementId;
        AdSize size;
        AdHandler handler;
        bool disposed;

        public AdView(string placementId, AdSize size)
        {
            this.placementId = placementId;
            this.size = size;
        }

        // The callbacks are delivered through a component on this object, on the main loop.
        public void Register(GameObject gameObject)
        {
            handler = gameObject.GetComponent<AdHandler>();
            if (handler == null)
            {
                handler = gameObject.AddComponent<AdHandler>();
            }
        }

        public bool LoadAd()
        {
            Debug.Log("AudienceNetwork: AdView.LoadAd " + placementId + " " + size);
            if (disposed || handler == null)
            {
                return false;
            }
            handler.StartCoroutine(FailNextFrame());
            return true;
        }

        IEnumerator FailNextFrame()
        {
            yield return null;
            if (!disposed && AdViewDidFailWithError != null)
            {
                AdViewDidFailWithError("No fill");
            }
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    public class AdHandler : MonoBehaviour
    {
    }
}
