using UnityEngine;

[System.Serializable]
public class GroundTile : MonoBehaviour {
	
	// dimension properties
	public int numColums = 9;
	public int numRows = 10;
	
	// health properties
	public int health = 1;
	public bool destructable;
	
	// cache transform
	private Transform _transform;
	private Renderer _renderer;
	
	private Vector3 _size = Vector3.zero;
	private Vector3 _halfSize = Vector3.zero;
	
	// boundaries within the grid
	public GroundTile _leftNeighbor;
	public GroundTile _rightNeighbor;
	public GroundTile _topNeighbor;
	public GroundTile _bottomNeighbor;
	
	private GameObject _attachedObject; // an object on top of the ground tile
	
	public virtual void Awake () {
		init();
	}
	
	public virtual void Start () {	
	}

	private void init () {
		
		// Cache widely used properties to prevent lots of native calls
		_renderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
		_size = this._renderer.bounds.size;
		_halfSize = _size * .5f;
		_transform = transform;
		
	}
	
	public virtual void ApplyDamage ( int damage ) {
		if (destructable) {
			
			if (health <= 0) return; // already exploded
			
			health -= damage;
			
			if (health <= 0) {
				
				// clear neigbors
				if (_leftNeighbor != null)	_leftNeighbor.SetRightNeighbor(null);
				
				if (_rightNeighbor != null) _rightNeighbor.SetLeftNeighbor(null);
				
				if (_topNeighbor != null) _topNeighbor.SetBottomNeighbor(null);
				
				if (_bottomNeighbor != null) _bottomNeighbor.SetTopNeighbor(null);
				
				Destroy(gameObject);
				
			} // end if
		} // end if
	}
	
	// Build a playfield
	// call this from the editor UI
	[ContextMenu("BuildGround")]
	// calls the function BuildGround(int, int)
	public virtual void BuildGround () { BuildGround(numColums, numRows); }
	
	public virtual void BuildGround (int cols, int rows) {
		
		Debug.Log("BuildGround (" + cols + "," + rows + ")");
		
		// first tile of the previous row
		GroundTile fb;
		fb = null;
		
		// first tile of the current row
		GroundTile b;
		b = null;
		
		GroundTile r;
		
		// create tiles
		int i;
		for (i = 0; i < rows; i++) {
			
			if (i == 0) b = this; // very first one
			else b = b.AddTopGroundTile(); // repeat that for the other rows
			
			b.Awake();
			
			r = b;
			
			int j;
			for (j = 0; j < cols; j++) {
				
				// every row after the very first one has a bottom neighbor
				if (fb != null) {
					r.SetBottomNeighbor(fb);
					r.GetBottomNeighbor().SetTopNeighbor(r);
					fb = fb.GetRightNeighbor();
				}
				
				// set name for later identification
				r.name = "GroundTile" + i + "x" + j;
				r.Awake();
				
				// always add one to the right
				r = r.AddRightGroundTile();
				
			} // end: j
			
			// the last tile of any row
			if (fb != null) {
				r.SetBottomNeighbor(fb);
				r.GetBottomNeighbor().SetTopNeighbor(r);
				fb = fb.GetRightNeighbor();
			}
			
			// the right neighbor of the very last tile of the row is null
			r.SetRightNeighbor(null);
			
			// set name for later
			r.name = "GroundTile" + i + "x" + cols;
			r.Awake();
			
			// keep track of first GroundTile of this row
			fb = b;
		} // end: i
				
		GroundTile[] tiles = GameObject.FindObjectsOfType(typeof(GroundTile)) as GroundTile[];
		Debug.Log("Created " + tiles.Length + " GroundTile");
		
	} // end: func
	
	public virtual GroundTile AddRightGroundTile () {
		
		GameObject platform = GameObject.Find("Platform");
		
		Vector3 pos = transform.position;
		
		Vector3 nextPos = new Vector3(pos.x + (_size.x * 1) , pos.y, pos.z);
		
		GameObject gameObjectRightNeighbor = Instantiate(gameObject, nextPos, transform.rotation) as GameObject;
		
		gameObjectRightNeighbor.name = this.name;
		
		gameObjectRightNeighbor.transform.parent = platform.transform;
		
		_rightNeighbor = gameObjectRightNeighbor.GetComponent(typeof(GroundTile)) as GroundTile;
		
		_rightNeighbor.SetLeftNeighbor(this);
		
		return _rightNeighbor;
		
	} // end: func
	
	public virtual GroundTile AddTopGroundTile () {
		
		GameObject platform = GameObject.Find("Platform");
		
		Vector3 pos = transform.position;
		
		Vector3 nextPos = new Vector3(pos.x, pos.y, pos.z + (_size.z * 1));
		
		GameObject newGameObject = Instantiate(gameObject, nextPos, transform.rotation) as GameObject;
		
		newGameObject.name = this.name;
		newGameObject.transform.parent = platform.transform;
		
		_topNeighbor = newGameObject.GetComponent(typeof(GroundTile)) as GroundTile;
		
		_topNeighbor.SetBottomNeighbor(this);
		
		return _topNeighbor;
		
	}
	
	public virtual GroundTile GetLeftNeighbor () {
		return _leftNeighbor;
	}
	
	public virtual void SetLeftNeighbor ( GroundTile neighbor ) {
		_leftNeighbor = neighbor;
	}
	
	public virtual GroundTile GetRightNeighbor () {
		return _rightNeighbor;
	}
	
	public virtual void SetRightNeighbor ( GroundTile neighbor ) {
		_rightNeighbor = neighbor;
	}
	
	public virtual GroundTile GetTopNeighbor () {
		return _topNeighbor;
	}
	
	public virtual void SetTopNeighbor ( GroundTile neighbor ) {
		_topNeighbor = neighbor;
	}

	public virtual GroundTile GetBottomNeighbor () {
		return _bottomNeighbor;
	}
	
	public virtual void SetBottomNeighbor ( GroundTile neighbor ) {
		_bottomNeighbor = neighbor;
	}
	
	public virtual float SqrtDistanceXZ (Transform other) {
		float x = this._transform.position.x - other.position.x;
		float z = this._transform.position.z - other.position.z;
		return x*x + z*z;
	}
	
	public virtual Vector3 GetPosition () {
		return this._transform.position;
	}

	public virtual Vector3 GetSize () {
		return this._size;
	}
	
	public virtual bool Attach ( GameObject attachedObject ) {
		
		if (_attachedObject != null) {
			if (_attachedObject == attachedObject) return true;
			
			return false;
		
		} else {
			_attachedObject = attachedObject;
			
			return true;
			
		}
		
	}
	
	public virtual bool Detach ( GameObject attachedObject ) {
		
		if (_attachedObject == attachedObject) {
			_attachedObject = null;
			return true;
		}
		
		return false;
		
	}
	
	// does this GroundTile have an attached GameObject
	public virtual bool HasAttachedObject () {
		return (_attachedObject != null) ? true : false;
	}
	
}
