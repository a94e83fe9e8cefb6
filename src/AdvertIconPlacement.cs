/*
 * Marks a spot for an advert icon, using the bounds of the required DrawBounds component as its
 * size. On Start it registers with AdvertIconManager if its screen variant matches, and on destroy
 * it removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(DrawBounds))]
public class AdvertIconPlacement : MonoBehaviour {
    public IconPlacementVariant iconVariant;
    public AdIconScreenVariant iconScreenVariant;
    public int priority = 0;

    private DrawBounds drawBounds;
    private DrawBounds DrawBounds {
        get
        {
            if (drawBounds == null) {
                drawBounds = GetComponent<DrawBounds>();
            }
            return drawBounds;
        }
    }

    /// <summary>
    /// Screen pixel position written by the manager when shown and reused to unregister.
    /// </summary>
    public int PositionX { get; set; }
    public int PositionY { get; set; }

    public Bounds Bounds { get { return DrawBounds.bounds; } }

    private void Start() {
        if (AdvertIconManager.Instance.ScreenVariantMatch(iconScreenVariant)) {
            AdvertIconManager.Instance.RegisterClient(this);
        }
    }

    private void OnDestroy() {
        AdvertIconManager.Instance.RemoveClient(this);
    }
}
