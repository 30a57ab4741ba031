/*
 * Skins the bunny by putting the texture that ResourceController returns for its BunnyType on the
 * first material of its child renderer.
 */
using UnityEngine;

[System.Serializable]
public class BunnyMatController : MonoBehaviour {

	public BunnyType bunnyType = BunnyType.Blue;

	private BunnyController _controller;

	public void Awake() {
		_controller = GetComponent (typeof (BunnyController)) as BunnyController;
		// A Local bunny takes its type from LevelController, overriding the inspector value.
		if (_controller != null && _controller.bunnyMode == BunnyMode.Local) {
			bunnyType = LevelController.SharedLevelController().localBunnyType;
		}
		SetBunnyType (bunnyType);
	}

	public void SetBunnyType(BunnyType bType) {
		bunnyType = bType;
		Renderer renderer = GetComponentInChildren(typeof (Renderer)) as Renderer;
		renderer.materials [0].mainTexture = ResourceController.SharedResourceController ().GetBunnyTextureForBunnyType (bunnyType);
	}


	public void Main() {
	}
}
