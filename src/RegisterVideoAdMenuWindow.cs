/*
 * At Start, registers this object's MenuWindow by name with the chosen video ad variant, CRASH by
 * default, and removes that name when destroyed.
 */
using UnityEngine;
using ParkingGame;

public class RegisterVideoAdMenuWindow : MonoBehaviour
{
    public VideoAdRequest.VideoAdVariant videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;

    private MenuWindow menu;

    private string menuName;

    void Start()
    {
        menu = GetComponent<MenuWindow>();

        if(menu != null)
        {
            menuName = menu.name;
            VideoAdRequest.RegisterVideoAdMenu(menuName, videoAdVariant);
        }
    }

    void OnDestroy()
    {
        VideoAdRequest.RemoveVideoAdMenu(menuName);
    }    
}
