/*
 * Ties an object to the GroundTile under it: Awake casts a ray straight down on the ground layer
 * and claims the tile it hits, and OnDestroy releases that tile so it can be occupied again.
 */
using UnityEngine;

[System.Serializable]
public class GroundTileAttacher : MonoBehaviour {
	
	protected LayerMask _layerMaskForGroundTile;
	
	protected GroundTile _attachedGroundTile;
	
	private Transform _transform;
	
	public virtual void Awake () {
		
		_transform = transform;
		
		_layerMaskForGroundTile = GameController.SharedGameController().GetGroundLayer();
		
		AttachToGroundTile();
		
	}
	
	public virtual void OnDestroy () {
		DetachFromGroundTile();
	}
	
	public virtual bool AttachToGroundTile () {
		
		RaycastHit hit;
		
		// raycast down, to search for a GroundTile
		if (Physics.Raycast(_transform.position, -_transform.up, out hit, Mathf.Infinity, _layerMaskForGroundTile)) {
			
			GroundTile groundTile = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
			
			// Attach refuses when another object already holds the tile, so nothing is stored and
			// false is returned.
			if (groundTile != null && groundTile.Attach(this.gameObject)) {
				this._attachedGroundTile = groundTile;
				return true;
			}
			
		} // end if RayCast
		
		return false;
	}
	
	public virtual bool DetachFromGroundTile () {
		
		// Returns true whenever a tile was stored, without checking Detach's result.
		if (this._attachedGroundTile != null) {
			this._attachedGroundTile.Detach(this.gameObject);
			return true;
		}
		
		return false;
		
	}
	
}
