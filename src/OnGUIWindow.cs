/*
 * Abstract component holding per-window settings: a hidden id defaulting to -1, a title, a screen
 * rectangle, a default flag and a style.
 */
using UnityEngine;
using UnityEngine.EventSystems;


using ParkingGame.Gameplay;

public abstract class OnGUIWindow : MonoBehaviour
{
    [HideInInspector]
    public int id = -1;

    public string title = "Window title";
    public Rect screenRect;
    public bool isDefault;
    public OnGUIWindowStyle style;

}
