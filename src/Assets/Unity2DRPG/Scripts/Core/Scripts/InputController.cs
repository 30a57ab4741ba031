using UnityEngine;

/// <summary>
/// Routes game input to the HUD buttons and nav pad on Android and iPhone, and to Unity's Input
/// everywhere else.
/// </summary>
[System.Serializable]
public class InputController : MonoBehaviour {
	
	private bool isMobilePlatform;
	
	private NavTouchPad navPad;
	private HUDButton fire1But;
	private HUDButton fire2But;
	private HUDButton jumpBut;
	
	private bool fire2Enabled;
	private bool jumpEnabled;
	
	private bool _xperiaOpen;
	private AndroidJavaObject _currentConfig;
	
	public virtual void Awake () {
		isMobilePlatform = InputController.IsMobilePlatform();
		
		// Find Navigation TouchPad initialized in scene
		navPad = FindObjectOfType(typeof(NavTouchPad)) as NavTouchPad;
		// Hide on non-mobile platforms
		if(navPad!=null && !isMobilePlatform)
			navPad.Hide();
			
		// Find HUD buttons initialized in scene
		GameObject jumpButton = GameObject.Find("jump_button");
		// Awake needs scene objects named jump_button, bomb_button and detonate_button, each with
		// a HUDButton; if one is missing, Find returns null and this line throws.
		jumpBut = jumpButton.GetComponent(typeof(HUDButton)) as HUDButton;
		// Always hide jump button at start
		jumpBut.SetActive(false);
		
		GameObject fire1Button = GameObject.Find("bomb_button");
		fire1But = fire1Button.GetComponent(typeof(HUDButton)) as HUDButton;
		
		GameObject fire2Button = GameObject.Find("detonate_button");
		fire2But = fire2Button.GetComponent(typeof(HUDButton)) as HUDButton;
		// Always hide fire2 button at start
		fire2But.SetActive(false);
	}
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	public virtual void UpdateButtons () {		
	}
	
	public virtual void SetJumpButtonEnabled (bool enableJump) {
		// The flag is stored even while the Xperia menu is open, so OnXperiaOpen can restore the
		// button when the menu closes.
		jumpEnabled = enableJump;
		// Ignore setting jumpBut while Xperia menu is open
		if(!_xperiaOpen)
			jumpBut.SetActive(enableJump);
	}
	
	public virtual void SetFire2ButtonEnabled (bool enableFire2) {
		fire2Enabled = enableFire2;
		// Ignore setting fire2 Button while Xperia menu is open
		if(!_xperiaOpen)
			fire2But.SetActive(enableFire2);
	}
	
	public virtual bool GetButton (string buttonName) {
		// Send button events to mouse if not a mobile platform
		if(isMobilePlatform) {
			// On mobile, only "Fire1", "Jump" and "Fire2" are mapped; any other name returns
			// false.
			if(buttonName=="Fire1")
				return fire1But.IsDown();
			else if(buttonName=="Jump")
				return jumpBut.IsDown();
			else if(buttonName=="Fire2")
				return fire2But.IsDown();
		} else {
			return Input.GetButton(buttonName);
		}
		
		return false;
	}
	
	public virtual bool GetButtonDown (string buttonName) {
		// Send button events to mouse if not a mobile platform
		if(isMobilePlatform) {
			// While the Xperia menu is open the HUD buttons are hidden, so gamepad keys are read
			// instead.
			if(_xperiaOpen) {
				// If Xperia open, use Xperia buttons
				if(buttonName=="Fire1")
					return Input.GetKeyDown("joystick button 1");
				else if(buttonName=="Jump")
					return Input.GetKeyDown("joystick button 0");
				else if(buttonName=="Fire2")
					return Input.GetKeyDown("joystick button 3");
			} else {
				if(buttonName=="Fire1")
					return fire1But.IsPressed();
				else if(buttonName=="Jump")
					return jumpBut.IsPressed();
				else if(buttonName=="Fire2")
					return fire2But.IsPressed();
			}
		} else {
			return Input.GetButtonDown(buttonName);
		}
		
		return false;
	}
	
	public virtual float GetAxis (string axisName) {
		if(isMobilePlatform) {
			// On mobile navPad must exist; the result is only ever -1, 0 or 1, never an in-between
			// value.
			NavPadState navState = navPad.GetState();
			if(axisName=="Horizontal")
				if(_xperiaOpen) {
					// If Xperia open, use Xperia buttons
					if(Input.GetKey(KeyCode.LeftArrow))
					    return -1;
					else if(Input.GetKey(KeyCode.RightArrow))
					    return 1;					
				} else {
					// Else, use touchpad
					if(navState == NavPadState.Left)
						return -1;
					else if(navState == NavPadState.Right)
						return 1;
				}
			else if(axisName=="Vertical")
				if(_xperiaOpen) {
					// If Xperia open, use Xperia buttons
					if(Input.GetKey(KeyCode.UpArrow))
						return 1;
					else if(Input.GetKey(KeyCode.DownArrow))
						return -1;
				} else {
					// Else, use touchpad
					if(navState == NavPadState.Up)
						return 1;
					else if(navState == NavPadState.Down)
						return -1;
				}
			// Default to no input
			return 0;		
		} else {
			return Input.GetAxis(axisName);
		}
	}
	
	public virtual void ResetInputAxes () {
		// On mobile there is nothing to reset here; the nav pad resets itself when no finger is
		// down.
		if(isMobilePlatform)
			return;
		
		 Input.ResetInputAxes();
	}
	
	public static bool IsMobilePlatform () {
		// Only the Android and iPhone players count as mobile; the editor and desktop players use
		// Input.
		bool isMobilePlatform = Application.platform == RuntimePlatform.Android;
		isMobilePlatform |= Application.platform == RuntimePlatform.IPhonePlayer;
		
		return isMobilePlatform;
	}
	
	//Resize and position a GUITexture control with cross platform support
	//Any GUITexture objects should call this function once in it's Awake function
	public static void ResizeAndPositionGUITexture (GUITexture guiTex) {
		// Defaults to the uniform shrink-or-grow by the smaller ratio.
		InputController.ResizeAndPositionGUITexture(guiTex, false);
	}
	
	public static void ResizeAndPositionGUITexture (GUITexture guiTex, bool scaleUp) {
		//Original coordinates based on 480 x 320 display
		//This ensures the texture will scale properly across different screen sizes
		float xOriginal = Screen.width;
		float yOriginal = Screen.height;
		
		// Example: on 800x480, xRatio is 1.667 and yRatio is 1.5. An inset at (12,20) moves to
		// (20,30); a 64x64 size becomes 106.7 square with scaleUp, or 96 square without.
		float xRatio = xOriginal / 480.0f;
		float yRatio = yOriginal / 320.0f;
		
		Rect inset = guiTex.pixelInset;
		// Position scales per axis, while size scales by a single factor so the aspect ratio is
		// kept. Each call multiplies again, so a second call compounds the scaling.
		inset.x = inset.x * xRatio;
		inset.y = inset.y * yRatio;
		if(scaleUp) {
			inset.width = inset.width * Mathf.Max(xRatio, yRatio);
			inset.height = inset.height * Mathf.Max(xRatio, yRatio);			
		} else {
			//Can scale non-uniform rectangular objects this way
			inset.width = inset.width * Mathf.Min(xRatio, yRatio);
			inset.height = inset.height * Mathf.Min(xRatio, yRatio);			
		}
		guiTex.pixelInset = inset;
	}
	
	//Used for resizing HUD Text
	public static void ResizeAndPositionGUIText (GUIText guiTex) {
		// Only apply scaling if not 480 x 320 as default asset is configured this way...
		if(Screen.width != 480 || Screen.height != 320) { 
			//Original coordinates based on 480 x 320 display
			//This ensures the GUIText will scale properly across different screen sizes
			float xOriginal = Screen.width;
			float yOriginal = Screen.height;
			
			float xRatio = xOriginal / 480.0f;
			float yRatio = yOriginal / 320.0f;
			
			Vector2 offset = guiTex.pixelOffset;
			// Both axes use the smaller ratio: on 800x480 that is 1.5, so an offset of (10,20)
			// becomes (15,30).
			offset.x = offset.x * Mathf.Min(xRatio, yRatio);
			offset.y = offset.y * Mathf.Min(xRatio, yRatio);
			guiTex.pixelOffset = offset;
		}
	}
	
	// Event used by AndroidXperiaMenuManager to disable touchpads/hud elements
	public virtual void OnXperiaOpen (bool isOpen) {
		// Visibility is touched only when the state changes, so repeated calls with the same value
		// do nothing.
		if(_xperiaOpen!=isOpen) {
			if(isOpen) {
				navPad.Hide();
				fire1But.SetActive(false);
				jumpBut.SetActive(false);
				fire2But.SetActive(false);
			} else {
				navPad.Show();
				// Fire1 always comes back; jump and fire2 return only if they were enabled before
				// or during the menu.
				fire1But.SetActive(true);			
				if(jumpEnabled)
					jumpBut.SetActive(true);
				if(fire2Enabled)
					fire2But.SetActive(true);
			}
		}
		
		_xperiaOpen=isOpen;
	}
	
	public virtual bool IsXperiaOpen () {
		return _xperiaOpen;
	}
}
