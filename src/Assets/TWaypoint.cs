/*
 * Marks one point in a waypoint chain linked by nextWaypoint and returns its cached world position
 * and local rotation. From the editor context menu, it moves the first camera found onto this
 * point.
 */
using System;
using UnityEngine;

[Serializable]
public class TWaypoint : MonoBehaviour {
	private Transform _transform;
	public TWaypoint nextWaypoint;
	public TWaypoint() {
	}
	public virtual void Awake() {
		// This is cached here, so GetPosition and GetRotation need Awake to have run first.
		_transform = transform;
	}
	public virtual Vector3 GetPosition() {
		return _transform.position;
	}
	public virtual Vector3 GetRotation() {
		return _transform.localEulerAngles;
	}
	public virtual void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "flag_icon.png");
	}
	[UnityEngine.ContextMenu("SnapCamera")]
	public virtual void SnapCamera() {
		Camera camera = UnityEngine.Object.FindObjectOfType(typeof(Camera)) as Camera;
		if((camera != null)) {
			camera.transform.position = transform.position;
			camera.transform.rotation = transform.rotation;
		}
	}
	public virtual void Main() {}
}
