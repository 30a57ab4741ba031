using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Waypoint {
	private bool _canLayBomb;
	private Waypoint _previousWaypoint;
	private Waypoint _nextWaypoint;
	private GroundTile _groundTile;
	public int destructibleBlockCount;
	private bool v;
	public Waypoint() {
		if(v) {}
 else v = true;
		destructibleBlockCount = 0;
	}
	public Waypoint(GroundTile groundTile) {
		if(v) {}
 else v = true;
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
	public virtual Vector3 GetPosition() {
		Vector3 result = Vector3.zero;
		if(!(_groundTile == null)) {
			result = _groundTile.transform.position;
		}
		return result;
	}
	public virtual float DistanceSqr(Waypoint waypoint) {
		float result = 0;
		if(!RuntimeServices.EqualityOperator(waypoint, null) && !(waypoint.GetGroundTile() == null)) {
			result = (GetGroundTile().transform.position - waypoint.GetGroundTile().transform.position).sqrMagnitude;
		}
		return result;
	}
	public virtual bool Contains(Waypoint waypoint) {
		bool result;
		if(RuntimeServices.EqualityOperator(waypoint, null)) {
			result = false;
		}
 else {
			bool flag = (!(_groundTile == null));
			if(flag) {
				flag = (!(_groundTile != waypoint.GetGroundTile()));
			}
			if(!flag) {
				bool flag2 = !RuntimeServices.EqualityOperator(_nextWaypoint, null);
				if(flag2) {
					flag2 = _nextWaypoint.Contains(waypoint);
				}
				flag = flag2;
			}
			result = flag;
		}
		return result;
	}
	public virtual int Size() {
		int result = (1 + ((!RuntimeServices.EqualityOperator(_nextWaypoint, null)) ? _nextWaypoint.Size() : 0));
		return result;
	}
	public virtual int ReverseSize() {
		int result = (1 + ((!RuntimeServices.EqualityOperator(_previousWaypoint, null)) ? _previousWaypoint.ReverseSize() : 0));
		return result;
	}
	public virtual void Reset() {
		_groundTile = null;
		_previousWaypoint = null;
		_nextWaypoint = null;
		destructibleBlockCount = 0;
	}
	public override string ToString() {
		string result = (_groundTile != null) ? System.String.Concat(_groundTile.transform.name, (RuntimeServices.EqualityOperator(_nextWaypoint, null) ? String.Empty : System.String.Concat(" -> ", _nextWaypoint.ToString()))) : "Empty";
		return result;
	}
	public virtual void Main() {}
}
