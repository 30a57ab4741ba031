/*
 * A trigger volume that sends OnDeadZoneHit to anything entering it and draws an editor icon at
 * its position.
 */
using UnityEngine;

[System.Serializable]
public class DeadZone : MonoBehaviour {
	
	public virtual void Awake () {
		
		if (collider != null) {
			Vector3 size = gameObject.collider.bounds.size;
			size.x = gameObject.collider.bounds.size.x * 3;
			size = gameObject.collider.bounds.size;
			size.z = gameObject.collider.bounds.size.z * 3;
		}
		
	}
	
	public virtual void OnTriggerEnter (Collider other) {
		other.gameObject.SendMessage("OnDeadZoneHit", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnDrawGizmos () {
		Gizmos.DrawIcon (transform.position, "DeadZone_Icon.tif");
	}
	
}
