/// <summary>
/// Maps the slider value linearly from minSensitivity to maxSensitivity as the volume; for example,
/// 0.5 with a range of 0.2–1 gives 0.6.
/// </summary>
public class AudioSlider : PrefSlider
{
	public float minSensitivity;
	public float maxSensitivity = 1.0f;

    protected override void UpdatePrefValue(float val)
    {
        base.UpdatePrefValue(val);
        AudioManager.Instance.ChangeVolume(pref, minSensitivity + (maxSensitivity - minSensitivity) * val);
    }

}
