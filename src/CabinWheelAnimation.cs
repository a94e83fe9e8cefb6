/*
 * While the cabin camera is active, drives an Animator with Idle, Left and Right states from the
 * car's steering. The Left and Right bools choose the turn state to enter or stay in. The Speed
 * float plays the current turn clip forward, easing toward forwardSpeed, while the steering
 * matches it. When the steering no longer matches, Speed eases toward the negative backSpeed, so
 * the clip plays backward toward its start.
 */
using UnityEngine;

public class CabinWheelAnimation : MonoBehaviour
{
	private CarController _carController;

	private Animator _controller;

	private static int IdleState = Animator.StringToHash("Base.Idle");

	private static int RightState = Animator.StringToHash("Base.Right");

	private static int LeftState = Animator.StringToHash("Base.Left");

	public bool inverse;

	public float smooth = 0.1f;

	public float backSmooth = 0.1f;

	public float backSpeed = -1.8f;

	public float forwardSpeed = 0.4f;

	private float _speed;

	private float _speedVelo;

	private void Awake()
	{
		_carController = GetComponentInParent<CarController>();
		_controller = GetComponent<Animator>();
	}

	private void Update()
	{
		if (ParkingGame.Cameras.CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin)
		{
			float steerInput = _carController.steering * (float)(inverse ? 1 : (-1));
			AnimatorStateInfo currentAnimatorStateInfo = _controller.GetCurrentAnimatorStateInfo(0);
			// Left is true when steering left from Idle or Left, or from a Right clip already
			// rewound to time 0. It stays true while a Left clip is still unwinding (time > 0)
			// after the steering stops pointing left. Right below is the mirror image.
			_controller.SetBool("Left", (steerInput < 0f && (currentAnimatorStateInfo.fullPathHash == IdleState || currentAnimatorStateInfo.fullPathHash == LeftState || (currentAnimatorStateInfo.fullPathHash == RightState && currentAnimatorStateInfo.normalizedTime <= 0f))) || (steerInput >= 0f && currentAnimatorStateInfo.fullPathHash == LeftState && (currentAnimatorStateInfo.normalizedTime > 0f)));
			_controller.SetBool("Right", (steerInput > 0f && (currentAnimatorStateInfo.fullPathHash == IdleState || currentAnimatorStateInfo.fullPathHash == RightState || (currentAnimatorStateInfo.fullPathHash == LeftState && currentAnimatorStateInfo.normalizedTime <= 0f))) || (steerInput <= 0f && currentAnimatorStateInfo.fullPathHash == RightState && (currentAnimatorStateInfo.normalizedTime > 0f)));
			if ((steerInput < 0f && currentAnimatorStateInfo.fullPathHash == LeftState) || (steerInput > 0f && currentAnimatorStateInfo.fullPathHash == RightState))
			{
				if (_speed < 0f)
				{
					// A change from backward to forward restarts at a fifth of forwardSpeed (0.4
					// gives 0.08) and clears the velocity, so no backward momentum carries over.
					_speed = forwardSpeed / 5f;
					_speedVelo = 0f;
				}
				_speed = Mathf.SmoothDamp(_speed, forwardSpeed, ref _speedVelo, smooth);
			}
			else if ((steerInput >= 0f && currentAnimatorStateInfo.fullPathHash == LeftState) || (steerInput <= 0f && currentAnimatorStateInfo.fullPathHash == RightState))
			{
				if (currentAnimatorStateInfo.normalizedTime > 1f)
				{
					// Clamps a clip that ran past its end back to time 1, so backward play starts
					// right away at the clip's end.
					_controller.Play(currentAnimatorStateInfo.fullPathHash, 0, 1f);
				}
				if (_speed > 0f)
				{
					_speed = 0f;
					_speedVelo = 0f;
				}
				_speed = Mathf.SmoothDamp(_speed, backSpeed, ref _speedVelo, backSmooth);
			}
			else
			{
				// In Idle, or during a transition, Speed and its velocity go straight to zero.
				_speed = 0f;
				_speedVelo = 0f;
			}
			_controller.SetFloat("Speed", _speed);
		}
	}
}
