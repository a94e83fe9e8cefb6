/*
 * Adds a panel to an OnGUIWindow with a text field for a car name and an AutoLoad toggle, sized
 * from the inherited style.
 */
using UnityEngine;

public class WWWLoadingWindow : OnGUIWindow
{

    string carName = "truck01";
    bool autoLoad = true;
    void UnityCarPanel()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        carName = GUILayout.TextField(carName, GUILayout.Width(style.buttonSize.x), GUILayout.Height(style.buttonSize.y));
        autoLoad = GUILayout.Toggle(autoLoad, "AutoLoad", GUILayout.Width(style.buttonSize.x));
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

}
