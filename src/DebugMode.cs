/*
 * Handlers for debug UI controls that change the quality level, shadow distance, vSync and camera
 * far clip planes. The chosen values sit in static fields, so they outlive this component and
 * carry across scene loads. The debug canvas and on-screen labels are shown only while PMTesterGUI
 * reports it was shown, and its event refreshes this. Update keeps the camera slider in step when
 * the car camera's far clip plane changes elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using ParkingGame.Gameplay;

public class DebugMode : MonoBehaviour
{
	/// <summary>
	/// These are static, so all instances share them, and the values survive scene reloads.
	/// </summary>
	static float cameraFarClipPlane = 200f;
	static bool shadowToogle = true;
	static int shadowRange = 50;
	static bool showSkidmarks;

    public Slider slider;
    public Slider cameraSlider;
    public Camera carCamera;
    public Camera interiorCamera;
    public Canvas debugCanvas;
    private bool showDebug = false;

    void OnGUI()
    {
        if (showDebug)
        {
            var myStyle = new GUIStyle(GUI.skin.label);
            myStyle.fontSize = 20;
            myStyle.normal.textColor = new Color(1.0f, 0f, 0f); 

            GUI.skin.label.fontSize = 20;
            if (carCamera != null)
            {
                GUI.Label(new Rect(10, 10, 50, 25), carCamera.farClipPlane.ToString(), myStyle);
            }
            GUI.Label(new Rect(10, 40, 50, 25), QualitySettings.GetQualityLevel().ToString(), myStyle);
        }
    }

	public void ShadowToogle ()
	{
		shadowToogle = !shadowToogle;
		ShdowChange();
	}

	public void ShdowChange()
    {
		// Shadows on selects quality level 4 and off selects 5. The stored shadow range is then
		// reapplied, because switching quality level replaces shadowDistance with that level's own
		// value.
		QualitySettings.SetQualityLevel(shadowToogle ? 4 : 5);
		ShadowRange(shadowRange);
    }

	public void UpdateSkidmark()
	{
		showSkidmarks = !showSkidmarks;
		// Toggling showSkidmarks only changes vSync here: true gives vSyncCount 0, and false gives
		// 1.
		QualitySettings.vSyncCount = showSkidmarks ? 0 : 1;
	}

    void ShadowRange(int range)
    {
		shadowRange = range;
		QualitySettings.shadowDistance = range;
    }

    public void ShadowRangeChange()
    {
		if (slider != null)
		{
			// The slider's float is rounded, so 47.6 becomes a range of 48.
			ShadowRange(Mathf.RoundToInt(slider.value));
		}
    }

    public void UpdateShadowSlider()
    {
        if (slider != null)
        {
			slider.value = shadowRange;
			ShadowRange(shadowRange);
        }
    }

    public void SetupCameraView()
    {
        if(carCamera)
        {
			// The camera is the source of truth: its current far clip plane is copied into the
			// static value and then onto the slider.
			cameraFarClipPlane = carCamera.farClipPlane;
        }

        if (cameraSlider)
        {
			cameraSlider.value = cameraFarClipPlane;
        }
    }

    public void CameraVievChange()
    {
        if (cameraSlider != null)
        {
            cameraFarClipPlane = cameraSlider.value;
			if (carCamera != null)
			{
				// Both cameras get the rounded value, for example 150.3 becomes 150.
				carCamera.farClipPlane = Mathf.RoundToInt(cameraFarClipPlane);
			}

			if (interiorCamera != null)
			{
				interiorCamera.farClipPlane = Mathf.RoundToInt(cameraFarClipPlane);
			}
        }
    }

    void Start()
    {
        PMTesterGUI.WasShownEvent += TesterGUIShown;
        // The flag is read once here, and after that TesterGUIShown updates it each time the event
        // fires.
        showDebug = PMTesterGUI.WasShown;
        SetupCameraView();
        SetUpDebugCanvas();
    }

    void TesterGUIShown()
    {
        showDebug = PMTesterGUI.WasShown;
        SetUpDebugCanvas();
    }

    void SetUpDebugCanvas()
    {
        if (debugCanvas != null)
        {
            debugCanvas.gameObject.SetActive(showDebug);
        }
    }

    void Update()
    {
        // This catches far clip changes made outside this component and copies them back into the
        // static value and the slider.
        if (carCamera && cameraFarClipPlane != carCamera.farClipPlane)
        {
            SetupCameraView();
        }
    }
}
