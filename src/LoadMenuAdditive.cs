/*
 * On Start, adds the game scene to the loaded scenes without unloading the current one.
 */
using UnityEngine;

public class LoadMenuAdditive : MonoBehaviour
{
    #region Methods

    void Start()
    {
        UnitySceneManager.LoadUnitySceneAdditive(UnitySceneManager.GameSceneName);
    }

    #endregion
}
