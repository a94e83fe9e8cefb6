/// <summary>
/// The settings' steering type stepper: the state is the steering type of the current setup.
/// </summary>
public class SteeringTypeStateCommand : PrefStateControlCommand
{
	protected override void SetValue(int val)
	{
		if (SteeringButtonsControll.Instance != null)
		{
			SteeringButtonsControll.Instance.SetSteeringType(val);
		}
	}
}
