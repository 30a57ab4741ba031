/*
 * Base class for cameras that follow a target. Awake caches the transform and then calls the
 * InitStateData hook. UpdateCamera does nothing while target is unset and otherwise hands off to
 * the overridable OnUpdateCamera. UpdateCamera is not a Unity message, so other code must call it.
 */
using System;
using UnityEngine;


[Serializable]
public class FollowCamera : MonoBehaviour {
	public Transform target;
	
	public float distance = 10.0f;
	public float height = 5.0f;
	public float camSpeed = 2.0f;
	public bool smoothed = true;
		
	protected Transform _transform;
	protected FollowCameraState _state = FollowCameraState.PostPlay;

	public virtual void Awake() { 
		_transform = transform;
		InitStateData();
	}
	
	protected virtual void InitStateData() {
	}
	
	public virtual void UpdateCamera() {
		if (!target) {
			return;
		}
		
		OnUpdateCamera();
	}

	public virtual void SetState(FollowCameraState nextState) {
		_state = nextState;
	}

	public virtual FollowCameraState GetState() {
		return _state;
	}

	protected virtual void OnUpdateCamera() {
	}
	
	public virtual void SetSpeed(float speed) {
		camSpeed = speed;
	}
	
}
