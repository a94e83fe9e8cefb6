// Stand-in for the touch dpad asset: a dynamic dpad whose base appears where a touch begins inside its screen area and whose knob follows that touch.
using UnityEngine;

public class DynamicDpad : MonoBehaviour
{
    // The part of the screen where a touch starts the dpad, in pixels; an empty rect means the whole screen.
    public Rect area = new Rect(0f, 0f, 0f, 0f);
    // Pixels from the base to the knob for a full axis value.
    public float radius = 80f;
    // Camera that maps screen points to the world; the main camera when unset.
    public Camera cam;

    int fingerId = -1;
    Vector2 basePosition;
    Vector2 knobPosition;

    public Vector2 Axes { get; private set; }

    public bool HasTouch { get { return fingerId >= 0; } }

    public bool HasNonZeroInput { get { return Axes != Vector2.zero; } }

    void Update()
    {
        bool held = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (fingerId < 0 && touch.phase == TouchPhase.Began && InArea(touch.position))
            {
                fingerId = touch.fingerId;
                basePosition = touch.position;
            }
            if (touch.fingerId != fingerId)
            {
                continue;
            }
            knobPosition = touch.position;
            held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
        }
        if (!held)
        {
            fingerId = -1;
            Axes = Vector2.zero;
            return;
        }
        Vector2 offset = (knobPosition - basePosition) / radius;
        Axes = offset.magnitude > 1f ? offset.normalized : offset;
    }

    bool InArea(Vector2 position)
    {
        return area.width <= 0f || area.height <= 0f || area.Contains(position);
    }

    // The base's screen position in the world at depth z.
    public Vector3 GetWorld(float z)
    {
        return ToWorld(basePosition, z);
    }

    // The knob's screen position (kept within the radius) in the world at depth z.
    public Vector3 GetKnobWorld(float z)
    {
        return ToWorld(basePosition + Axes * radius, z);
    }

    Vector3 ToWorld(Vector2 screen, float z)
    {
        Camera camera = cam != null ? cam : Camera.main;
        if (camera == null)
        {
            return new Vector3(screen.x, screen.y, z);
        }
        Vector3 world = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, z));
        world.z = z;
        return world;
    }
}
