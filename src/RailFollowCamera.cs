using System;
using UnityEngine;

[Serializable]
public class RailFollowCamera : FollowCamera {
	public float heightDamping = 2.0f;
	public float distanceDampingZ = 0.2f;
	public float rotationDamping = 2.0f;

	protected override void OnUpdateCamera () {
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float wantedZPos = target.position.z - distance;

		// Damp the rotation around the y-axis
		float currentRotationAngle = _transform.eulerAngles.y;

		// Damp the height
		float currentHeight = _transform.position.y;
		float currentZPos = _transform.position.z;
			
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		currentZPos = Mathf.Lerp(currentZPos, wantedZPos, distanceDampingZ * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			
		// Set the position at the distance offset from the target
		_transform.position = new Vector3 (_transform.position.x, _transform.position.y, currentZPos);
		
		// Set the height of the camera
		_transform.position = new Vector3 (_transform.position.x, currentHeight, _transform.position.z);
		
	}
	
	protected void LookAtTarget() {
		if (smoothed) {
			Quaternion rotation = Quaternion.LookRotation (target.position - _transform.position);
			_transform.rotation = Quaternion.Slerp (_transform.rotation, rotation, camSpeed * Time.deltaTime);
		}
		else {
			_transform.LookAt (target);
		}
	}

}
