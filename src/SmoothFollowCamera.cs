/*
 * Moves a follow camera toward its target with separate damping per axis, and switches its tuning
 * with the camera state. SetState copies the stateData entry indexed by the new state into the
 * active fields. Each frame, OnUpdateCamera eases x, z and height toward offsets from the target
 * and then turns the camera to face it. SetSpeed overwrites all damping values with one speed
 * until the next SetState.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothFollowCameraStateData {
	public FollowCameraState state;
	public float camSpeed;
	public float height;
	public float distance;
	public float heightDamping;
	public float rotationDamping;
	public float distanceDampingX;
	public float distanceDampingZ;
} 

[Serializable]
[AddComponentMenu ("Player/Smooth Follow Camera")]
public class SmoothFollowCamera : FollowCamera {
	public float heightDamping = 2.0f;
	public float rotationDamping = 2.0f;
	public float distanceDampingX = 0.5f;
	public float distanceDampingZ = 0.2f;
	/// <summary>
	/// Indexed by the integer value of the camera state, so it needs an entry for each state
	/// SetState will receive.
	/// </summary>
	public SmoothFollowCameraStateData[] stateData = new SmoothFollowCameraStateData[4];

	/// <summary>
	/// Forces the PostPlay entry to height 2 and distance 3, but only when the array is long enough
	/// to hold that entry.
	/// </summary>
	protected override void InitStateData() {
		if (stateData.Length > (int)FollowCameraState.PostPlay) {
			stateData[(int)FollowCameraState.PostPlay].height = 2;
			stateData[(int)FollowCameraState.PostPlay].distance = 3;
		}
	}

	public override void SetSpeed(float speed) {
		base.SetSpeed(speed);
		heightDamping = speed;
		rotationDamping = speed;
		distanceDampingX = speed;
		distanceDampingZ = speed;
	}

	public override void SetState(FollowCameraState nextState) {
		base.SetState(nextState);
		// The entry is read after base.SetState runs, using _state as the index.
		SmoothFollowCameraStateData data = stateData[(int)_state];
		distance = data.distance;
		height = data.height;
		camSpeed = data.camSpeed;
		heightDamping = data.heightDamping;
		rotationDamping = data.rotationDamping;
		distanceDampingX = data.distanceDampingX;
		distanceDampingZ = data.distanceDampingZ;
	}

	protected override void OnUpdateCamera () {
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float wantedZPos = target.position.z - distance;
		float wantedXPos = target.position.x;

		// Damp the rotation around the y-axis
		float currentRotationAngle = _transform.eulerAngles.y;

		// Damp the height
		float currentHeight = _transform.position.y;
		float currentZPos = _transform.position.z;
		float currentXPos = _transform.position.x;
			
		// Each value moves by damping times deltaTime of its remaining gap per frame. With damping
		// 2 at 60 frames a second, that is about 3.3 percent per frame, so the camera trails the
		// target and settles instead of snapping.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		currentZPos = Mathf.Lerp(currentZPos, wantedZPos, distanceDampingZ * Time.deltaTime);
		currentXPos = Mathf.Lerp(currentXPos, wantedXPos, distanceDampingX * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			
		// Set the position at the distance offset from the target
		_transform.position = _transform.position - currentRotation * Vector3.forward * distance;
		_transform.position = new Vector3 (currentXPos, _transform.position.y, _transform.position.z);
		_transform.position = new Vector3 (_transform.position.x, _transform.position.y, currentZPos);
		
		// Set the height of the camera
		_transform.position = new Vector3 (_transform.position.x, currentHeight, _transform.position.z);
		
		LookAtTarget();
	}
	
	/// <summary>
	/// With smoothed set, turns toward the target by a fraction of camSpeed times deltaTime each
	/// frame; otherwise it faces the target at once.
	/// </summary>
	private void LookAtTarget() {
		if (smoothed) {
			Quaternion rotation = Quaternion.LookRotation (target.position - _transform.position);
			_transform.rotation = Quaternion.Slerp (_transform.rotation, rotation, camSpeed * Time.deltaTime);
		}
		else {
			_transform.LookAt (target);
		}
	}
}
