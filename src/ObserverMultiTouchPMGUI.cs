/*
 * Works like ObserverMultiTouch but against the DragObserverPMGUI singleton and its touch and
 * delegate types. Running is set by CreateMultiTouch and cleared by EndMultiTouch. The delegate is
 * called with Start true only from BeginMultiTouch, and each MultiTouch call first records which
 * observer touch changed.
 */
using UnityEngine;

public class ObserverMultiTouchPMGUI {
    
    public bool Running;
    public bool Start;
    public int ModifiedTouchIdx;
    public int TouchCount;
    public ObserverTouchPMGUI[] Touches;
    public int MultiTouchId;

    public Object UserData;
    public DragObserverPMGUI.MultiTouchDelegate TouchDelegate;
    public DragObserverPMGUI Observer;

    public ObserverMultiTouchPMGUI( int multiId )
    {
        Observer = DragObserverPMGUI.Instance;
        Touches = new ObserverTouchPMGUI[DragObserverPMGUI.MaxTouchCount];
        MultiTouchId = multiId;
        Running = false;
    }

    public ObserverTouchPMGUI ModifiedTouch
    {
        // Reads from the observer's touch array by the last index passed to BeginMultiTouch or
        // MultiTouch.
        get { return Observer.Touches[ModifiedTouchIdx]; }
    }

    public void BeginMultiTouch( int touchId )
    {
        ModifiedTouchIdx = touchId;
        Start = true;
        if( TouchDelegate != null )
            TouchDelegate( this );
        Start = false;
    }

    public void EndMultiTouch()
    {
        // Once the delegate is cleared, later MultiTouch calls on this object call nothing.
        TouchDelegate = null;
        Running = false;


        for( int i = 0; i < TouchCount; ++i )
            Touches[i].multiTouch = false;


    }

    public void CreateMultiTouch()
    {
        Running = true;
    }

    public void MultiTouch( int TouchId )
    {
        ModifiedTouchIdx = TouchId;
        if (TouchDelegate != null)
            TouchDelegate(this);
    }
}
