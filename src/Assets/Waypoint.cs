/*
 * A node of a doubly linked path over ground tiles, where each node's position comes from its
 * tile. Links are set one side at a time, so callers must set both next and previous to keep the
 * forward and backward walks consistent. Contains, Size, ReverseSize and ToString each recurse
 * along the links from this node.
 */
using System;
using UnityEngine;

[Serializable]
public class Waypoint {
	private bool _canLayBomb;
	private Waypoint _previousWaypoint;
	private Waypoint _nextWaypoint;
	private GroundTile _groundTile;
	public int destructibleBlockCount;
	public Waypoint() {
		destructibleBlockCount = 0;
	}
	public Waypoint(GroundTile groundTile) {
		_groundTile = groundTile;
		destructibleBlockCount = 0;
	}
	public virtual void SetPreviousWaypoint(Waypoint waypoint) {
		_previousWaypoint = waypoint;
	}
	public virtual Waypoint GetPreviousWaypoint() {
		return _previousWaypoint;
	}
	public virtual void SetNextWaypoint(Waypoint waypoint) {
		_nextWaypoint = waypoint;
	}
	public virtual Waypoint GetNextWaypoint() {
		return _nextWaypoint;
	}
	public virtual void SetGroundTile(GroundTile gt) {
		_groundTile = gt;
	}
	public virtual GroundTile GetGroundTile() {
		return _groundTile;
	}
	/// <summary>
	/// A node without a tile reports the world origin.
	/// </summary>
	public virtual Vector3 GetPosition() {
		Vector3 result = Vector3.zero;
		if(!(_groundTile == null)) {
			result = _groundTile.transform.position;
		}
		return result;
	}
	public virtual float DistanceSqr(Waypoint waypoint) {
		float result = 0;
		// Returns 0 when the other node or its tile is missing; this node must have a tile.
		if(waypoint != null && !(waypoint.GetGroundTile() == null)) {
			result = (GetGroundTile().transform.position - waypoint.GetGroundTile().transform.position).sqrMagnitude;
		}
		return result;
	}
	/// <summary>
	/// Matches by shared ground tile, starting at this node and following the next links; a null
	/// argument gives false.
	/// </summary>
	public virtual bool Contains(Waypoint waypoint) {
		bool result;
		if(waypoint == null) {
			result = false;
		}
 else {
			bool contains = (!(_groundTile == null));
			if(contains) {
				contains = (!(_groundTile != waypoint.GetGroundTile()));
			}
			if(!contains) {
				bool nextContains = _nextWaypoint != null;
				if(nextContains) {
					nextContains = _nextWaypoint.Contains(waypoint);
				}
				contains = nextContains;
			}
			result = contains;
		}
		return result;
	}
	public virtual int Size() {
		// Counts this node and every node after it, so a three-node path gives 3 from its head and
		// 1 from its tail.
		return 1 + ((_nextWaypoint != null) ? _nextWaypoint.Size() : 0);
	}
	public virtual int ReverseSize() {
		return 1 + ((_previousWaypoint != null) ? _previousWaypoint.ReverseSize() : 0);
	}
	public virtual void Reset() {
		_groundTile = null;
		_previousWaypoint = null;
		_nextWaypoint = null;
		destructibleBlockCount = 0;
	}
	public override string ToString() {
		// Prints tile names from this node forward, as "A -> B -> C", or "Empty" when this node
		// has no tile.
		return (_groundTile != null) ? System.String.Concat(_groundTile.transform.name, ((_nextWaypoint == null) ? String.Empty : System.String.Concat(" -> ", _nextWaypoint.ToString()))) : "Empty";
	}
	public virtual void Main() {}
}
