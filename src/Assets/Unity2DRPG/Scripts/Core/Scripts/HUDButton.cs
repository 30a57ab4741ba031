using UnityEngine;

/// <summary>
/// A button drawn by a GUITexture: it shows selectedTex while held and normalTex otherwise, and
/// reports a held state and a went-down-this-frame state.
/// </summary>
[RequireComponent (typeof(GUITexture))]
[System.Serializable]
public class HUDButton : MonoBehaviour {
	public Texture normalTex;
	public Texture selectedTex;
	public bool mobileOnly;
	
	private bool _isDown;
	private bool _isPressed;
	private bool _usingTouch = true;
	private Transform _transform;	
	private GUITexture _guiTexture;
	private bool _isActive = true;
	
	public virtual void Awake () {
		_transform = transform;
		_guiTexture = guiTexture;
		
		// With no normalTex set, the texture assigned in the scene becomes the up texture, so
		// there is always one to restore on release.
		if(normalTex==null)
			normalTex = _guiTexture.texture;

		InputController.ResizeAndPositionGUITexture(_guiTexture, true);		
	}
	
	// Use this for initialization
	public virtual void Start () {
		_usingTouch = InputController.IsMobilePlatform();
		// Hide on non-mobile device, unless flagged otherwise
		if(!_usingTouch && mobileOnly)
			SetActive(false);
	}
	
	public virtual void SetActive(bool isActive) {
		_isActive = isActive;
		gameObject.active = _isActive;
	}
	
	public virtual void OnEnable () {
		// SetActive(false) must win: if the object is re-enabled while flagged inactive, it is
		// switched back off.
		if(!_isActive) {
			gameObject.active = false;
			return;
		}
		
		// Clearing the state here makes a finger already on the button count as a fresh press on
		// the next Update.
		_isDown = false;
		_isPressed = false;
		this.updateButtonState(_isDown);
	}
	
	public virtual void Update () {
		bool isDown = false;		
		isDown = this.checkTouch();
		
		if(isDown!=_isDown)
			this.updateButtonState(isDown);
		
		// Must run before _isDown is overwritten; it is true only when the last frame was up and
		// this frame is down.
		_isPressed = isDown && !_isDown;
		_isDown = isDown;
	}
	
	private bool checkTouch () {
		if(_usingTouch) {
			// Check if any touches are inside GUITexture pixel inset region
			for(int fingerIndex = 0; fingerIndex < Input.touchCount; fingerIndex++)
			{
				Touch touch = Input.GetTouch(fingerIndex);
				// Ignore touches that have ended or been canceled
		        if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					if(_guiTexture.pixelInset.Contains(touch.position))
		                return true;
		    }
			
		    return false;
		} else {
			// Handle normal Mouse interface
			if(Input.GetMouseButton(0)) {
				// Converts mouse coordinates to 2D screen space
				Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				if(_guiTexture.pixelInset.Contains(pos))
					return true;
			}
			
			return false;
		}
	}
	
    private void updateButtonState(bool isDown) {
		// selectedTex is optional; without it the button keeps normalTex while held.
		if(isDown && selectedTex != null) {
			_guiTexture.texture = selectedTex;
		}
        else {
			_guiTexture.texture = normalTex;
		}
    }
	
	public virtual bool IsDown () {
		return _isDown;
	}
	
	// True only in the frame the button went down
	public virtual bool IsPressed () {
		return _isPressed;
	}
}
