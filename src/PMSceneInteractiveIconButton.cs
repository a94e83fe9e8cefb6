/*
 * Turns mouse input on this child object into press and release scale animations on the parent
 * icon. The animations run through the parent's PMInteractiveIconController and
 * GameObjectAnimationPMGUI. A press shrinks the icon to 90% of the scale captured during
 * initialization, and leaving or releasing restores that scale. A completed click is forwarded to
 * the controller. pushStatus tracks whether the button is still held after the pointer leaves, so
 * re-entering presses the icon again.
 */
using PM.Utils;
using UnityEngine;

public class PMSceneInteractiveIconButton : MonoBehaviour {

    public bool iconEnabled = true;
    PushStatus pushStatus;
    bool initialized = false;
    PMInteractiveIconController controller;
    GameObjectAnimationPMGUI animationObject;
    Vector3 originalScaleTo;
    /// <summary>
    /// Holds the id of the last animation started by the controller, so AnimMaster can report
    /// whether it is still running. It is -1 until the first one.
    /// </summary>
    int lastAnimationId = -1;
	
    void Awake()
    {
        Initialize();
    }

    void OnMouseDown()
    {
        if (initialized && iconEnabled) 
        {
            PushIcon();   
        } 
        else 
        {
            // A press before setup succeeded retries Initialize, so parent components added later
            // are picked up. That press is not animated.
            Initialize();    
        } 
	}
    
    void OnMouseUp()
    {
        if (initialized && iconEnabled) 
        {
            ReleaseIcon();
            pushStatus = PushStatus.ButtonReleased;
        }
    }

    void OnMouseEnter()
    {
        if (initialized && iconEnabled) 
        {
            if (pushStatus == PushStatus.ButtonPushed) 
            {
                // The re-press is skipped while the previous animation is still alive, so a new
                // one is not started on top of it.
                if (!IsDuringAnimation()) 
                {
                    PushIcon();     
                }   
            }
        }
    }
    
    void OnMouseExit()
    {
        if (initialized && iconEnabled) 
        {
            if (pushStatus == PushStatus.ButtonPushedOverIcon) 
            {
                pushStatus = PushStatus.ButtonPushed;      
                // The status drops back to pushed even when the release animation is skipped, so
                // re-entering still counts as a held button.
                if (!IsDuringAnimation()) 
                {
                    ReleaseIcon();     
                }                                              
            }   
        }
    }
    
    void OnMouseUpAsButton()
    {
        if (initialized && iconEnabled) 
        {
            if (PMLogger.DEBUG) PMLogger.Log( 
                "Clicked: " + animationObject.sceneIconId + " - " + animationObject.name, 
                this
            );

            controller.MouseUpAsButton();
        } 
    }

    void Initialize()
    {
        controller = transform.parent.GetComponent<PMInteractiveIconController>();
        animationObject = transform.parent.GetComponent<GameObjectAnimationPMGUI>();

        if (controller != null && animationObject != null) 
        {
            originalScaleTo = animationObject.GetScaleTo();
            initialized = true;

            // A negative sceneIconId turns the button off; nothing in this class turns it back on.
            if (animationObject.sceneIconId < 0) 
            {
                iconEnabled = false; 
            }
        } 
    }

    void PushIcon()
    {
        // 0.9 times the stored scale gives the pressed size; a scale of (1,1,1) becomes
        // (0.9,0.9,0.9).
        lastAnimationId = controller.MouseDown(0.9f*originalScaleTo);
        pushStatus = PushStatus.ButtonPushedOverIcon;
    }

    void ReleaseIcon()
    {
        lastAnimationId = controller.MouseExit(originalScaleTo);
    }

    bool IsDuringAnimation()
    {
        return AnimMaster.CoroutineStillAlive(lastAnimationId);
    }

    enum PushStatus
    {
        ButtonReleased,
        ButtonPushed,
        ButtonPushedOverIcon
    }
}
