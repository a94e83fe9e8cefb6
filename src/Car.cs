/*
 * Car version of Vehicle that looks up its Drivetrain, Axles, SoundController and
 * TouchScreenCarController on the same object the first time each is needed, then forwards
 * settings to them. Drive permission goes to both this car and the controller. Steering
 * sensitivity maps to the controller's steerTime. Manual reverse is the negation of the
 * drivetrain's autoReverse. Wiper state is copied to the IsOn flag of both wiper animators.
 */
using UnityEngine;

public class Car : Vehicle
{
	private Drivetrain drivetrain;

	private Axles axles;

	private SoundController soundController;

	private TouchScreenCarController carController;

	public UnityEngine.Animator insideWipers;

	public UnityEngine.Animator outsideWipers;

	private bool _wipers;

	public override bool CanDrive
	{
		get
		{
			return canDrive;
		}
		set
		{
			// This needs a TouchScreenCarController on this object, since the setter writes to it
			// before storing the value.
			CarController.canDrive = value;
			canDrive = value;
		}
	}

	public Drivetrain Drivetrain
	{
		get
		{
			// The first lookup that finds a component is cached. While none is found, every access
			// runs GetComponent again.
			if (drivetrain == null)
			{
				drivetrain = GetComponent<Drivetrain>();
			}
			return drivetrain;
		}
	}

	public Axles Axles
	{
		get
		{
			if (axles == null)
			{
				axles = GetComponent<Axles>();
			}
			return axles;
		}
	}

	public bool LeftBlinkers { get; set; }

	public bool RightBlinkers { get; set; }

	public bool Seatbelts { get; set; }

	public int FrontLights { get; set; }

	public bool Wipers
	{
		get
		{
			return _wipers;
		}
		set
		{
			_wipers = value;
			if (insideWipers != null)
			{
				insideWipers.SetBool("IsOn", _wipers);
			}
			if (outsideWipers != null)
			{
				outsideWipers.SetBool("IsOn", _wipers);
			}
		}
	}

	public SoundController SoundController
	{
		get
		{
			if (soundController == null)
			{
				soundController = GetComponent<SoundController>();
			}
			return soundController;
		}
	}

	public TouchScreenCarController CarController
	{
		get
		{
			if (carController == null)
			{
				carController = GetComponent<TouchScreenCarController>();
			}
			return carController;
		}
	}

	public override float SteeringSensitivity
	{
		get
		{
			// With no controller, the bool cast is false, so the getter falls back to the base
			// value and the setter updates only that.
			if ((bool)CarController)
			{
				return CarController.steerTime;
			}
			return base.SteeringSensitivity;
		}
		set
		{
			base.SteeringSensitivity = value;
			if ((bool)CarController)
			{
				CarController.steerTime = value;
			}
		}
	}

	public override bool ManualReverse
	{
		get
		{
			// The setter stores the negation in autoReverse, so the getter negates it back.
			return !Drivetrain.autoReverse;
		}
		set
		{
			Drivetrain.autoReverse = !value;
		}
	}

	public override void StopEngine()
	{
		base.StopEngine();
		if (SoundController != null)
		{
			// The engine sound is finished only after the base StopEngine has run.
			SoundController.Finish();
		}
	}

	public override void OnVehicleCollision(Collision collision)
	{
		// Speed control on the controller is switched off before the base collision handling runs.
		CarController.SpeedControl = false;
		base.OnVehicleCollision(collision);
	}
}
