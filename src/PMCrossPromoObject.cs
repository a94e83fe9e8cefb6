/*
 * Displays one cross-promotion creative (rect or fullscreen interstitial, banner, or screen ad) as
 * textured colliders parented to a dedicated orthographic camera, then handles taps, closing and
 * tracking for it. Initialize must run once after Awake: it finds the camera, records screen
 * metrics, computes the scales and shrinks every collider to zero. Each Show method sets the
 * creative's texture, sizes and places the colliders for its type, and marks the object displayed.
 * Touch-up handlers and the Hide methods then zero the colliders, raise the matching event and
 * destroy the texture. The isDisplayed flag and the creative and location fields are shared by all
 * of these paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PM.Utils;

/// <summary>
/// Singleton overlay that shows one cross-promo creative at a time on the camera named
/// "ValvitixCamera". It sizes and places the creative for its type, dims the background for
/// interstitials, and handles taps, closing and impressions. Only one creative can be displayed at
/// once, tracked by isDisplayed.
/// </summary>
public class PMCrossPromoObject : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one exposed.
    /// </summary>
    public static PMCrossPromoObject Instance;
    /// <summary>
    /// Shows the creative texture and receives taps on the creative; its renderer's mainTexture
    /// also supplies the aspect ratio used for sizing.
    /// </summary>
    public ObserverColliderPMGUI getItCollider;
    public ObserverColliderPMGUI closeCollider;
    /// <summary>
    /// Background quad that is scaled to cover the view only for interstitials; it is tinted by
    /// SetDimness and, unless turned off remotely, closes the creative on tap.
    /// </summary>
    public ObserverColliderPMGUI dimnessCollider; 

    /// <summary>
    /// Captured in Initialize after reparenting; only its z is reused, so the close button keeps
    /// its depth whenever its x and y are recomputed.
    /// </summary>
    private Vector3 closeColliderPosition = Vector3.zero;
    private static bool clickRegistered;
    
    private Camera pmCamera;
    /// <summary>
    /// World-space width and height of the camera's view, used as the base unit for sizing every
    /// creative type.
    /// </summary>
    private Vector3 interstitialScale;
    private Vector3 dimnessScale;
    private Vector3 redCrossScale;
    /// <summary>
    /// Current creative, valid only while isDisplayed is true; the tap and hide paths read its Type
    /// and App.
    /// </summary>
    private PMCrossPromoCreative creative;
    
    private string location;
    
    /// <summary>
    /// Screen size and camera aspect from the last InitialCalculation, compared by
    /// IsScreenSizeChange to decide when to recompute the layout.
    /// </summary>
    private int unityWidth;
    private int unityHeight;
    private float unityAspect;

    /// <summary>
    /// True from a successful Show call until the creative is closed, hidden or tapped away; while
    /// it is true, further Show calls fail, except a banner reload.
    /// </summary>
    private bool isDisplayed;

    // -------------------------------------------------------------------------------------------------
    //                                             Events
    public event AdAction<string, PMCrossPromoApplication> InterstitialClickEvent;
    /// <summary>
    /// The events come in groups for interstitials, banners and screen ads; each passes the
    /// location string given to Show and the creative's app.
    /// </summary>
    public event AdAction<string, PMCrossPromoApplication> InterstitialCloseEvent;
    public event AdAction<string, PMCrossPromoApplication> InterstitialFailEvent;

    public event AdAction<string, PMCrossPromoApplication> BannerClickEvent;
    public event AdAction<string, PMCrossPromoApplication> BannerCloseEvent;
    public event AdAction<string, PMCrossPromoApplication> BannerFailEvent;
    public event AdAction<string, PMCrossPromoApplication> BannerHideEvent;

    public event AdAction<string, PMCrossPromoApplication> ScreenAdClickEvent;
    public event AdAction<string, PMCrossPromoApplication> ScreenAdFailEvent;
    public event AdAction<string, PMCrossPromoApplication> ScreenAdHideEvent;

    // -------------------------------------------------------------------------------------------------
    //                                             Event Handler

    private void OnInterstitialClicked(string location, PMCrossPromoApplication app)
    {
        // Each raiser checks for null first, so an event with no subscribers is simply skipped.
        if (InterstitialClickEvent != null) InterstitialClickEvent(location, app);
    }

    private void OnInterstitialClosed(string location, PMCrossPromoApplication app)
    {
        if (InterstitialCloseEvent != null) InterstitialCloseEvent(location, app);
    }

    private void OnInterstitialFail(string location, PMCrossPromoApplication app)
    {
        if (InterstitialFailEvent != null) InterstitialFailEvent(location, app);
    }

    private void OnBannerHide(string location, PMCrossPromoApplication app)
    {
        if (BannerHideEvent != null) BannerHideEvent(location, app);
    }

    private void OnBannerClicked(string location, PMCrossPromoApplication app)
    {
        if (BannerClickEvent != null) BannerClickEvent(location, app);
    }

    private void OnBannerClosed(string location, PMCrossPromoApplication app)
    {
        if (BannerCloseEvent != null) BannerCloseEvent(location, app);
    }

    private void OnBannerFail(string location, PMCrossPromoApplication app)
    {
        if (BannerFailEvent != null) BannerFailEvent(location, app);
    }

    private void OnScreenAdHide(string location, PMCrossPromoApplication app)
    {
        // Raised only by HideScreenAd; closing through Escape goes through OnInterstitialClosed
        // instead.
        if (ScreenAdHideEvent != null) ScreenAdHideEvent(location, app);
    }

    private void OnScreenAdClicked(string location, PMCrossPromoApplication app)
    {
        if (ScreenAdClickEvent != null) ScreenAdClickEvent(location, app);
    }

    private void OnScreenAdFail(string location, PMCrossPromoApplication app)
    {
        if (ScreenAdFailEvent != null) ScreenAdFailEvent(location, app);
    }

    // -------------------------------------------------------------------------------------------------
    //                                               Events End                                                  
    
    public bool IsDisplayed
    {
        get
        {
            return isDisplayed;
        }
    }
    
    /// <summary>
    /// The colliders must be assigned before Awake, because it subscribes to their touch events
    /// straight away. Only the touch-up handlers act; the touch-down handlers just log.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        getItCollider.TouchDown += HandleTouchDownInterestital;
        
        getItCollider.TouchUp += HandleTouchUpInterestital;
        
        closeCollider.TouchDown += HandleTouchDownRedCross;
        
        closeCollider.TouchUp += HandleTouchUpRedCross;
        
        dimnessCollider.TouchDown += HandleTouchDownDimness;
        dimnessCollider.TouchUp += HandleTouchUpDimness;
    }
    
    public void Initialize()
    {
        // The last camera named "ValvitixCamera" wins. If none exists, pmCamera stays null and the
        // next line throws, so that camera must exist before Initialize.
        Camera[] cameras = Camera.allCameras;
        Camera valvitixCamera = null;
        for(int i = 0; i != cameras.Length; i++)
        {
            if (cameras[i].name == "ValvitixCamera")
            {
                valvitixCamera = cameras[i];
            }
        }
        pmCamera = valvitixCamera;
        // Placing the object five units in front of the camera along its forward axis puts the
        // overlay in its view.
        transform.parent = pmCamera.transform;
        transform.localPosition = Vector3.forward * 5;

        closeColliderPosition = closeCollider.transform.position;

        // Zeroes every collider, so nothing shows until a Show call sizes it.
        InitialCalculation();
        
        if (PluginManager.IsPluginManagerReady)
        {
            // Applied now if the plugin manager is ready, and again on each configuration change
            // through the subscription below.
            SetConfiguration();
        }

        PlatformPluginManager.ConfigurationWasChangedEvent += SetConfiguration;
    }

    private void SetConfiguration()
    {
        // A value of "FALSE" removes the dimness tap handlers, so tapping the background no longer
        // closes an interstitial. Running this again does nothing further, because removing a
        // delegate that is not subscribed has no effect.
        if (PluginManager.GetRemoteParameter("PM_DIMNESS_IS_COLLIDER") == "FALSE") 
        {
            dimnessCollider.TouchDown -= HandleTouchDownDimness;
            dimnessCollider.TouchUp -= HandleTouchUpDimness;
        }
    }

    private void InitialCalculation()
    {
        unityWidth = Screen.width;
        unityHeight = Screen.height;
        // Caching the aspect as well as the pixel size lets a camera viewport change trigger
        // recalculation even if the screen size stays the same.
        unityAspect = pmCamera.aspect;

        Vector3 closeButtonWorldPosition;

        // The close button sits 5% of the width from the right edge and 5% of the longer side from
        // the top. For a 1920x1080 screen that is the screen point (1824, 984).
        if( Screen.width > Screen.height )
        {
            closeButtonWorldPosition = pmCamera.ScreenToWorldPoint(new Vector3( Screen.width*0.95f, Screen.height - Screen.width*0.05f));
        }else{
            closeButtonWorldPosition = pmCamera.ScreenToWorldPoint(new Vector3( Screen.width*0.95f, Screen.height - Screen.height*0.05f));
        }
        
        // Only x and y come from the screen point; z stays at the value captured in Initialize so
        // the button keeps its depth.
        closeCollider.transform.position = new Vector3( closeButtonWorldPosition.x, closeButtonWorldPosition.y , closeColliderPosition.z);

        CalculateScales();
        
        SetZeroSize();
    }

    private bool IsScreenSizeChange()
    {
        // The aspect is compared as an exact float, so any change to it counts as a resize.
        return unityWidth != Screen.width || unityHeight != Screen.height || unityAspect != pmCamera.aspect;
    }

    private void CalculateScales()
    {
        // The view's world width is 2*orthographicSize*aspect and its height is
        // 2*orthographicSize. With size 5 and aspect 0.5625 this gives (5.625, 10, 1).
        // dimnessScale below uses the same values.
        interstitialScale = new Vector3(pmCamera.orthographicSize * 2 * pmCamera.aspect, pmCamera.orthographicSize * 2, 1);
        if (PMLogger.DEBUG)
        {
            Debug.Log("PMCrossPromoObject :: CaluclateScales :: w=" + Screen.width + " h=" + Screen.height);
        }
        if (PMLogger.DEBUG)
        {
            Debug.Log("PMCrossPromoObject :: CaluclateScales :: CAMERA SCALE=" + pmCamera.aspect);
        }
        
        dimnessScale = new Vector3( pmCamera.orthographicSize * 2 * pmCamera.aspect,  2*pmCamera.orthographicSize , 1);
        
        if (PMLogger.DEBUG)
        {
            Debug.Log("PMCrossPromoObject :: CaluclateScales :: INTER SCALE=" + pmCamera.orthographicSize);
        }
        
        // Both orientations produce the same square scale of orthographicSize*0.2*aspect. With
        // size 5 and aspect 0.5625 that is about 0.5625 per side.
        if(Screen.width > Screen.height) 
        {
            redCrossScale = new Vector3(pmCamera.orthographicSize*0.2f*pmCamera.aspect,pmCamera.orthographicSize*0.2f*pmCamera.aspect,1);
        }else{
            redCrossScale = new Vector3(pmCamera.orthographicSize*0.2f*pmCamera.aspect,pmCamera.orthographicSize*0.2f*pmCamera.aspect,1);
        }
    }

    /// <summary>
    /// Zero scale hides the colliders visually while the GameObject can still stay active; every
    /// Show path resizes them again.
    /// </summary>
    private void SetZeroSize()
    {
        closeCollider.gameObject.transform.localScale = Vector3.zero;
        getItCollider.gameObject.transform.localScale = Vector3.zero;
        dimnessCollider.gameObject.transform.localScale = Vector3.zero;
    }
    
    private void Update( )
    {
        // Escape is handled only while this object is active, because Update does not run on an
        // inactive object.
        if (Input.GetKeyUp (KeyCode.Escape)) 
        {
            StartCoroutine(BackFromCrossPromo());
            
        }
        
        
    }
    
    /// <summary>
    /// Does nothing unless a creative is showing and the screen or camera aspect changed since the
    /// last calculation; in that case it recomputes everything and lays out the current creative
    /// again.
    /// </summary>
    public void UpdateSize()
    {
       
        
        if (IsScreenSizeChange() && isDisplayed)
        {
            if (PMLogger.DEBUG)
            {
                PMLogger.Log("UpdateSize", this);
            }
            InitialCalculation();
            
            SetCorrectObjectSizeAndPos(creative);
        }
    }
    
    /// <summary>
    /// Checks the size at the end of every frame for 3 seconds of real time, which is not affected
    /// by Time.timeScale. Resolution or orientation changes that settle just after an interstitial
    /// opens are then picked up.
    /// </summary>
    IEnumerator WaitBeforeUpdateSize()
    {
        float beginTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - beginTime < 3.0f){
            yield return new WaitForEndOfFrame();
            UpdateSize();
        }
    }

    IEnumerator BackFromCrossPromo()
    {
	
        
        // Waiting for end of frame defers the close until after the current frame's rendering. Any
        // non-banner creative, including a screen ad, is closed here and reported as an
        // interstitial close.
        yield return new WaitForEndOfFrame();
        //if is open InterstitialHo Close it
        if (isDisplayed && creative.Type != PMCrossPromoCreativeType.banner)
        {
            SetZeroSize();
            this.gameObject.SetActive(false);
            OnInterstitialClosed(location, creative.App);
            ClearMemory();
            isDisplayed = false;
        }
        
    }
    

    /// <summary>
    /// Sizes the colliders for the creative's type, then positions them. Positioning must come
    /// second because it reads the renderer bounds that result from the new scale.
    /// </summary>
    private void SetCorrectObjectSizeAndPos(PMCrossPromoCreative creative)
    {
        if (creative.Type == PMCrossPromoCreativeType.banner)
            SetCorrectSizeAndPosForBanner(creative);
        else if (creative.Type == PMCrossPromoCreativeType.screen_ad)
            SetCorrectSizeAndPosForScreenAd(creative);
        else
            SetCorrectSizeAndPosForInterstitial(creative);

        SetCorrectCreativePosition(creative);
    }
    
    private void SetCorrectSizeAndPosForInterstitial(PMCrossPromoCreative creative )
    {
        // A rect keeps its texture's height/width ratio and fills 75% of the view along its
        // limiting axis. Example: on a 1080x1920 screen cameraAspect is about 1.778; a 600x800
        // texture has textureAspect 1.333. With interstitialScale (5.625, 10), the first branch
        // gives (4.22, 5.625), whose ratio is 1.333.
        if (creative.Type == PMCrossPromoCreativeType.rect)
        {
            float cameraAspect = (float)Screen.height/(float)Screen.width;
            float textureAspect = (float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.height/(float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.width;
            if (textureAspect < cameraAspect)
            {
                //kad je vecim delom portrait ad iskace sa strane
                getItCollider.gameObject.transform.localScale = new Vector3(interstitialScale.x*0.75f, interstitialScale.y*0.75f*(textureAspect/cameraAspect), interstitialScale.z);
            }
            else
            {
                //kad je vecim delom landscape ad iskace gore/dole
                getItCollider.gameObject.transform.localScale = new Vector3(interstitialScale.x*0.75f*(cameraAspect/textureAspect), interstitialScale.y*0.75f, interstitialScale.z);   
            }
        }
        else
        {
            // Fullscreen and any other non-rect interstitial stretch to the full view size,
            // whatever the texture's aspect.
            getItCollider.gameObject.transform.localScale = interstitialScale; 
        }
        
        closeCollider.gameObject.transform.localScale = redCrossScale;

        float dimnessAlpha;
        // A parseable remote value is applied and saved to PlayerPrefs. If the remote value is
        // empty or not a number, the last saved value is used. If neither exists, the material's
        // alpha is left as it is.
        if (PluginManager.GetRemoteParameter("PM_CP_DIMNESS") != String.Empty &&  
            Single.TryParse(PluginManager.GetRemoteParameter("PM_CP_DIMNESS"), out dimnessAlpha))
        {
            PlayerPrefs.SetString("PM_CP_DIMNESS", String.Empty+dimnessAlpha);
            SetDimness(dimnessAlpha);
        }
        else if (PlayerPrefs.GetString("PM_CP_DIMNESS", String.Empty) != String.Empty &&
            Single.TryParse(PlayerPrefs.GetString("PM_CP_DIMNESS", String.Empty), out dimnessAlpha))
        {
            SetDimness(dimnessAlpha);
        }

        // The dim background covers the whole view; the banner and screen-ad paths set it back to
        // zero.
        dimnessCollider.gameObject.transform.localScale = dimnessScale;
    }

    private void SetCorrectSizeAndPosForBanner(PMCrossPromoCreative creative )
    {
        closeCollider.gameObject.transform.localScale = Vector3.zero;

        // The banner's target height is 10% of the screen height, expressed here as a height/width
        // ratio. For 1920x1080 that is 108/1920 = 0.05625.
        float bannerSizeRatio = (float) Screen.height*0.1f/Screen.width;
        float textureAspect = (float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.height/(float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.width;

        // A texture flatter than that ratio spans the full view width. Otherwise the banner is 10%
        // of the view height tall, with width scaled by the aspect. Example: a 320x50 texture
        // (aspect 0.156) with view height 10 gives height 1 and width 6.4.
        if (textureAspect < bannerSizeRatio)
        {
            getItCollider.gameObject.transform.localScale = new Vector3(interstitialScale.x, interstitialScale.x*textureAspect, interstitialScale.z);
        }
        else
        {
            getItCollider.gameObject.transform.localScale = new  Vector3(interstitialScale.y*0.1f/textureAspect, interstitialScale.y*0.1f, interstitialScale.z);
        }
        
        dimnessCollider.gameObject.transform.localScale = Vector3.zero;
    }

    private void SetCorrectSizeAndPosForScreenAd(PMCrossPromoCreative creative)
    {

        PMCrossPromoScreenAd screenAd = creative as PMCrossPromoScreenAd;

        closeCollider.gameObject.transform.localScale = Vector3.zero;

        float textureAspect = (float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.height/(float)this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture.width;
        if (PMLogger.DEBUG) PMLogger.Log("PMCrossPromoOjbect :: SetCorrectSizeAndPosForScreenAd :: " + screenAd.ScreenAdHeight);
        // ScreenAdHeight is treated as a fraction of the view height and the width follows the
        // texture aspect. Example: ScreenAdHeight 0.2, view height 10 and a 200x100 texture give a
        // height of 2 and a width of 4.
        getItCollider.gameObject.transform.localScale = new Vector3(interstitialScale.y*screenAd.ScreenAdHeight/textureAspect, interstitialScale.y*screenAd.ScreenAdHeight, interstitialScale.z);
        if (PMLogger.DEBUG) PMLogger.Log("PMCrossPromoOjbect :: SetCorrectSizeAndPosForScreenAd :: " + getItCollider.gameObject.transform.localScale);
        
        dimnessCollider.gameObject.transform.localScale = Vector3.zero;
    }

    private void SetDimness(float dimnessAlpha)
    {
        // Clamps alpha to the range 0 to 1, so a remote value such as 1.5 becomes fully opaque and
        // -0.2 becomes transparent.
        if (dimnessAlpha < 0)
        {
            dimnessAlpha = 0;
        }
        else if (dimnessAlpha > 1)
        {
            dimnessAlpha = 1;
        }
        
        // Reads the material colour, changes only its alpha and writes it back, so the tint's RGB
        // stays as authored.
        Color dimnessColor = dimnessCollider.gameObject.GetComponent<Renderer>().material.color;
        dimnessColor.a = dimnessAlpha;
        dimnessCollider.gameObject.GetComponent<Renderer>().material.color = dimnessColor;
        
        if (PMLogger.DEBUG)
        {
            Debug.Log("DIMNESS="+dimnessCollider.gameObject.GetComponent<Renderer>().material.color.a);
        }

    }

    private void SetCorrectCreativePosition(PMCrossPromoCreative creative)
    {
        // Every creative starts centred on the camera, keeping its own depth; the branches below
        // only move it from there.
        getItCollider.transform.localPosition = new Vector3( 0, 0, getItCollider.transform.localPosition.z);
        if (creative.Type == PMCrossPromoCreativeType.banner)
        {
            // Moves the banner so its bottom edge sits on the bottom of the screen: the screen's
            // bottom world y plus half of the rendered height.
            Vector3 screenBottomLeftWorld = pmCamera.ScreenToWorldPoint(new Vector3(0, 0));

            getItCollider.transform.position = new Vector3(getItCollider.transform.position.x, 
                                                           screenBottomLeftWorld.y + getItCollider.gameObject.GetComponent<Renderer>().bounds.size.y * 0.5f,
                                                           getItCollider.transform.position.z);
        }
        else if (creative.Type == PMCrossPromoCreativeType.screen_ad)
        {
            PMCrossPromoScreenAd screenAd = creative as PMCrossPromoScreenAd;
            if (screenAd.Aligment == PMCrossPromoCreativeAligment.center)
            {
                // Center alignment keeps the centred position set above.
                getItCollider.transform.position = new Vector3(getItCollider.transform.position.x, 
                                                               getItCollider.transform.position.y,
                                                               getItCollider.transform.position.z);                             
            }
            else if (screenAd.Aligment == PMCrossPromoCreativeAligment.left)
            {
                    // Shifts the centre left by half the creative's rendered width, which puts its
                    // right edge on the screen's vertical centre line. Right alignment mirrors
                    // this.
                    getItCollider.transform.position = new Vector3(getItCollider.transform.position.x - getItCollider.gameObject.GetComponent<Renderer>().bounds.size.x*0.5f, 
                                                               getItCollider.transform.position.y,
                                                               getItCollider.transform.position.z);
            }
            else if (screenAd.Aligment == PMCrossPromoCreativeAligment.right)
            {
                    getItCollider.transform.position = new Vector3(getItCollider.transform.position.x + getItCollider.gameObject.GetComponent<Renderer>().bounds.size.x*0.5f, 
                                                               getItCollider.transform.position.y,
                                                               getItCollider.transform.position.z);
            }
        }
        else
        {
            // Only interstitials reach this branch; they are the only type whose close button has
            // a non-zero scale.
            SetCorrectClosePosition(creative);
        }
    }


    private void SetCorrectClosePosition(PMCrossPromoCreative creative)
    {
        Vector3 closeButtonWorldPosition;
        // A rect's close button sits on the top-right corner of the creative's rendered bounds.
        // Other interstitials put it at the screen-corner inset used in InitialCalculation.
        if (creative.Type == PMCrossPromoCreativeType.rect)
        {
            Bounds bounds = this.getItCollider.gameObject.GetComponent<Renderer>().bounds;
            var cent = bounds.center;
            
            closeButtonWorldPosition = new Vector3(cent.x+this.getItCollider.gameObject.GetComponent<Renderer>().bounds.size.x/2.0f , 
                                   this.getItCollider.gameObject.GetComponent<Renderer>().bounds.center.y + this.getItCollider.gameObject.GetComponent<Renderer>().bounds.size.y/2.0f);
        } 
        else if( Screen.width >= Screen.height )
        {
            closeButtonWorldPosition = pmCamera.ScreenToWorldPoint(new Vector3( Screen.width*0.95f, Screen.height - Screen.width*0.05f));
        }
        else
        {
            closeButtonWorldPosition = pmCamera.ScreenToWorldPoint(new Vector3( Screen.width*0.95f, Screen.height - Screen.height*0.05f));
        }
        
        closeCollider.transform.position = new Vector3( closeButtonWorldPosition.x, closeButtonWorldPosition.y , closeColliderPosition.z);
    }
    
    public void ShowInterstitial(PMCrossPromoCreative creative, string location, Texture2D tex)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("ShowInterstitial : Creative app, id, link: " + creative.App + ", " + creative.Id + ", " 
                + creative.Link + ". Texture width x height: " + (tex != null ? tex.width + " x " + tex.height : "null"), this);
            PMLogger.Log("Screen width x height: " + Screen.width + " x " + Screen.height, this);
        }
        
        // Recalculates when the screen or camera aspect changed since the last layout, even if
        // nothing is showing; InitialCalculation also zeroes all colliders.
        if( IsScreenSizeChange() )
        {
            InitialCalculation();
        }

        if (!isDisplayed)
        {
            bool shouldRiseFail = false;
            
            // Orientation check: a square texture or a square screen always passes. A 1024x768
            // texture on a 1080x1920 screen fails, as does a portrait texture on a landscape
            // screen.
            if (tex == null)
            {
                if (PMLogger.DEBUG) PMLogger.LogWarning("ShowInterstitial - can't show! The texture is null!", this);

                shouldRiseFail = true;
            }
            else if (tex.width > tex.height && Screen.width < Screen.height)
            {
                if (PMLogger.DEBUG) PMLogger.LogWarning("ShowInterstitial - can't show! The texture is landscape but screen is portrait!", this);
                
                shouldRiseFail = true;
            }
            else if (tex.height > tex.width && Screen.height < Screen.width)
            {
                if (PMLogger.DEBUG) PMLogger.LogWarning("ShowInterstitial - can't show! The texture is portrait but screen is landscape!", this);

                shouldRiseFail = true;
            }

            if (shouldRiseFail)
            {
                // On failure nothing is displayed, isDisplayed stays false and no impression is
                // tracked.
                OnInterstitialFail(location, creative.App);
                return;
            }
            
            PMCameraControler.EnableValvitixCamera();
            isDisplayed = true;
            this.location = location;
            this.creative = creative;

            // The impression is recorded only after every check passed, just before the creative
            // appears.
            PMActivityTracker.TrackAppImpression(creative.App.appId, PMImpressionType.cross_promo_interstitial);
            creative.App.WasDisplayed();

            // The texture must be assigned before sizing, because the layout reads its width and
            // height from the material.
            getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture = tex;
            SetCorrectObjectSizeAndPos(creative);
            
            this.gameObject.SetActive(true);
            
            // Started after SetActive(true), because Unity cannot start a coroutine on an inactive
            // GameObject.
            StartCoroutine("WaitBeforeUpdateSize");
        }
        else
        {
            if (PMLogger.DEBUG) PMLogger.Log("ATTENTION ShowInterstitial can't display Interstitial, still displaying other creative", this);
            OnInterstitialFail(location, creative.App);
        }
    }

    /// <summary>
    /// Unlike the interstitial path, this one does not check the texture or its orientation and
    /// does not call WasDisplayed.
    /// </summary>
    public void ShowScreenAd(PMCrossPromoCreative creative, string location, Texture2D tex)
    {
        if( IsScreenSizeChange() )
        {
            InitialCalculation();
        }
        
        if (!isDisplayed)
        {
            PMCameraControler.EnableValvitixCamera();
            isDisplayed = true;
            this.location = location;
            this.creative = creative;

            PMActivityTracker.TrackAppImpression(creative.App.appId, PMImpressionType.screen_ad);
            
            getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture = tex;
            SetCorrectObjectSizeAndPos(creative);

            this.gameObject.SetActive(true);
        }
        else
        {
            OnScreenAdFail(location, creative.App);
        }
    }

    public void ShowBanner(PMCrossPromoCreative creative, string location, Texture2D tex, bool isReload = false)
    {
        if( IsScreenSizeChange() )
        {
            InitialCalculation();
        }

        // A reload is allowed while a creative is already shown, so one banner can replace
        // another.
        if (!isDisplayed || isReload)
        {
            // The previous texture is destroyed only when the new one differs; destroying when
            // they are the same object would remove the texture about to be shown.
            if (isDisplayed && getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture != tex)
            {
                ClearMemory();
            }
            // On a reload the camera is already enabled, so it is enabled only on a first show.
            if (!isReload)
            {
                PMCameraControler.EnableValvitixCamera();
            }
            isDisplayed = true;
            this.location = location;
            this.creative = creative;

            PMActivityTracker.TrackAppImpression(creative.App.appId, PMImpressionType.cross_promo_banner);
            creative.App.WasDisplayed();
            
            getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture = tex;
            SetCorrectObjectSizeAndPos(creative);
            
            this.gameObject.SetActive(true);
        }
        else
        {
            if (PMLogger.DEBUG) PMLogger.Log("ATTENTION PMCrossPromoObject DisplayBanner can't display banner, reason: still don't ended diaplaying other creative");
            OnBannerFail(location, creative.App);
        }
    }

    public void HideBanner()
    {
        // Does nothing, and raises no event, unless the creative currently shown is a banner.
        // HideScreenAd applies the same rule to screen ads.
        if (this.isDisplayed && this.creative.Type == PMCrossPromoCreativeType.banner)
        {
            PMCameraControler.DisableValvitixCamera();
            SetZeroSize();
            this.gameObject.SetActive(false);
            // The hide event is raised before ClearMemory, so listeners still run while the
            // texture is on the material; isDisplayed is cleared last.
            OnBannerHide(location, creative.App);
            ClearMemory();
            isDisplayed = false;
        }
    }

    public void HideScreenAd()
    {
        if (this.isDisplayed && this.creative.Type == PMCrossPromoCreativeType.screen_ad)
        {
            PMCameraControler.DisableValvitixCamera();
            SetZeroSize();
            this.gameObject.SetActive(false);
            OnScreenAdHide(location, creative.App);
            ClearMemory();
            isDisplayed = false;
        }
    }


    /// <summary>
    /// Detaches the current texture from the material and then destroys it. The Texture2D handed to
    /// Show therefore stops being usable once the creative is closed, hidden or replaced.
    /// </summary>
    public void ClearMemory()
    {
        Texture tempTexture = this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture;
        this.getItCollider.gameObject.GetComponent<Renderer>().material.mainTexture = null;
        UnityEngine.Object.Destroy(tempTexture);
    }
    
    /// <summary>
    /// Any displayed creative other than a banner is closed here and reported as an interstitial
    /// close. RegisterDimnessClick below follows the same steps.
    /// </summary>
    private void RegisterRedCrossClick()
    {
        if (this.isDisplayed && this.creative.Type != PMCrossPromoCreativeType.banner)
        {
            PMCameraControler.DisableValvitixCamera();
            SetZeroSize();
            this.gameObject.SetActive(false);
            OnInterstitialClosed(location, creative.App);
            ClearMemory();
            isDisplayed = false;
        }
    }

    private void RegisterDimnessClick()
    {
        if (this.isDisplayed && this.creative.Type != PMCrossPromoCreativeType.banner)
        {
            PMCameraControler.DisableValvitixCamera();
            SetZeroSize();
            this.gameObject.SetActive(false);
            OnInterstitialClosed(location, creative.App);
            ClearMemory();
            isDisplayed = false;
        }
    }

    private void DisplayStoreOrLink(PMCrossPromoApplication app)
    {
        if (PMLogger.DEBUG) PMLogger.Log("PMCrossPromoObject :: DisplayStoreOrLink :: " + app.appId);
        // A null or empty link opens the app's store page, passing the campaign id and the host
        // app's local "appId" parameter. Otherwise the link is opened directly and no campaign id
        // is used.
        if (String.IsNullOrEmpty(app.link))
        {
            if (PMLogger.DEBUG) PMLogger.Log("PMCrossPromoObject :: DisplayStoreOrLink :: display store :: " + app.link);
            PluginManager.DisplayAppInStore(app.appId, GetCampaignOfClickedApp(app), PluginManager.GetLocalParameter("appId"));
        }
        else
        {
            if (PMLogger.DEBUG) PMLogger.Log("PMCrossPromoObject :: DisplayStoreOrLink :: display link :: " + app.link);
            Application.OpenURL(app.link);
        }
    }

    private string GetCampaignOfClickedApp(PMCrossPromoApplication app)
    {
        string campaignId = String.Empty;
        // The campaign id is the type prefix plus the last variant. For example, a banner whose
        // LastBanner.Variant is "B" yields "banner_B", while screen ads always get the fixed
        // "screen_ad".
        if (creative.Type == PMCrossPromoCreativeType.banner)
        {
            campaignId = "banner_" + PlatformPluginManager.LastBanner.Variant;
        }
        else if(creative.Type == PMCrossPromoCreativeType.rect || creative.Type == PMCrossPromoCreativeType.fullscreen)
        {
            campaignId = "inter_" + PlatformPluginManager.LastAd.Variant;
        }
        else
        {
            campaignId = "screen_ad";
        }
        
        return campaignId;
    }
    
    private void RegisterCrossPromoClick()
    {
        if (isDisplayed)
        {
            // Banners and screen ads stay on screen after a tap; only interstitials are closed and
            // cleaned up here.
            if (this.creative.Type == PMCrossPromoCreativeType.banner)
            {
                DisplayStoreOrLink(creative.App);
                PMAdTracker.instance.TrackClick("AA", PMAdType.banner, creative.App.appId, PlatformPluginManager.LastBanner.Variant, this.creative.Id);
                OnBannerClicked(location, creative.App);
            }
            else if (this.creative.Type == PMCrossPromoCreativeType.screen_ad)
            {
                DisplayStoreOrLink(creative.App);
                PMAdTracker.instance.TrackClick("AA", PMAdType.interstitial, creative.App.appId, PlatformPluginManager.LastAd.Variant, this.creative.Id);
                OnScreenAdClicked(location, creative.App);
            }
            else
            {
                // The camera is disabled before the store or link opens. The texture is destroyed
                // only after the click event fires, and isDisplayed is cleared last.
                PMCameraControler.DisableValvitixCamera();
                DisplayStoreOrLink(creative.App);
                PMAdTracker.instance.TrackClick("AA", PMAdType.interstitial, creative.App.appId, PlatformPluginManager.LastAd.Variant,  this.creative.Id);
                
                SetZeroSize();
                
                this.gameObject.SetActive(false);
                OnInterstitialClicked(location, creative.App);
                ClearMemory();
                isDisplayed = false;
            }
        }
    }

    private void HandleTouchDownInterestital(ObserverTouchPMGUI touch){
        // Touches arriving while the object is inactive are ignored; each handler below begins
        // with the same check.
        if(!this.gameObject.activeSelf){
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("CROSS PROMO TOUCH DOWN");
        }
    }
    
    private void HandleTouchUpInterestital(ObserverTouchPMGUI touch){
        if(!this.gameObject.activeSelf){
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("CROSS PROMO TOUCH UP");
        }
        
        // A click is acted on at touch up, not touch down, and only when clickRegistered is false.
        if (!clickRegistered)
        {
            RegisterCrossPromoClick();
        }
    }
    
    private void HandleTouchDownRedCross(ObserverTouchPMGUI touch){
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("RED CROSS TOUCH DOWN");
        }
    }

    private void HandleTouchUpRedCross(ObserverTouchPMGUI touch){
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("RED CROSS TOUCH UP");
        }

        if (!clickRegistered)
        {
            RegisterRedCrossClick();
        }
    }
    
    private void HandleTouchDownDimness(ObserverTouchPMGUI touch){
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("DIMNESS TOUCH DOWN");
        }
    }

    private void HandleTouchUpDimness(ObserverTouchPMGUI touch){
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("DIMNESS TOUCH UP");
        }

        // The dimness path closes only when its handlers are still subscribed; SetConfiguration
        // can remove them.
        if (!clickRegistered)
        {
            RegisterDimnessClick();
        }
    }
    
}
