/*
 * On Start, loads sceneName, which defaults to the menu scene, or only logs a warning when it is
 * empty.
 */
using System.Collections;
using UnityEngine;

public class LoadSceneOnStart : MonoBehaviour
{
    #region Fields	

    #endregion

    #region Methods

    public string sceneName = UnitySceneManager.MenuSceneName;

    IEnumerator Start()
    {
        if (string.IsNullOrEmpty(sceneName)) {
            Debug.LogWarning("Scene name is not set");
        }
        else {
            // Time scale is global and survives scene loads, so it is reset to normal speed first.
            Time.timeScale = 1.0f;
            UnitySceneManager.LoadUnityScene(sceneName);
        }
        yield return null;
    }

    #endregion
}
