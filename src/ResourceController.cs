/*
 * Lazily finds and caches the scene's ResourceController, and maps each bunny type to a texture by
 * its enum value.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceController : MonoBehaviour {
	public Texture2D[] bunnyTextures;
	public AudioClip buttonSfx;
	
	private static ResourceController _instance;

	public static ResourceController SharedResourceController() {
		if (_instance == null) {
            _instance = FindObjectOfType(typeof(ResourceController)) as ResourceController;
		}
		return _instance;
	}
	
	public Texture2D GetBunnyTextureForBunnyType(BunnyType bunnyType) {
		// The array order must follow BunnyType: Blue is index 0 and Army is index 5.
		return bunnyTextures[(int)bunnyType];
	}
	
}
