/*
 * Tilts the car camera down and centres its yaw while the vehicle is inside a trigger volume, then
 * eases it back up when the vehicle leaves. Per-level trigger components forward their enter and
 * exit events to this singleton. Entering starts the CamLowAnim coroutine and leaving starts
 * CamUpAnim. A game restart or a winning crash result skips the animation and snaps the camera to
 * the back outside position. The flags triggered, animRun, wasFinish and camUpAnimRunning are
 * shared between the handlers and both coroutines, and they keep the two animations from running
 * against each other.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;

public class LowCameraTriggerManager : MonoBehaviour {

    private static LowCameraTriggerManager instance;
    private CarCameras cam;
    private bool triggered;
    private bool animRun;
    private bool wasFinish;
    /// <summary>
    /// Only colliders whose GameObject is on this layer index start or end the effect.
    /// </summary>
    private int vehicleLayer = 15;
    private bool camUpAnimRunning;

    //start from trigger
    private int lowPitchAngle = 20;
    /// <summary>
    /// Pitch that CamUpAnim returns to; VehicleLoaded replaces it with the camera's own pitch.
    /// </summary>
    private float defPitch = 25.0f;

    public static LowCameraTriggerManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The result is cached once one is found; while none exists, every access searches
                // the scene again.
                instance = FindObjectOfType(typeof(LowCameraTriggerManager)) as LowCameraTriggerManager;
            }
            return instance;
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart -= GameManager_Instance_GameRestart;
            GameManager.Instance.VehicleLoaded -= GameManager_Instance_VehicleLoaded;
        }
        if (CrashHandling.Instance != null)
        {
            CrashHandling.Instance.ShouldGameEnd -= CrashHandling_Instance_ShouldGameEnd;
        }
    }

    void Start()
    {
        cam = CameraSettingsManager.Instance.CarCamera;
        GameManager.Instance.GameRestart += GameManager_Instance_GameRestart;
        GameManager.Instance.VehicleLoaded += GameManager_Instance_VehicleLoaded;
        CrashHandling.Instance.ShouldGameEnd += CrashHandling_Instance_ShouldGameEnd;
    }

    void GameManager_Instance_VehicleLoaded()
    {
        // Keeps the return pitch within 20 to 25 degrees, e.g. a camera pitch of 30 gives 25 and
        // 10 gives 20.
        defPitch = Mathf.Clamp(cam.pitchAngle, 20.0f, 25.0f);
    }

    void CrashHandling_Instance_ShouldGameEnd(CrashHandling.CrashHandlingResult obj)
    {
        if (obj == CrashHandling.CrashHandlingResult.Win)
        {
            FinishAction(true);
        }
    }

    void GameManager_Instance_GameRestart()
    {
        FinishAction(true);
    }

    public void OnTriggerEnterr(Collider collider, int lowPitchAnglee)
    {
        // The angle is stored even when a lowering is already running, and CamLowAnim reads it
        // every frame, so the running animation moves toward the new angle.
        lowPitchAngle = lowPitchAnglee;

        if (!animRun)
        {
            StartAnim(collider);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        // wasFinish makes only the first exit after a lowering raise the camera, because
        // CamLowAnim clears it again.
        if (collider.gameObject.layer == vehicleLayer && !wasFinish)
        {
            wasFinish = true;
            FinishAction(false);
        }
    }

    IEnumerator CamLowAnim()
    {
        // Re-arms the exit handler for this lowering.
        wasFinish = false;
        animRun = true;

        while (animRun)
        {
            // Lerp by a deltaTime fraction eases exponentially, so the yaw gets close to 0 but
            // never lands on it exactly.
            cam.yawAngle = Mathf.Lerp(cam.yawAngle, 0, Time.deltaTime * 2);
            cam.pitchAngle = Mathf.Lerp(cam.pitchAngle, lowPitchAngle, Time.deltaTime);
            // Rounding ends the loop before the pitch reaches its target, e.g. a target of 20
            // stops once the pitch is below 20.5.
            if (Mathf.RoundToInt(cam.pitchAngle) <= lowPitchAngle)
            {
                animRun = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void StartAnim(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer && !triggered)
        {
            // Stops a running CamUpAnim, which would otherwise pull the pitch up while this lowers
            // it.
            camUpAnimRunning = false;
            triggered = true;
            if (!animRun)
            {
                StartCoroutine("CamLowAnim");
            }
        }
    }

    void FinishAction(bool fast)
    {
        triggered = false;
        // Clearing animRun ends a running CamLowAnim loop on its next frame, so raising does not
        // compete with lowering.
        animRun = false;
        if (fast)
        {
            CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
        }
        else
        {
            StartCoroutine("CamUpAnim");
        }
    }

    IEnumerator CamUpAnim()
    {
        camUpAnimRunning = true;
        yield return new WaitForEndOfFrame();

        while (camUpAnimRunning)
        {
            cam.yawAngle = Mathf.Lerp(cam.yawAngle, 0, Time.deltaTime * 1.5f);
            // It aims 0.1 above defPitch because the lerp would never reach defPitch itself, e.g.
            // a defPitch of 25 aims at 25.1 and stops once 25 is passed.
            cam.pitchAngle = Mathf.Lerp(cam.pitchAngle, defPitch + 0.1f, Time.deltaTime * 1.5f);
            if (cam.pitchAngle >= defPitch)
            {
                camUpAnimRunning = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
