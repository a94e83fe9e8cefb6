/// <summary>
/// After the base update, sets the pref's volume to valueOn times BoolToInt of the switch state.
/// </summary>
public class AudioSwitchButtonCommand : FloatPrefSwitchButtonCommand
{
	public float valueOn = 1;

    protected override void SetValue(bool val)
    {
        base.SetValue(val);
        AudioManager.Instance.ChangeVolume(pref, valueOn * ParkingGame.Util.BoolToInt(val));
    }
}
