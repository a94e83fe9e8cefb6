using UnityEngine;

/// <summary>
/// Must inherit for InputControll prefabs to mirror the online input. e.g. InputControll_accelerator_value
/// </summary>
public class InputControll : MonoBehaviour
{
	public string name;

	public float Value { get; set; }

	protected virtual void Awake()
	{
		// An empty name takes the GameObject's name before the control registers.
		if (string.IsNullOrEmpty(name))
			name = gameObject.name;

		PlayerInput.Instance.RegisterControll(this);
	}

	protected virtual void OnEnable()
	{
		PlayerInput.Instance.RegisterControll(this);
	}
}
