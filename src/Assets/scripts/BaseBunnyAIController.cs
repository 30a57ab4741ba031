/*
 * Base AI for one bunny. It keeps the bunny's transform, physics layer masks, last position,
 * facing direction, velocity and bomb flag, and leaves the AI state itself in the owning
 * BunnyAIController. Each Think call runs PreProcessAI, ProcessAI and PostProcessAI in that order;
 * subclasses override the first two, and the last one handles stall detection. SetState always
 * zeroes velocity and restarts the stall timer before passing the state on, so a new state starts
 * from rest. The tile helpers map a facing vector onto a ground tile's four neighbours.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseBunnyAIController
{
	protected LayerMask _layerMaskForPlayerEntities;
	protected LayerMask _layerMaskForGroundEntities;
	protected LayerMask _layerMaskForGameEntities;
	protected Vector3 _previousPosition;
	protected Boolean _dropBomb;
	public Vector3 _direction;
	public Vector3 _velocity;
	/// <summary>
	/// Time.time of the last state change or stall check, which PostProcessAI uses to limit checks
	/// to about one per second.
	/// </summary>
	protected Single _obstructionCheckTimestamp;
	protected Transform _transform;
	protected BunnyAIController _controller;
	protected Single _visionDistance;

	public BaseBunnyAIController(BunnyAIController controller, Transform transform, Single visionDistance)
	{
		_previousPosition = Vector3.zero;
		_direction = Vector3.zero;
		_velocity = Vector3.zero;
		_visionDistance = 1f;
		InitAI(controller, transform, visionDistance);
	}

	public virtual void InitAI(BunnyAIController controller, Transform transform, Single visionDistance)
	{
		_controller = controller;
		_transform = transform;
		_layerMaskForPlayerEntities = GameController.SharedGameController().GetPlayerLayer();
		_layerMaskForGroundEntities = GameController.SharedGameController().GetGroundLayer();
		_layerMaskForGameEntities = GameController.SharedGameController().GetGameEntitiesLayers();
		_previousPosition = _transform.position;
		_visionDistance = visionDistance;
		// A vision distance of exactly 1 is the default and is replaced by 1.5 times the width of
		// the tile below, so a tile 2 units wide gives 3. If no tile is found, it stays 1.
		if (visionDistance == 1f)
		{
			GroundTile groundTile = GetGroundTileBelow();
			if (groundTile != null)
			{
				_visionDistance = groundTile.GetSize().x * 1.5f;
			}
		}
	}

	public virtual void Reboot()
	{
		_dropBomb = false;
		_velocity.x = 0;
		_velocity.y = 0;
		_velocity.z = 0;
	}

	public virtual void Think()
	{
		PreProcessAI();
		ProcessAI();
		PostProcessAI();
	}

	public virtual void PreProcessAI()
	{
	}

	public virtual void ProcessAI()
	{
	}

	public virtual void PostProcessAI()
	{
		// The stall check runs only while moving, and only once at least one second has passed
		// since the last check or state change.
		if (GetState() == AIState.Move && Time.time - _obstructionCheckTimestamp >= 1f)
		{
			// Compares against the position from the previous Think call, not from a second ago. A
			// squared distance of 0.1 or less, about 0.32 units, counts as blocked and drops the
			// bunny to Idle.
			if ((_transform.position - _previousPosition).sqrMagnitude <= 0.1f)
			{
				SetState(AIState.Idle);
			}
			_obstructionCheckTimestamp = Time.time;
		}
		// Updated every call, so the next check measures only one frame's movement.
		_previousPosition = _transform.position;
	}

	public virtual Vector3 GetVelocity()
	{
		return Vector3.zero;
	}

	public virtual Vector3 GetDirection()
	{
		return _direction;
	}

	public virtual Boolean IsJumping()
	{
		return false;
	}

	public virtual Boolean IsDroppingBomb()
	{
		return _dropBomb;
	}

	public virtual Boolean IsActivatingPowerUp()
	{
		return false;
	}

	protected virtual void SetState(AIState state)
	{
		_velocity.x = 0;
		_velocity.y = 0;
		_velocity.z = 0;
		_obstructionCheckTimestamp = Time.time;
		_controller.SetState(state);
	}

	protected virtual AIState GetState()
	{
		return _controller.GetState();
	}

	protected virtual Single GetStateTimestamp()
	{
		return _controller.GetStateTimestamp();
	}

	protected virtual GroundTile GetGroundTileBelow()
	{
		GroundTile result = null;
		RaycastHit hit = new RaycastHit();
		// Casts along the bunny's local down axis with unlimited range, against ground layers
		// only. The result is null when nothing is hit or the hit object has no GroundTile.
		if (Physics.Raycast(_transform.position, _transform.TransformDirection(-Vector3.up), out hit, Single.PositiveInfinity, _layerMaskForGroundEntities))
		{
			result = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
		}
		return result;
	}

	protected virtual GroundTile GetGroundTileInDirection(GroundTile groundTile, Vector3 facingDir)
	{
		GroundTile result = null;
		// X is tested before Z, so a diagonal vector picks the left or right neighbour, and a zero
		// vector returns null.
		if (facingDir.x < 0)
		{
			result = groundTile.GetLeftNeighbor();
		}
		else if (facingDir.x > 0)
		{
			result = groundTile.GetRightNeighbor();
		}
		else if (facingDir.z < 0)
		{
			result = groundTile.GetBottomNeighbor();
		}
		else if (facingDir.z > 0)
		{
			result = groundTile.GetTopNeighbor();
		}
		return result;
	}

	protected virtual Boolean IsNextGroundTileEmpty(GroundTile groundTile, Vector3 facingDir)
	{
		Boolean result = false;
		// Uses the same axis priority as GetGroundTileInDirection. A zero facing vector yields
		// false, meaning not empty.
		if (facingDir.x < 0)
		{
			result = groundTile.GetLeftNeighbor() == null;
		}
		else if (facingDir.x > 0)
		{
			result = groundTile.GetRightNeighbor() == null;
		}
		else if (facingDir.z < 0)
		{
			result = groundTile.GetBottomNeighbor() == null;
		}
		else if (facingDir.z > 0)
		{
			result = groundTile.GetTopNeighbor() == null;
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
