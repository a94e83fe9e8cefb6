/*
 * Groups touches tracked by the DragObserver singleton into one multi-touch and reports each
 * change to a single delegate. CreateMultiTouch marks it running. BeginMultiTouch makes the first
 * delegate call, MultiTouch makes later ones, and EndMultiTouch drops the delegate and releases
 * the member touches.
 */
using UnityEngine;

public class ObserverMultiTouch {

    public bool Running;
    public bool Start;
    public int ModifiedTouchIdx;
    public int TouchCount;
    public ObserverTouch[] Touches;
    public int MultiTouchId;

    public Object UserData;
    public MultiTouchDelegate TouchDelegate;
    public DragObserver Observer;

    public ObserverMultiTouch( int multiId )
    {
        Observer = DragObserver.Instance;
        Touches = new ObserverTouch[DragObserver.MaxTouchCount];
        MultiTouchId = multiId;
        Running = false;
        
    }

    public ObserverTouch ModifiedTouch
    {
        // ModifiedTouchIdx indexes the observer's shared Touches array, not this object's own
        // Touches.
        get { return Observer.Touches[ModifiedTouchIdx]; }
    }

    public void BeginMultiTouch( int touchId )
    {
        ModifiedTouchIdx = touchId;
        // Start is true only during this delegate call, so the handler can tell the first call
        // from later MultiTouch calls.
        Start = true;
        if( TouchDelegate != null )
            TouchDelegate( this );
        Start = false;

    }

    public void EndMultiTouch()
    {
        TouchDelegate = null;
        Running = false;


        // Only the first TouchCount slots are cleared, so those entries must be filled before
        // EndMultiTouch runs.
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
