/*
 * Waits two frames after Start, then calls ApplicationInitialization.InitInstance.
 */
using System.Collections;
using UnityEngine;

public class LoadSceneAfterInit : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return StartCoroutine(ParkingGame.Util.WaitForFrames(2));
        ApplicationInitialization.InitInstance();
    }
}
