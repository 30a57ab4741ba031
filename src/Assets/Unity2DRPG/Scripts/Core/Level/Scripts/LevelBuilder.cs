using UnityEngine;

[System.Serializable]
public class LevelBuilder : MonoBehaviour {
	
	public GameObject bunnyPrefab;
	public GameObject blockPrefab;
	public GameObject groundTilePrefab;
	
	// Load a level map from a Level class
	public virtual void LoadMap (Level lvl){
	}
}
