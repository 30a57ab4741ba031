/*
 * Models a block whose type sets its tag, layer and material. A destructible block loses health
 * through ApplyDamage, and at zero health it plays a sound, passes one point of damage to any game
 * entity directly above it, may spawn a power-up and destroys itself. Awake runs InitBlock before
 * Start fetches the layer mask that the upward raycast uses.
 */
using UnityEngine;

[System.Serializable]
public class Block : MonoBehaviour {	
	
	public AudioClip sfxAudioClip;
	
	public BlockType blockType = BlockType.Fixed;
	public Material fixedBlockTypeMat;
	public Material destructibleBlockTypeMat;
	
	private LayerMask _layerMaskForGameEntities;
	
	private Vector3 _size = Vector3.zero;
	
	public PowerUpType powerup = PowerUpType.None;
	public int health = 1;
	
	public virtual void Awake () {
		InitBlock();
	}
	
	public virtual void Start () {
		_layerMaskForGameEntities = GameController.SharedGameController().GetGameEntitiesLayers();	
	}
	
	[ContextMenu("InitBlock")]
	public virtual void InitBlock () {
		
		// Caches the collider's world-space size so the upward raycast length matches the block's
		// height.
		_size = collider.bounds.size;
		
		Renderer renderer = transform.GetComponentInChildren(typeof(Renderer)) as Renderer;
		
		if (blockType == BlockType.Fixed) {
			
			gameObject.tag = "FixedBlock";
			gameObject.layer = LayerMask.NameToLayer("BlockEntity");
			
			renderer.material = fixedBlockTypeMat;
			
		} else if (blockType == BlockType.Destructible) {
			
			gameObject.tag = "DestructibleBlock";
			gameObject.layer = LayerMask.NameToLayer("GameItems");
			
			renderer.material = destructibleBlockTypeMat;
			
		}
		
	}
	
	/// <summary>
	/// Rerunning InitBlock keeps the tag, layer and material in step with the new type.
	/// </summary>
	public virtual void SetBlockType ( BlockType type ) {
		blockType = type;
		InitBlock();
	}
	
	/// <summary>
	/// Example: with health 2, a hit of 1 leaves 1 and does nothing more, and a second hit brings
	/// it to 0 and breaks the block.
	/// </summary>
	public virtual void ApplyDamage(int damage) {
		
		if (blockType != BlockType.Destructible) return;
		
		if (health <= 0) return; // already exploded
		
		health -= damage;
		
		if (health <= 0) {
			
			if (GameController.SharedGameController().IsSFXOn()) {
				if (sfxAudioClip != null) {
					AudioSource.PlayClipAtPoint(sfxAudioClip, transform.position, 1);
				}
			}
			
			// The ray reaches only the block's height and only game-entity layers, so only
			// something resting on top is hit, and a receiver without ApplyDamage is ignored.
			RaycastHit hit;
			
			// raycast up
			if (
				Physics.Raycast(transform.position, transform.up, out hit, _size.y, _layerMaskForGameEntities) &&
				(hit.distance <= _size.y)
			) {
				hit.transform.gameObject.SendMessage("ApplyDamage", 1, SendMessageOptions.DontRequireReceiver);
			}
			
			if (powerup != PowerUpType.None)
				GameController.SharedGameController().PlacePowerUp(transform, powerup);
			
			Destroy(gameObject);
			
		}
		
	}
	
}
