/*
 * Drives an AI bunny by handing its decisions to a separate controller object, and only the Simple
 * setting creates one. Start builds that controller and then Reboot resets the state to Idle.
 * Think calls the controller at most once every CPU seconds. The movement and action queries pass
 * its answers on, or return zero or false while no controller exists. SetState records Time.time
 * so callers can measure how long the current state has lasted.
 */
using System;
using UnityEngine;

[Serializable]
public class BunnyAIController : MonoBehaviour
{
	/// <summary>
	/// Minimum seconds between controller Think calls; the default is 0.25.
	/// </summary>
	public Single CPU;
	public AIImplementation _aiImplementation;
	protected Single visionDistance;
	/// <summary>
	/// Time of the last controller Think. It starts at 0, so the first call runs once Time.time
	/// reaches CPU.
	/// </summary>
	protected Single _cpuTimestamp;
	protected AIState _state;
	protected Single _stateTimestamp;
	protected Transform _transform;
	private BunnyController _controller;
	private BaseBunnyAIController _aiController;

	public BunnyAIController()
	{
		CPU = 0.25f;
		_aiImplementation = AIImplementation.Simple;
		visionDistance = 1f;
		_state = AIState.Idle;
	}

	public virtual void Awake()
	{
		_transform = transform;
		// GetSpeed reads from this component; GetComponent returns null if it is absent.
		_controller = GetComponent(typeof(BunnyController)) as BunnyController;
	}

	public virtual void Start()
	{
		// The controller is built before Reboot so that Reboot also resets it.
		SetAIImplementation(_aiImplementation);
		Reboot();
	}

	public virtual void Reboot()
	{
		SetState(AIState.Idle);
		if (_aiController != null)
		{
			_aiController.Reboot();
		}
	}

	public virtual void SetState(AIState state)
	{
		_state = state;
		_stateTimestamp = Time.time;
	}

	public virtual AIState GetState()
	{
		return _state;
	}

	public virtual Single GetStateTimestamp()
	{
		return _stateTimestamp;
	}

	public virtual Single GetElapsedStateTime()
	{
		return Time.time - _stateTimestamp;
	}

	public virtual void SetAIImplementation(AIImplementation aiImplementation)
	{
		_aiImplementation = aiImplementation;
		if (_aiImplementation == AIImplementation.Simple)
		{
			// Only Simple creates a controller; any other value keeps whatever controller was
			// already set.
			_aiController = new BunnyAIControllerSimple(this, transform, visionDistance);
		}
	}

	public virtual void Think()
	{
		// Example with CPU 0.25 and the last run at 2.0: a call at 2.1 is skipped and a call at
		// 2.25 runs. The timestamp only moves when a controller exists.
		if (Time.time - _cpuTimestamp >= CPU)
		{
			if (!(_aiController == null))
			{
				_aiController.Think();
				_cpuTimestamp = Time.time;
			}
		}
	}

	public virtual Single GetSpeed()
	{
		return _controller.speed;
	}

	public virtual Vector3 GetVelocity(Single speed)
	{
		return (_aiController == null) ? Vector3.zero : _aiController.GetVelocity();
	}

	public virtual Vector3 GetDirection()
	{
		return (_aiController == null) ? Vector3.zero : _aiController.GetDirection();
	}

	public virtual Boolean IsJumping()
	{
		return (_aiController == null) ? false : _aiController.IsJumping();
	}

	public virtual Boolean IsDroppingBomb()
	{
		return (_aiController == null) ? false : _aiController.IsDroppingBomb();
	}

	public virtual Boolean IsActivatingPowerUp()
	{
		return (_aiController == null) ? false : _aiController.IsActivatingPowerUp();
	}

	public virtual void Main()
	{
	}
}
