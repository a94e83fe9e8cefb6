/*
 * Draws an immediate-mode button for each entry in sceneName and loads that scene by name when it
 * is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneGUI : MonoBehaviour
{
    #region Fields	

    public string[] sceneName;

    #endregion

    #region Methods

    void OnGUI()
    {
        for (int i = 0; i < sceneName.Length; i++) {
            // Each button is one tenth of the screen's width and height.
            if (GUILayout.Button("LOAD " + sceneName[i], GUILayout.Width(Screen.width / 10f), GUILayout.Height(Screen.height / 10f))) {
                SceneManager.LoadScene(sceneName[i]);
            }
        }
    }

    #endregion
}
