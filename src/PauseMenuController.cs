/*
 * Handles input for the pause menu. Each frame a touch or left mouse press becomes a raycast from
 * the pause camera, limited to the menu layer mask. It then acts on whichever of four button
 * transforms was hit: resume sets the game to Playing, sound and music flip the global settings
 * and swap their textures, and exit loads the main menu scene. A latch stops a held press from
 * firing again until it is released.
 */
using System;
using UnityEngine;

[Serializable]
public class PauseMenuController : MonoBehaviour {	
	public Camera pauseCamera;
	
	public Transform resumeButton;
	public Transform soundButton;
	public Transform musicButton;
	public Transform exitButton;
	
	public Renderer soundButtonRenderer;
	public Renderer musicButtonRenderer;
	
	public Texture onTexture;
	public Texture offTexture;
	
	public LayerMask pauseMenuLayerMask;
	
	/// <summary>
	/// Set once in Awake: touch input on mobile, the mouse otherwise.
	/// </summary>
	private bool _usingTouch;
	/// <summary>
	/// Set when a button fires, and cleared only when all touches end or the mouse button is up.
	/// </summary>
	private bool _touchDown;
	
	public void Awake () {
		_usingTouch = InputController.IsMobilePlatform();
	}
	
	public void OnEnable () {
		// Refreshing both textures on every enable keeps the icons matching the current settings.
		_touchDown = false;
		UpdateSoundButtonTexture();
		UpdateMusicButtonTexture();
	}
	
	private void UpdateSoundButtonTexture () {
		if (soundButtonRenderer == null) {
			Debug.LogError ("PauseMenu has no reference to the sound button renderer");
		}
		else if (GameController.SharedGameController().IsSFXOn()) {
			soundButtonRenderer.material.mainTexture = onTexture;
		}
		else {
			soundButtonRenderer.material.mainTexture = offTexture;
		}
	}
	
	private void UpdateMusicButtonTexture () {
		if (musicButtonRenderer == null) {
			Debug.LogError ("PauseMenu has no reference to the music button renderer");
		}
		else if (GameController.SharedGameController().IsMusicOn()) {
			musicButtonRenderer.material.mainTexture = onTexture;
		}
		else {
			musicButtonRenderer.material.mainTexture = offTexture;
		}	
	}
	
	public void Update () {
		if (_touchDown) {
			if (_usingTouch) {
				if (Input.touchCount == 0) {
					_touchDown = false;
				}
			}
			else {
				if (!Input.GetMouseButton (0)) {
					_touchDown = false;
				}
			}
		}
		else {
			bool touched = false;
			Vector2 touchPosition = new Vector2();
			
			if (_usingTouch) {
				if (Input.touchCount > 0) {
					touched = true;
					// Only the first touch is used.
					touchPosition = Input.GetTouch (0).position;
				}
			}
			else if (Input.GetMouseButton (0)) {
				touched = true;
				touchPosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			}
			
			if (touched) {
				RaycastHit hitInfo = new RaycastHit();
				
				if (Physics.Raycast (pauseCamera.ScreenPointToRay(touchPosition), out hitInfo, Mathf.Infinity, pauseMenuLayerMask)) {
					// The click plays before any toggle. Pressing sound while SFX is on plays the
					// click and then turns SFX off, while pressing it when SFX is off is silent.
					if (GameController.SharedGameController().IsSFXOn()) {
						AudioSource.PlayClipAtPoint (ResourceController.SharedResourceController().buttonSfx, transform.position);
					}
					
					if (hitInfo.transform == resumeButton) {
						_touchDown = true;
						GameController.SharedGameController().SetState (GameState.Playing);
					}
					else if (hitInfo.transform == soundButton) {
						_touchDown = true;
						GameController.SharedGameController().SetSFXOn (!GameController.SharedGameController().IsSFXOn());
						UpdateSoundButtonTexture();
					}
					else if(hitInfo.transform == musicButton) {
						_touchDown = true;
						GameController.SharedGameController().SetMusicOn (!GameController.SharedGameController().IsMusicOn());
						UpdateMusicButtonTexture();
					}
					else if(hitInfo.transform == exitButton) {
						_touchDown = true;
						Application.LoadLevel ("MainMenuScene");
					}
				}
			}
		}
	}
}
