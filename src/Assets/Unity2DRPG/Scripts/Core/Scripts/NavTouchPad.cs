using UnityEngine;

/// <summary>
/// Four-direction touch pad: a knob (guiTouchTex) follows the latched finger inside guiBoundary,
/// and the direction is chosen by the larger axis of the offset from the pad centre.
/// </summary>
[RequireComponent (typeof(GUITexture))]
[System.Serializable]
public class NavTouchPad : TouchPad {
	
	public Texture2D[] navTextures;
	private NavPadState state =  NavPadState.Idle;
	
	public GUITexture guiTouchTex;
	public Texture guiTouchUpTex;
	public Texture guiTouchDownTex;
	public Rect guiTouchRect;
	private Vector2 guiTouchRestingPos;
	
	private Rect guiTouchZone;
	private Vector2 guiTouchOffset;
	
    private Rect touchZone;

    public Vector2 deadZone = Vector2.zero;
    public bool normalize = false;
    
    public Vector2 position;

    public int tapCount;

    private float tapTimeWindow;
    private float fingerDownTime;
    private float firstDeltaTime = 0.5f;

    private GUITexture gui;
    private Rect defaultRect;
    private Boundary guiBoundary = new Boundary();
    private Vector2 guiCenter;
	private bool _started;
	
	public virtual void Start() {
        gui = GetComponent(typeof(GUITexture)) as GUITexture;
		
		// Scale up Nav Touchpad
		InputController.ResizeAndPositionGUITexture(gui, true);
		InputController.ResizeAndPositionGUITexture(guiTouchTex, true);
		
        defaultRect = gui.pixelInset;
		guiTouchZone = defaultRect;
		
        if (gui.texture) {
            touchZone = gui.pixelInset;
        }
		
        // Example: a pad inset of (20,20,100,100) gives an offset of (50,50) and a centre of
        // (70,70).
        guiTouchOffset.x = defaultRect.width * 0.5f;
        guiTouchOffset.y = defaultRect.height * 0.5f;
		
        guiCenter.x = defaultRect.x + guiTouchOffset.x;
        guiCenter.y = defaultRect.y + guiTouchOffset.y;
		
        // With that example, the bounds start at x -30..70, and they are applied to the touch
        // position minus the half pad size.
        guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
        guiBoundary.max.x = (defaultRect.x + guiTouchOffset.x);
        guiBoundary.min.y = (defaultRect.y - guiTouchOffset.y);
        guiBoundary.max.y = (defaultRect.y + guiTouchOffset.y);
		
		// Only adjust nav boundaries if the touchpad's texture is setup
		if(guiTouchTex) {
			// With a 40x40 knob, the example x bounds become 10..50.
			guiBoundary.min.x = guiBoundary.min.x + (guiTouchTex.GetScreenRect().width);
			guiBoundary.min.y = guiBoundary.min.y + (guiTouchTex.GetScreenRect().height);
			guiBoundary.max.x = guiBoundary.max.x - (guiTouchTex.GetScreenRect().width * 0.5f);
			guiBoundary.max.y = guiBoundary.max.y - (guiTouchTex.GetScreenRect().height * 0.5f);
			
			// Store nav texture screen coordinates and up state
			guiTouchRect = new Rect(guiTouchTex.GetScreenRect().x, guiTouchTex.GetScreenRect().y, guiTouchTex.GetScreenRect().width, guiTouchTex.GetScreenRect().height);
			
			if(guiTouchUpTex == null)
				guiTouchUpTex = guiTouchTex.texture;
			
			guiTouchRestingPos = new Vector2();
			// The knob rests centred on the pad: 20 + (100 - 40) / 2 = 50 on each axis in the
			// example.
			guiTouchRestingPos.x = defaultRect.x + ((defaultRect.width - guiTouchTex.GetScreenRect().width) * 0.5f);
			guiTouchRestingPos.y = defaultRect.y + ((defaultRect.height - guiTouchTex.GetScreenRect().height) * 0.5f);
			
		}
		
		// OnEnable can run before Start on first activation, while gui and defaultRect are still
		// unset; this flag gates it.
		_started=true;
    }


    public virtual void Show ()
    {
        gameObject.active = true;
        TouchPad.enumeratedTouchpads = true;
        guiTexture.enabled = true;
        guiTouchTex.enabled = true;
    }

    public virtual void Hide ()
    {
        Disable();
        guiTexture.enabled = false;
        guiTouchTex.enabled = false;
    }

    public virtual void Disable ()
    {
        gameObject.active = false;
        // Clearing the shared flag makes the next Update enumerate the touchpads again.
        TouchPad.enumeratedTouchpads = false;
    }

    public virtual void OnEnable() {
    	if(!_started)
			return;
			
    	ResetTouchPad();
    }

    public override void ResetTouchPad ()
    {
        base.ResetTouchPad();
        
        // Reset on screen arrows
        gui.pixelInset = defaultRect;

        // -1 means no finger is latched, so the next touch on the knob latches as a new finger.
        lastFingerId = -1;
        
        // Reset position to resting position (do not interpolate)
        position = Vector2.zero;
        
        SetState(NavPadState.Idle);
		
        // Smooth nav buttons to resting positiong and up state
        if(guiTouchTex) {
			// ResetTouchPad runs every frame with no touches, so the knob eases back: at 60 fps
			// each call covers about 1/6 of the remaining distance. Below 10 fps t reaches 1 and
			// it snaps.
			float lerpX = Mathf.Lerp(guiTouchTex.pixelInset.x, guiTouchRestingPos.x, Time.deltaTime * 10);
			Rect lerpRect = guiTouchTex.pixelInset;
			lerpRect.x = lerpX;
			guiTouchTex.pixelInset = lerpRect;
			
			float lerpY = Mathf.Lerp(guiTouchTex.pixelInset.y, guiTouchRestingPos.y, Time.deltaTime * 10);
			lerpRect = guiTouchTex.pixelInset;
			lerpRect.y = lerpY;
			guiTouchTex.pixelInset = lerpRect;
			
            // Reverts only if a down texture exists, since the texture is never swapped otherwise.
            if(guiTouchDownTex!=null)
	            guiTouchTex.texture = guiTouchUpTex;
        }
    }

    public virtual void Update ()
    {
        Vector2 touchPos = Vector2.zero;

        // Find referenced touchpads
        if (!enumeratedTouchpads) {
            touchpads = FindObjectsOfType(typeof(TouchPad)) as TouchPad[];
            enumeratedTouchpads = true;
        }

        int touches = Input.touchCount;
        // tapCount survives only while the tap window counts down; once it runs out the count
        // drops to 0.
        if (tapTimeWindow > 0) {
            tapTimeWindow -= Time.deltaTime;
        } else {
            tapCount = 0;
        }

		// Reset touches if no input detected
		if (touches == 0) {
			ResetTouchPad();
		} else {
			for (int fingerIndex = 0; fingerIndex < touches; fingerIndex++) {
	            Touch touch = Input.GetTouch(fingerIndex);
	            Vector2 fingerPos = touch.position - guiTouchOffset;

	            bool touchZoneHit = false;
	            bool navInputHit = false;

	            // Respond only to touches in the gui touch zone
	            if (guiTouchTex.pixelInset.Contains(touch.position))
	                touchZoneHit = true;

	            if (touchZoneHit) {
					// Any different finger touching the knob takes over from the current one.
					if (lastFingerId == -1 || lastFingerId != touch.fingerId) {
	                    // If the last finger is undetermined (first touch inside touchZone) OR the last finger differs from the current finger, reset for this new finger as it takes priority
						lastFingerId = touch.fingerId;
						fingerDownTime = Time.time;

						if (tapTimeWindow > 0) {
							tapCount++;
						} else {
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}

						// Alert other touchpads that this finger is latched
						foreach (TouchPad pad in touchpads) {
							if (pad != this) {
								pad.LatchedFinger(touch.fingerId);
							}
						}
	                }
	            }

	            // Respond to the current or most recent finger
	            if (lastFingerId == touch.fingerId) {
	                if (touch.tapCount > tapCount)  // we do this so that our own taps take priority instead of other TouchPad's.
	                    tapCount = touch.tapCount;

	                touchPos = fingerPos;

	                // Keep the touch inside the nav boundaries
	                touchPos.x = Mathf.Clamp(touchPos.x, guiBoundary.min.x, guiBoundary.max.x);
	                touchPos.y = Mathf.Clamp(touchPos.y, guiBoundary.min.y, guiBoundary.max.y);

	                // Stop tracking the finger if it was released
	                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
	                    ResetTouchPad();
	                } else {
	                    navInputHit = true;
						
	                    // Set state to pressed, relative to the pad's centre
	                    position.x = touchPos.x + guiTouchOffset.x - guiCenter.x;
	                    position.y = touchPos.y + guiTouchOffset.y - guiCenter.y;
						
						if(guiTouchTex) {
		                    // Update navigation button locations
		                    Rect touchInset = guiTouchTex.pixelInset;
		                    touchInset.x = Mathf.Clamp(fingerPos.x, guiBoundary.min.x, guiBoundary.max.x) + guiTouchTex.pixelInset.width * 0.5f;
		                    guiTouchTex.pixelInset = touchInset;
	
		                    touchInset = guiTouchTex.pixelInset;
		                    touchInset.y = Mathf.Clamp(fingerPos.y, guiBoundary.min.y, guiBoundary.max.y) + guiTouchTex.pixelInset.height * 0.5f;
		                    guiTouchTex.pixelInset = touchInset;
	                    
		                    guiTouchTex.enabled = true;
							
							// Switch rest state to down state			
							if (guiTouchTex && guiTouchDownTex!=null)
	                            guiTouchTex.texture = guiTouchDownTex;
						}						

	                    if (position.x != 0 || position.y != 0) {
							// When both axes are equal in size, Up or Down wins.
							if (Mathf.Abs(position.x) > Mathf.Abs(position.y)) {
								if (position.x < 0) {
							        SetState(NavPadState.Left);
								} else {
							        SetState(NavPadState.Right);
								}
							} else {
								if (position.y > 0) {
							        SetState(NavPadState.Up);
								} else {
							        SetState(NavPadState.Down);
								}
							}
	                    }
	                }
	            }
	        }

	        // touchPos stays zero when no touch this frame belongs to the latched finger, so the
	        // pad resets.
	        if (touchPos.x == 0 && touchPos.y == 0) {
	            ResetTouchPad();
	        }
		}
    }

	// "Getters/Setters"
	public virtual NavPadState GetState() {
		return state;
	}
	
	private void SetState(NavPadState nextState) {
		// Provide a toggle here for caller's convenience
		if(state==nextState)
			return;
		
		// Set state of nav touchpad
		state = nextState;
		// navTextures is indexed by the NavPadState value, so its order must follow the enum;
		// states past the array's end keep the current texture.
		if(navTextures!=null && (int)state < navTextures.Length)
			gui.texture = navTextures[(int)state];
	}
}
