/*
 * Raises AreaTouchUpEvent when a touch or the left mouse button is released inside a screen
 * rectangle. Update does nothing until Initialize accepts a rectangle. After that, each frame it
 * checks ended touches, or the mouse when no touch is active, and flips the position to
 * top-left-origin GUI coordinates before testing it against monitoredArea.
 */
using UnityEngine;
using PM.Utils;

public class PMTouchArea : MonoBehaviour
{
    public event PMAction AreaTouchUpEvent;

    public Rect monitoredArea;

    private bool initialized = false;
    private Touch touch;

    /** Transforms "position" from the gui space to the monitored area space. */
    private Vector2 position4GUI = Vector2.zero;

    void Update()
    {
        if (!initialized) return;

        if (Input.touchCount > 0)
        {
            // Every ended touch inside the area fires the event, so two fingers lifting in the
            // same frame raise it twice.
            for (int i = 0; i < Input.touchCount; i++)
            {
                touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Ended && IsTouchInArea(touch.position))
                {
                    OnAreaTouchUp();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && IsTouchInArea(Input.mousePosition))
        {
            OnAreaTouchUp();
        }
    }

    public void Enable()
    {
        this.enabled = true;
    }

    public void Disable()
    {
        this.enabled = false;
    }

    public void Initialize(Rect areaToMonitor)
    {
        // Only an exact (0,0) size is rejected, which leaves the previous area and initialized
        // state unchanged.
        if (areaToMonitor.size == Vector2.zero)
            return;

        monitoredArea = areaToMonitor;
        initialized = true;
    }

    public void SetAreaToMonitor(float x, float y, float width, float height)
    {
        Initialize(new Rect(x, y, width, height));

        if (PMLogger.DEBUG)
        {
            PMLogger.Log("SetMonitoredArea: " + monitoredArea, PMLogLevel.LOW, this);
        }
    }

    private void OnAreaTouchUp()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("Touch up on " + name + ". Area: " + monitoredArea, PMLogLevel.LOW, this);
        }

        if (AreaTouchUpEvent != null)
        {
            AreaTouchUpEvent();
        }
    }

    private bool IsTouchInArea(Vector2 position)
    {
        position4GUI = GetPosition4GUI(position);
        return monitoredArea.Contains(position4GUI);
    }

    private Vector2 GetPosition4GUI(Vector2 position)
    {
        // Screen input has its origin at the bottom left, so with Screen.height 1080 a y of 100
        // becomes 980.
        position.y = Screen.height - position.y; // For OnGUI, the origin is at the top left corner.

        return position;
    }
}
