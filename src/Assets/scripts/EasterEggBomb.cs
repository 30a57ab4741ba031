using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Collider))]
public class EasterEggBomb : MonoBehaviour {
	
	public Texture2D[] bombTextures;
	
	public GameObject explosion;
	
	public ChocolateMess chocolateMess;
	
	public float autoDetonateDelay = 1.5f;
	public float blastForce = .15f;
	
	public bool splatEffectOn;
	
	private bool _exploding;
	
	// state of the bomb: is it attached to a groundtile?
	private bool _attachedToGroundTile;
	
	private Vector3 _size = Vector3.zero;
	private Vector3 _halfSize = Vector3.zero;
	
	private LayerMask _layerMaskForGameEntities;
	private LayerMask _layerMaskForGroundEntities;
	
	private int _strength = 10;
	private int _reach = 1;
	
	// Cache transform on _transform
	// (cache common properties like transform to keep the Unity
	// built-in property calls at a minimum so there is
	// less impact on CPU usage)
	private Transform _transform;
	
	// Cache renderer on _renderer
	private Renderer _renderer;
	
	// elapsed time of existance of the bomb
	private float _elapsedTime;
	
	// automatically detonate
	private bool _automaticallyDetonate;
	
	// reference to the GameController, is set in update, if the game
	// is playing this bomb will automatically detonate after a given
	// amount of time
	private GameController _gameController;
	
	// the type of this bomb
	private EasterEggBombType _bombType = EasterEggBombType.Standard;
	
	/// <summary>
	/// -1 means not yet measured. The size is static, so the first bomb that computes reach
	/// measures it for all bombs.
	/// </summary>
	public static float groundTileSize = -1;
	private static float groundPosition = -1;
	
	public virtual void Awake () {
		
		// Cache widely used properties to prevent lots of native calls
		_transform = transform;
		// A Renderer on this object or a child is required. Its bounds at spawn fix _size.
		_renderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
		
		_size = _renderer.bounds.size;
		_halfSize = _size * .5f;
	}
	
	public virtual void Start () {
		
		_layerMaskForGameEntities = GameController.SharedGameController().GetGameEntitiesLayers();
		
		_layerMaskForGroundEntities = GameController.SharedGameController().GetGameEntitiesAndGroundLayers();
		
	}
	
	// required to call after Instantiate
	public virtual void Setup ( EasterEggBombType type, BunnyType bunnyType, bool automaticallyDetonate ) {
	
		// Unlisted bunny types keep index 0. bombTextures needs at least five entries.
		int colorIndex = 0; // blue
		
		_bombType = type;
		
		if (bunnyType == BunnyType.Blue) colorIndex = 0; // blue
		else if (bunnyType == BunnyType.Pink) colorIndex = 1; // pink
		else if (bunnyType == BunnyType.Yellow) colorIndex = 2; // yellow
		else if (bunnyType == BunnyType.Green) colorIndex = 3; // green
		else if (bunnyType == BunnyType.Grey) colorIndex = 4; // grey
		
		// Setup must run after Awake has cached _renderer. Instantiate runs Awake immediately, so
		// calling Setup right after it is enough.
		_renderer.materials[0].mainTexture = bombTextures[colorIndex];
		
		// collision handled in BunnyController
		collider.isTrigger = true;
		
		_automaticallyDetonate = automaticallyDetonate;
	}
	
	public virtual void Update () {
	
		if (!_automaticallyDetonate) return;
		
		if (_exploding) return;
		
		if (_gameController == null)
			_gameController = GameController.SharedGameController();
		
		// The timer only advances while the game is Playing, so pauses delay detonation.
		if (_gameController.GetState() != GameState.Playing) return;
		
		_elapsedTime += Time.deltaTime;
		
		if (_elapsedTime >= autoDetonateDelay) {
			Explode();
		}
		
	}
	
	public virtual void ApplyDamage(int damage) {
		Explode();
	}
	
	public virtual void Explode () {
		
		// only explode once
		if (_exploding) return;
			
		// turn the bomb off
		gameObject.active = false;
		
		// The flag is set and the object deactivated before any damage goes out. ApplyDamage calls
		// that come back from neighbours then return early, and the OverlapSphere below cannot
		// find this bomb's own collider.
		_exploding = true;
		
		// detach from ground tile, explosions are equivalent to fixed blocks,
		// so slices don't apply when destoying ground tiles
		DetachFromGroundTile();
		
		// show the explosion
		EasterEggBombExplosion ee;
		if (explosion != null) {
			ee = (Instantiate(explosion , transform.position, transform.rotation) as GameObject).GetComponent(typeof(EasterEggBombExplosion)) as EasterEggBombExplosion;
			if (ee != null) {
				// Instantiate has already run the explosion's Awake, so its emitters are cached.
				// Its Start, which destroys it, runs later.
				ee.SetExplosionEnergy(ee.GetExplositionEnergy() * 2);
				ee.SetExplosionSize(ee.GetExplosionSize() * 1.5f);
			}
		}
		
		// Example: tile size 2 and _reach 1 give 2. That becomes 4.6 for Extended, otherwise 2.6.
		float reach = GetExplosionReach();
		
		// chocolate bomb = slices
		// easter egg bomb = normal reach
		
		if (_bombType == EasterEggBombType.Extended)
			reach *= 2.3f;
		else
			reach *= 1.3f;
		
		// Rays reach twice the damage range. With reach 2.6, a target at 4 is pushed but not
		// damaged.
		float rayDistance = reach * 2;
		
		RaycastHit hit;
		
		// raycast up
		if (
			Physics.Raycast(transform.position, transform.forward, out hit, rayDistance, _layerMaskForGameEntities)
		) {
			// The push moves the transform directly rather than adding force.
			if (hit.rigidbody != null)
				hit.transform.position = hit.transform.position + transform.forward * blastForce;
			
			if (hit.distance <= reach)
				hit.transform.gameObject.SendMessage("ApplyDamage", _strength, SendMessageOptions.DontRequireReceiver);
		}
		
		// raycast down
		if (
			Physics.Raycast(transform.position, -transform.forward, out hit, rayDistance, _layerMaskForGameEntities)
		) {
			if (hit.rigidbody != null)
				hit.transform.position = hit.transform.position + -transform.forward * blastForce;
			
			if (hit.distance <= reach)
				hit.transform.gameObject.SendMessage("ApplyDamage", _strength, SendMessageOptions.DontRequireReceiver);
		}
		
		// raycast right
		if (
			Physics.Raycast(transform.position, transform.right, out hit, rayDistance, _layerMaskForGameEntities)
		) {
			if (hit.rigidbody != null)
				hit.transform.position = hit.transform.position + transform.right * blastForce;
			
			if (hit.distance <= reach)
				hit.transform.gameObject.SendMessage("ApplyDamage", _strength, SendMessageOptions.DontRequireReceiver);
		}
		
		// raycast left
		if (
			Physics.Raycast(transform.position, -transform.right, out hit, rayDistance, _layerMaskForGameEntities)
		) {
			if (hit.rigidbody != null)
				hit.transform.position = hit.transform.position + -transform.right * blastForce;
			
			if (hit.distance <= reach)
				hit.transform.gameObject.SendMessage("ApplyDamage", _strength, SendMessageOptions.DontRequireReceiver);
		}
		
		// apply damage to every object-collider in the reach radius		
		// used for big blocks
		reach = GetExplosionReach();
		// Uses the unscaled reach, halved. With a tile size of 2 the radius is 1.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, reach*.5f);
		
		foreach (Collider c in hitColliders) {
			c.transform.gameObject.SendMessage("ApplyDamage", _strength, SendMessageOptions.DontRequireReceiver);
		}
		
		if (splatEffectOn) {
			if (chocolateMess != null) {
				
				// cast a ray straight down
				if (Physics.Raycast(transform.position, -transform.up, out hit, reach, _layerMaskForGroundEntities)) {
					
					// SetSplatDistance takes effect because ChocolateMess splats in its Start,
					// which runs after this call.
					ChocolateMess possibleSplat = Instantiate(chocolateMess, hit.point + hit.normal * 0.1f, Quaternion.identity) as ChocolateMess;
					possibleSplat.SetSplatDistance(reach);
					Destroy(possibleSplat.gameObject, 2);
					
				}
				
			}
		}
		
	}
	
	public virtual bool IsAttachedToGroundTile () {
		return _attachedToGroundTile;
	}
	
	/// <summary>
	/// Relies on the mask set in Start. Before Start it is empty and nothing is hit.
	/// </summary>
	public virtual void AttachToGroundTile () {
		RaycastHit hit;
		
		float maxDistance = Mathf.Infinity;
		
		// raycast down, to search for a GroundTile
		if (Physics.Raycast(_transform.position, -_transform.up, out hit, maxDistance, _layerMaskForGroundEntities)) {
			
			GroundTile groundTile = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
			if (groundTile != null) {
				
				groundTile.Attach(this.gameObject);
				
				this._attachedToGroundTile = true;
				
			}
			
		}
	}
	
	public virtual void DetachFromGroundTile () {
		
		// The flag is cleared only when a GroundTile is found below again.
		if (!_attachedToGroundTile) return;
		
		RaycastHit hit;
		
		// raycast down, to search for a GroundTile
		if (Physics.Raycast(_transform.position, -_transform.up, out hit, Mathf.Infinity, _layerMaskForGroundEntities)) {
			// if collider is GroundTile, then let it know the object above it is removed
			GroundTile groundTile = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
			if (groundTile != null) {
				groundTile.Detach(this.gameObject);
				
				_attachedToGroundTile = false;
			}
		}
		
	}
	
	public virtual void SetStength (int strength) {
		_strength = strength;
	}
	
	public virtual void SetReach (int reach) {
		_reach = reach;
	}
	
	// Not the most efficient code, calc explosion reach every time the bomb explodes
	// bombs exploding don't happen often during game play
	// so it is save to do more calculation on this case
	public virtual float GetExplosionReach () {
		if (groundTileSize == -1) groundTileSize = GetGroundTileSize();
		return groundTileSize * _reach;
	}
	
	private float GetGroundTileSize () {
		
		float tileSize = 1;
		
		// Only the GroundEntity layer counts. With no tile below, the size falls back to 1. The
		// larger of the x and z extents is used.
		LayerMask layers = 1 << LayerMask.NameToLayer("GroundEntity");
		
		RaycastHit hit;
		
		// raycast down
		if (
			Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.up), out hit, Mathf.Infinity, layers)
		) {
			GroundTile gt = hit.transform.GetComponent(typeof(GroundTile)) as GroundTile;
			if (gt != null) {
				tileSize = Mathf.Max(gt.GetSize().x, gt.GetSize().z);
			}
		}
		
		return tileSize;
		
	} // end: func
	
	/// <summary>
	/// The bomb stays a trigger until a bunny leaves it, and then becomes solid.
	/// </summary>
	public virtual void OnTriggerExit (Collider other) {

		BunnyController bc = other.transform.GetComponent(typeof(BunnyController)) as BunnyController;
		if (bc != null)
			this.collider.isTrigger = false;
		
	}
	
}
