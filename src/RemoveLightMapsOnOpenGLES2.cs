/*
 * After each level load, on a device whose graphics version string contains "2.0", clears the
 * lightmap index on every renderer in the scene. It subscribes only if GameManager exists at
 * Start.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class RemoveLightMapsOnOpenGLES2 : MonoBehaviour {

	void Start () 
    {
        Debug.Log ("------------------------- RemoveLightMapsOnOpenGLES2 -> graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion+"|");

        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded += GameManager_Instance_LevelLoaded;
        }
	}

    void GameManager_Instance_LevelLoaded ()
    {
        RemoveLightMapsOnOGL2();
    }

    void RemoveLightMapsOnOGL2()
    {
        // A plain substring test, so any version text containing "2.0" matches.
        if (SystemInfo.graphicsDeviceVersion.IndexOf("2.0") != -1)
        {
            Debug.Log("------------------------- DEACTIVATE");

            foreach (var t in FindObjectsOfType<Renderer>())
            {
                // An index of -1 means the renderer uses no lightmap.
                t.lightmapIndex = -1;
            }
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= GameManager_Instance_LevelLoaded;
        }
    }
}
