using UnityEngine;

[RequireComponent(typeof(Collider))]
[System.Serializable]
public class GroundTileEntityAlignment : MonoBehaviour {
	
	public bool automaticallyAlign;
	public bool centerOnTile = true;
	public bool placeOnTopOfTile = true;
	
	public virtual void Awake() {
		
	}
	
	// Use this for initialization
	public virtual void Start () {
		if(automaticallyAlign)
			Align();
	}
	
	[ContextMenu("AlignAllEntity")]
	public virtual void AlignAllEntity () {
		GroundTileEntityAlignment[] entities = FindObjectsOfType(typeof(GroundTileEntityAlignment)) as GroundTileEntityAlignment[];
		if(entities!=null){
			foreach(GroundTileEntityAlignment entity in entities)
				entity.Align();
		}
	}

	[ContextMenu("AlignEntity")]
	public virtual void AlignEntity () {
		Align();
	}
	
	public virtual void Align () {
		// Setup a layer mask so that only game entities and ground tile layers are affected
		LayerMask layermask = GameController.SharedGameController().GetGameEntitiesAndGroundLayers();
		
		RaycastHit hit = new RaycastHit();
		
		// Cast a ray relative to the transform's orientation
		if(Physics.Raycast( transform.position, transform.TransformDirection(-Vector3.up), out hit, System.Single.PositiveInfinity, layermask)) {
			if(hit.transform.tag=="Block" || hit.transform.tag=="GroundTile") {
				GroundTile groundTile = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
				
				// Ground Tiles must always be aligned to grid, otherwise there will be gaps in between
				if(centerOnTile) {
					Vector3 centeredPos = transform.position;
					centeredPos.x = hit.transform.position.x;
					transform.position = centeredPos;
					centeredPos = transform.position;
					centeredPos.z = hit.transform.position.z;
					transform.position = centeredPos;
				}
				// Objects placed on top of Ground Tiles must be aligned at the top
				if(placeOnTopOfTile) {
					float topY = transform.position.y-(hit.distance-collider.bounds.size.y*.5f);
					Vector3 topPos = transform.position;
					topPos.y = topY;
					transform.position = topPos;
				}
			}
		}
	}
}
