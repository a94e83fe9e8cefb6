/// <summary>
/// The settings' steering hand switch: on is the right hand. The choice goes to the steering
/// controls of the current setup.
/// </summary>
public class SteeringHandSwitchCommand : PrefSwitchButtonCommand
{
	protected override void SetValue(bool val)
	{
		if (SteeringButtonsControll.Instance != null)
		{
			SteeringButtonsControll.Instance.SetSteeringHand(val ? SteeringHand.Right : SteeringHand.Left);
		}
	}
}
