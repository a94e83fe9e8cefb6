/*
 * Drives a bar's fill scale and tint from a progress value in 0 to 1 and reports which color zone
 * that value falls in. Setting Progress clamps the value and runs one update step. That step eases
 * the bar's scale along the aligned axis, walks currentZone up or down through colorZones, and
 * raises ZoneChanged when the zone number changes. Awake records the sprite's starting color and
 * calls InitColorZones, which places each zone indicator at its threshold along the bar and then
 * collapses the bar to zero length.
 */
using System;
using UnityEngine;
using ParkingGame;

public class BarProgress : MonoBehaviour
{

    [Serializable]
    public class ColorZone
    {
        /// <summary>
        /// The progress threshold at which this zone begins. The walks in SetBarGraphics assume the
        /// thresholds ascend in array order.
        /// </summary>
        public float changeValue;
        public exSprite zoneIndicator;
        public Color color;
    }

    public Transform bar;

    public Alignment alignment;

    public exSprite barSprite;

    public ColorZone[] colorZones;

    public Color defaultColor, currentColor;

    /// <summary>
    /// The reported zone number: 0 below the first threshold, otherwise the index of the zone
    /// reached plus one. currentZone is the array index used to pick the color.
    /// </summary>
    public int zone;

    int currentZone;

    float progress;

    public float Progress
    {
        get
        {
            return progress;
        }

        set
        {
            progress = Mathf.Clamp01(value);
            SetBarGraphics();
        }
    }

    public event Action<int> ZoneChanged;

    private void Awake()
    {
        if (barSprite != null)
        {
            defaultColor = barSprite.color;
            currentColor = defaultColor;
        }
        InitColorZones();
    }

    public void InitColorZones()
    {
        // The enum value of alignment is used directly as the Vector3 component index: 0 for x, 1
        // for y, 2 for z.
        int axis = (int)alignment;
        var tempScale = bar.transform.localScale;
        // The scale is set to full length before measuring, so the bounds give the bar's full size
        // along the axis.
        tempScale[axis] = 1f;
        bar.transform.localScale = tempScale;
        var boundsTemp = bar.transform.rotation * Util.CalculateObjectBounds(bar.gameObject).size;
        for (int i = 0; i < colorZones.Length; i++)
        {
            // Thresholds of exactly 0 or 1 lie at the bar's ends, so their indicators stay where
            // they are. Example: a bar at local x 0 with full length 4 and changeValue 0.25 puts
            // the indicator at x 1.
            if(colorZones[i].changeValue != 0 && colorZones[i].changeValue !=1)
            {
                colorZones[i].zoneIndicator.transform.parent = bar.parent;
                var tempPos = colorZones[i].zoneIndicator.transform.localPosition;
                tempPos[axis] = bar.transform.localPosition[axis] + (boundsTemp[axis] * colorZones[i].changeValue);
                colorZones[i].zoneIndicator.transform.localPosition = tempPos;
            }
        }
        // The bar starts empty, and SetBarGraphics grows it toward progress.
        tempScale[axis] = 0f;
        bar.transform.localScale = tempScale;
    }

    void SetBarGraphics()
    {
        int axis = (int)alignment;
        var tempScale = bar.localScale;
        // Each call moves the scale 5*deltaTime of the way toward progress. The bar therefore
        // reaches its target only if Progress is set repeatedly, for example every frame.
        tempScale[axis] = Mathf.Lerp(tempScale[axis], progress, Time.deltaTime * 5);
        bar.localScale = tempScale;

        if (barSprite != null && colorZones.Length > 0)
        {
            if (currentZone == 0 && progress < colorZones[0].changeValue)
            {
                if (zone != 0)
                {
                    if (currentColor != defaultColor)
                    {
                        currentColor = defaultColor;
                    }
                    zone = 0;
                    OnZoneChanged(zone);
                }
            }
            else if (currentZone < colorZones.Length && progress > colorZones[currentZone].changeValue)
            {
                // Upward walk: finds the first threshold above progress and makes the zone before
                // it current. Example with thresholds 0.3 and 0.6, progress 0.5, starting at zone
                // 0: at i=1, 0.5<0.6, so currentZone becomes 0 and zone becomes 1. Above every
                // threshold, the last zone becomes current.
                for (int i = currentZone; i < colorZones.Length; i++)
                {
                    if (progress < colorZones[i].changeValue)
                    {
                        currentZone = i - 1;
                        currentColor = colorZones[i - 1].color;
                        if (zone != i)
                        {
                            zone = i;
                            OnZoneChanged(zone);
                        }
                        break;
                    }
                    else if (i == colorZones.Length - 1)
                    {
                        currentZone = i;
                        currentColor = colorZones[i].color;
                        if (zone != i + 1)
                        {
                            zone = i + 1;
                            OnZoneChanged(zone);
                        }
                        break;
                    }
                }
            }
            else if (currentZone > 0 && progress < colorZones[currentZone].changeValue)
            {
                // Downward walk: finds the highest threshold below progress. If none is found, it
                // returns to the default color and zone 0.
                for (int i = currentZone - 1; i >= 0; i--)
                {
                    if (progress > colorZones[i].changeValue)
                    {
                        currentZone = i;
                        currentColor = colorZones[i].color;
                        zone = i + 1;
                        OnZoneChanged(zone);
                        break;
                    }
                    else if (i == 0)
                    {
                        currentZone = 0;
                        currentColor = defaultColor;
                        zone = 0;
                        OnZoneChanged(zone);
                    }
                }
            }

            if (barSprite.color != colorZones[currentZone].color)
            {
                // The color eases by the same 5*deltaTime factor as the scale.
                barSprite.color = Color.Lerp(barSprite.color, currentColor, Time.deltaTime * 5);
            }
        }
    }

    void OnZoneChanged(int zone)
    {
        if (ZoneChanged != null)
        {
            ZoneChanged(zone);
        }
    }
}
