/*
 * Scatters copies of a splat prefab onto nearby surfaces by casting rays in random directions from
 * this object's position. Awake stores one scene object, found by name, in a static field that
 * every instance shares as the parent of all splats. Start runs the splatting once. The setters
 * therefore only take effect if they are called before Start, for example straight after
 * Instantiate, as the bomb does with the splat distance.
 */
using UnityEngine;

[System.Serializable]
public class ChocolateMess : MonoBehaviour {
	
	public static GameObject chocolateMessContainer;
	
	public GameObject chocolateSplat;
	
	public Vector2 chocolateSplatCount = new Vector2(10, 10);
	private float _splatDistance = 10;
	
	private float _ttl = -1;
	
	public virtual void Awake () {
		if (chocolateMessContainer == null)	SetChocolateMessContainer();
	}
	
	// splat in Start, once the bomb has set the splat distance
	public virtual void Start () {
		Splat();
	}
	
	private void SetChocolateMessContainer () {
		chocolateMessContainer = GameObject.Find("ChocolateMess");
	}
	
	// make a little mess
	private void Splat () {
		if (chocolateSplat == null) return;
		
		int i = 0;
		// The float overload of Random.Range can return the maximum itself, and the cast
		// truncates, so the default (10, 10) always gives 10 tries.
		int num = (int)UnityEngine.Random.Range(chocolateSplatCount.x, chocolateSplatCount.y);
		GameObject splat;
		
		RaycastHit hit;
		
		LayerMask layers = GameController.SharedGameController().GetSplatableLayers();

		// A ray that misses, or that hits a destructable ground tile, still uses up a try, so
		// fewer splats than num can appear.
		while (i < num) {
            i++;
        
			Vector3 randomVelocity = transform.TransformDirection((UnityEngine.Random.onUnitSphere * 5));
			
			if (Physics.Raycast(
				transform.position, randomVelocity, 
				out hit, 
				_splatDistance, 
				layers)
			) {
				
				if (!CanSplatOnTransform(hit.transform)) {
					continue;
				}
				
				splat = Instantiate(chocolateSplat, hit.point + hit.normal * 0.1f, Quaternion.FromToRotation(Vector3.up, hit.normal)) as GameObject;

				// The texture is used as a 4x4 atlas; for example, rnd 9 gives x 2 and y 1, which
				// is offset (0.5, 0.25).
				int rnd = Random.Range(0, 16);
				int x = rnd / 4;
				int y = rnd % 4;
				
				Vector2 textureOffset = splat.renderer.material.mainTextureOffset;
				textureOffset.x = (0.25f * x);
				splat.renderer.material.mainTextureOffset = textureOffset;
				textureOffset = splat.renderer.material.mainTextureOffset;
				textureOffset.y = (0.25f * y);
				splat.renderer.material.mainTextureOffset = textureOffset;
				
				// Scale falls between 0.6 and 2. Only x and z are scaled because the splat lies
				// flat, with its up axis turned to the surface normal.
				float scale = Mathf.Max(0.3f, Random.value) * 2;
				Vector3 localScale = splat.transform.localScale;
				localScale.x = splat.transform.localScale.x * scale;
				splat.transform.localScale = localScale;
				localScale = splat.transform.localScale;
				localScale.z = splat.transform.localScale.z * scale;
				splat.transform.localScale = localScale;
				
				// The integer overload excludes its maximum, so the angle is between 0 and 358.
				int angle = UnityEngine.Random.Range(0, 359);
				splat.transform.RotateAround(hit.point, hit.normal, angle);
				
				splat.transform.parent = ChocolateMess.chocolateMessContainer.transform;
				
			} // end if
		} // end while
		
		// _ttl starts at -1, so the object is only destroyed here after SetTimeToLive gives it a
		// positive value.
		if (_ttl > 0) {
			GameObject.Destroy(gameObject, _ttl);
		}
		
	}
	
	private bool CanSplatOnTransform (Transform otherTransform) {
		GroundTile go = otherTransform.GetComponent(typeof(GroundTile)) as GroundTile;
		// Objects without a GroundTile, and ground tiles that cannot be destroyed, accept splats.
		return (go == null) ? true : !go.destructable;
	}
	
	public virtual void SetTimeToLive (float ttl) {
		_ttl = ttl;
	}
	
	public virtual void SetSplatDistance (float distance) {
		_splatDistance = distance;
	}
	
	public virtual void SetSplatCountRange ( int min, int max ) {
		chocolateSplatCount.x = min;
		chocolateSplatCount.y = max;
	}
	
}
