/*
 * Runs one level as a state machine and keeps the list of bunnies on stage. Awake caches the level
 * builder, the main camera's FollowCamera and the audio source, logs missing inspector links and
 * builds the layer masks. Start then either loads the selected map or goes straight to PrePlay.
 * Update acts per state: PrePlay fades the ambient light in and moves to Playing, Playing watches
 * for pause input, and PostPlay fades the light out and moves to GameOver, which loads a won or
 * lost scene. SetState stamps the time that both fades measure from, so each state change restarts
 * the fade clock.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class GameController : MonoBehaviour {
	/// <summary>
	/// When set, the pause input returns to the main menu instead of opening the pause menu, and
	/// onARMarkerTracked switches between Playing and Paused.
	/// </summary>
	public bool inARMode;
	public GUIText arStatusText;
	
	public PowerUp powerupPrefab;
	public ParticleEmitter switchPositionsParticleSystem;
		
	public HUDButton pauseButton;
	public GameObject pauseMenu;
	public GameObject hud;
	
	/// <summary>
	/// Update has no case for LoadingMap, so nothing happens each frame until something calls
	/// SetState.
	/// </summary>
	private GameState state = GameState.LoadingMap;
	/// <summary>
	/// Time.time of the last SetState call; FadeInLights and FadeOutLights measure elapsed time
	/// from it.
	/// </summary>
	private float stateChangeTimestamp;
	
	public Color sceneAbientLightOff = Color.black;
	public Color sceneAbientLightOn = new Color(0.23f, 0.23f, 0.23f, 1.0f);
	public float sceneLightIntensityOff;
	public float sceneLightIntensityOn = 2.5f;
	
	public AudioClip gameBGMusicAudioClip;
	private AudioSource _AudioSource;
	
	private bool _musicOn;
	private bool _sfxOn;

	private static GameController _instance;

	/// <summary>
	/// Lets the layer getters build the masks on demand if they are called before this object's
	/// Awake has run.
	/// </summary>
	private bool _setLayers;
	private LayerMask _playerLayer;
	private LayerMask _groundLayer;
	private LayerMask _gameEntitiesLayers;
	private LayerMask _gameEntitiesAndGroundLayers;
	private LayerMask _splatableLayers;
	
	/// <summary>
	/// Holds every registered bunny in registration order; GetLocalBunny, OnBunnyDied,
	/// SwitchPositions, ExplodeAllBombs and the post-play animations all walk this list, and
	/// FlushBunnies empties it.
	/// </summary>
	private UnityScript.Lang.Array _bunniesOnStage = new UnityScript.Lang.Array();
	private LevelBuilder _levelBuilder;
	private FollowCamera _cameraController;
	private Light _sceneLight;
	
	/// <summary>
	/// Set by OnXperiaOpen; while true, the Android pause check reads the hardware Pause key
	/// instead of the on-screen button.
	/// </summary>
	private bool _xperiaOpen;
	
	/// <summary>
	/// Finds the controller in the scene on first use and caches it in the static field. A
	/// destroyed Unity object compares equal to null, so after a scene change the new scene's
	/// controller is looked up again.
	/// </summary>
	public static GameController SharedGameController() {
		if (_instance == null) {
            _instance = FindObjectOfType(typeof(GameController)) as GameController;
		}
		return _instance;
	}

	public void Awake () {
		_levelBuilder = GetComponent(typeof(LevelBuilder)) as LevelBuilder;
		// Camera.main must exist when Awake runs; Update and most of SetState skip camera work
		// when this component is missing.
		_cameraController = Camera.main.GetComponent(typeof(FollowCamera)) as FollowCamera;
		_AudioSource = audio;
		
		PerformChecks();
		SetLayerMasks();
	}
	
	public void Start () {		
		//proof of concept of extensibility
		if (Application.platform == RuntimePlatform.Android) {
			gameObject.AddComponent ("XperiaController");
		}
		
		LoadMap();
	}
	
	private void PerformChecks () {
		if (pauseButton == null) {
			Debug.LogError ("GameController.pauseButton is NULL");
		}
		
		if (pauseMenu == null) {
			Debug.LogError ("GameController.pauseMenu is NULL");
		}
		
		if (hud == null) {
			Debug.LogError ("GameController.hud is NULL");
		}
	}

	[ContextMenu("AssignHUDEntities")]
	public void AssignHUDEntities () {
		GameObject pauseButtonInstance = GameObject.Find ("pause_button");
		pauseButton = (pauseButtonInstance.GetComponent (typeof(HUDButton))) as HUDButton;
		hud = GameObject.Find ("HUD");
	}

	public void Update () {
		switch (state) {
		case GameState.StartNewGame:
			break;
		case GameState.PrePlay:
			// The camera keeps updating here because FadeInLights returns true only after about
			// one second.
			if (_cameraController != null) {
				_cameraController.UpdateCamera();
			}
			
			if (FadeInLights()) {
				SetState (GameState.Playing);
			}
			
			break;
		case GameState.Playing:
			if (inARMode) {
				// Input.GetKey reports a held key, so this stays true on every frame the button is
				// held; the isLoadingLevel check stops LoadLevel from being requested again while
				// the menu scene loads.
				if (IsPauseButtonDown() && !Application.isLoadingLevel) {
					Application.LoadLevel ("MainMenuScene");
				}
			}
			else if (IsPauseButtonDown()) {
				SetState (GameState.Paused);
			}
			
			break;
		case GameState.Paused:
			// In AR mode, entering Paused does not show the pause menu, so the pause input here is
			// the way back to the main menu.
			if (inARMode && IsPauseButtonDown() && !Application.isLoadingLevel) {
				Application.LoadLevel ("MainMenuScene");
			}
			
			if (_cameraController != null) {
				_cameraController.UpdateCamera();
			}
			break;
		case GameState.PostPlay:
			if (_cameraController != null) {
				_cameraController.UpdateCamera();
			}
			
			if (FadeOutLights()) {
				SetState (GameState.GameOver);
			}
			break;
		case GameState.GameOver:
			break;
		}
	}
	
	/// <summary>
	/// Returns whether any pause input is held this frame. On Android with the Xperia state open it
	/// checks Escape, Menu, then the hardware Pause key. On Android otherwise it checks Escape,
	/// Menu, then the on-screen button. Every other platform reads only the on-screen HUD button.
	/// </summary>
	private bool IsPauseButtonDown() {
		bool pauseButtonDown;
		
		if (Application.platform == RuntimePlatform.Android) {
			if (_xperiaOpen) {
				pauseButtonDown = Input.GetKey (KeyCode.Escape);
				if (!pauseButtonDown) {
					pauseButtonDown = Input.GetKey (KeyCode.Menu);
				}
				if (!pauseButtonDown) {
					pauseButtonDown = Input.GetKey (KeyCode.Pause);
				}
			}
			else {
				pauseButtonDown = Input.GetKey (KeyCode.Escape);	
				if (!pauseButtonDown) {
					pauseButtonDown = Input.GetKey (KeyCode.Menu);
				}
				if (!pauseButtonDown) {
					pauseButtonDown = pauseButton.IsDown();	
				}
			}
		}
		else {
			pauseButtonDown = pauseButton.IsDown();
		}
		
		return pauseButtonDown;
	}

	/// <summary>
	/// Records the change time first, then runs the entry work for the new state. Entering PrePlay
	/// calls FadeInLights at zero elapsed time, which resets the ambient light to the off color. It
	/// recurses into SetState(Playing) only when the off and on colors are equal.
	/// </summary>
	public void SetState(GameState s) {
		stateChangeTimestamp = Time.time;
		state = s;

		switch (state) {
		case GameState.StartNewGame:
			_cameraController.SetState (FollowCameraState.PrePlay);
			OnStateStartNewGame();
			break;
		case GameState.PrePlay:
			// Copies the saved sound settings from LevelController; SetMusicOn also starts or
			// stops the background audio.
			SetSFXOn(LevelController.SharedLevelController().IsSFXOn());
			SetMusicOn(LevelController.SharedLevelController().IsMusicOn());
			
			if (_cameraController != null) {
				_cameraController.SetState (FollowCameraState.PrePlay);
			}
			
			if (FadeInLights()) {
				SetState (GameState.Playing);
			}
			
			break;
		case GameState.Playing:
			if (_cameraController != null) {
				_cameraController.SetState (FollowCameraState.Play);
			}
			
			pauseMenu.SetActiveRecursively (false);
			hud.SetActiveRecursively (true);
			OnStatePlaying();

			break;
		case GameState.PostPlay:
			if (_cameraController != null) {
				_cameraController.SetState (FollowCameraState.PostPlay);
			}
			
			SetBunnyPostPlayAnimation();
			break;
		case GameState.Paused:
			// In AR mode the state changes, but the HUD, the pause menu and the camera are left as
			// they are.
			if (!inARMode) {
				if (SharedGameController().IsSFXOn()) {
					AudioSource.PlayClipAtPoint (ResourceController.SharedResourceController().buttonSfx, transform.position);
				}
				
				if (_cameraController != null) {
					_cameraController.SetState (FollowCameraState.Pause);
				}
				
				hud.SetActiveRecursively (false);
				pauseMenu.SetActiveRecursively (true);
			}
			
			break;
		case GameState.GameOver:
			BunnyController localBunny = GetLocalBunny();
			
			// A missing local bunny counts as a loss.
			if (localBunny == null || !localBunny.IsAlive()) {
				Application.LoadLevel ("LevelLostScene");
			}
			else {
				Application.LoadLevel ("LevelWonScene");
			}
			break;
		}
	}
	
	/// <summary>
	/// Flips the enabled flag of every Renderer on the transform and its children, so calling it
	/// twice restores the original visibility.
	/// </summary>
	private void ToggleVisibility (Transform targetTransform) {
		Component[] renderers = targetTransform.GetComponentsInChildren (typeof(Renderer));
	
		foreach (Renderer r in renderers) {
			r.enabled = !r.enabled;
		}
	}

	public GameState GetState () {
		return state;
	}
	
	[ContextMenu("LightsOn")]
	public void LightOn () {
		RenderSettings.ambientLight = sceneAbientLightOn;
	}
	
	[ContextMenu("LightsOut")]
	public void LightsOut () {
		RenderSettings.ambientLight = sceneAbientLightOff;
	}
	
	/// <summary>
	/// Lerps the ambient color from off to on using the seconds since the last state change.
	/// Color.Lerp clamps t at 1, so the fade lasts one second; with the default colors, at 0.5
	/// seconds the ambient light is (0.115, 0.115, 0.115, 1). Returns true once the ambient color
	/// reaches the on color; the light flag is always true, so only the ambient color decides.
	/// </summary>
	private bool FadeInLights () {
		float t = Time.time - stateChangeTimestamp;
		bool ambient = false;
		bool light = true;
		
		RenderSettings.ambientLight = Color.Lerp (sceneAbientLightOff, sceneAbientLightOn, t);
		ambient = (RenderSettings.ambientLight == sceneAbientLightOn);
		
		return (ambient && light != false);
	}
	
	private bool FadeOutLights () {
		float t = Time.time - stateChangeTimestamp;
		bool ambient = false;
		bool light = true;
		
		// Scaling t by 0.25 stretches this fade to four seconds; after 2 seconds the lerp factor
		// is 0.5, halfway between the on and off colors.
		RenderSettings.ambientLight = Color.Lerp (sceneAbientLightOn, sceneAbientLightOff, t * 0.25f);
		ambient = (RenderSettings.ambientLight == sceneAbientLightOff);
		
		return (ambient && light != false);
	}
	
	private void OnStateStartNewGame() {}
	
	private void OnStatePlaying() {}
	
	/// <summary>
	/// Spawns a power-up at the given transform's position and sets its type; does nothing when no
	/// prefab is assigned.
	/// </summary>
	public void PlacePowerUp (Transform @object, PowerUpType powerup) {
		if (powerupPrefab == null) {
		 	return;
		}
		
		PowerUp powerupInstance = Instantiate (powerupPrefab, @object.position, Quaternion.identity) as PowerUp;
		powerupInstance.SetPowerUpType (powerup);
	}
	
	/// <summary>
	/// A local bunny's death ends play at once. For any other death, play ends when the number of
	/// dead non-local bunnies equals the list size minus one. For example, with one local bunny and
	/// three others, all three others must be dead.
	/// </summary>
	public void OnBunnyDied (BunnyController bunny) {
		if (bunny.bunnyMode == BunnyMode.Local && !bunny.IsAlive()) {
			SetState (GameState.PostPlay);
		}
		else {
		
			//NOTE: sketchy way to see if all remote bunnies are dead
			int deadCount = 0;
			
			for (int i = 0; i < _bunniesOnStage.length; i++) {
				BunnyController b = _bunniesOnStage[i] as BunnyController;
				if (b.bunnyMode != BunnyMode.Local && !b.IsAlive()) { 
					deadCount++;
				}
			}
			
			if (deadCount == _bunniesOnStage.length - 1) {
				SetState (GameState.PostPlay);
			}
		}
	}
	
	/// <summary>
	/// Adds the bunny to the list before the type check, so every bunny is registered whether or
	/// not it gets recolored.
	/// </summary>
	public void RegisterBunny (BunnyController bunny) {
		_bunniesOnStage.Push (bunny);
		
		//NOTE: if this bunny's type is the same as the local bunny, swap it out
		//      necessary for local mode
		BunnyType localBunnyType = LevelController.SharedLevelController().GetBunnyType();
		if (bunny.bunnyMode == BunnyMode.NPC && bunny.GetMatController().bunnyType == localBunnyType) {
			bunny.GetMatController().SetBunnyType (BunnyType.Blue);
		}
	}
	
	/// <summary>
	/// Plays the won animation on each living bunny and the lost animation on the rest; every bunny
	/// in the list needs a BunnyAnimController.
	/// </summary>
	public void SetBunnyPostPlayAnimation () {
		for (int i = 0; i < _bunniesOnStage.length; i++) {
			BunnyController b = _bunniesOnStage[i] as BunnyController;
			BunnyAnimController bAnim = b.GetComponent(typeof(BunnyAnimController)) as BunnyAnimController;
			if (b.IsAlive()) {
				bAnim.PlayWonAnimation();
			}
			else {
				bAnim.PlayLostAnimation();
			}
		}
	}
	
	/// <summary>
	/// Returns the first bunny in Local mode, or null when none is registered.
	/// </summary>
	public BunnyController GetLocalBunny () {
		for (int i = 0; i < _bunniesOnStage.length; i++) {
			BunnyController b = _bunniesOnStage[i] as BunnyController;
			if (b.bunnyMode == BunnyMode.Local) {
				return b;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the list object itself, so any change a caller makes to it changes this controller's
	/// list.
	/// </summary>
	public UnityScript.Lang.Array GetBunniesOnStage () {
		return _bunniesOnStage;
	}
	
	public void FlushBunnies () {
		_bunniesOnStage.Clear();
	}
	
	public void ExplodeAllBombs() {
		for (int i = 0; i < _bunniesOnStage.length; i++) {
			BunnyController bunny = _bunniesOnStage[i] as BunnyController;
			bunny.DetonateDroppedBombs();
		}
	}

	/// <summary>
	/// Makes up to 50 random picks over the whole list, looking for a living bunny other than the
	/// caller. If none turns up, for example when the caller is the only one alive, nothing moves.
	/// </summary>
	public void SwitchPositions(BunnyController bunny) {
		BunnyController otherBunny = null;
		
		int attempts = 0;
		while (attempts < 50) {
			attempts++;
			int landingIndex = UnityEngine.Random.Range (0, _bunniesOnStage.length);
			BunnyController potentialLandingBunny = _bunniesOnStage[landingIndex] as BunnyController;
			
			if (potentialLandingBunny != bunny && potentialLandingBunny.IsAlive()) {
				otherBunny = potentialLandingBunny;
				break;
			}
		}
		
		if (otherBunny != null) {
			// The other bunny's pose is saved before it is overwritten, so the two bunnies trade
			// positions and rotations.
			Vector3 otherBunnyPosition = otherBunny.transform.position;
			Quaternion otherBunnyOrientation = otherBunny.transform.rotation;
			
			otherBunny.SetPositionAndOrientation (bunny.transform.position, bunny.transform.rotation);
			bunny.SetPositionAndOrientation (otherBunnyPosition, otherBunnyOrientation);
			
			if (switchPositionsParticleSystem != null) {
				// The effects spawn after the swap, so one appears at each bunny's new spot.
				Instantiate (switchPositionsParticleSystem, bunny.transform.position, Quaternion.identity);
				Instantiate (switchPositionsParticleSystem, otherBunny.transform.position, Quaternion.identity);
			}
		}
	}
	
	public bool IsMusicOn() {
		return _musicOn;
	}
	
	/// <summary>
	/// Stores the flag, passes it to LevelController, and starts or stops this object's audio
	/// source to match.
	/// </summary>
	public void SetMusicOn (bool on) {
		_musicOn = on;
		
		LevelController.SharedLevelController().SetMusicOn (_musicOn);
		
		if (_musicOn) {
			_AudioSource.Play ();
		}
		else {
			_AudioSource.Stop ();	
		}
	}
	
	public bool IsSFXOn() {
		return _sfxOn;
	}
	
	public void SetSFXOn (bool on) {
		_sfxOn = on;
		
		LevelController.SharedLevelController().SetSFXOn (_sfxOn);
	}
	
	/// <summary>
	/// Each mask sets one bit per named layer: if "Player" were layer 8, its mask value would be 1
	/// &lt;&lt; 8 = 256. Setting _setLayers at the end makes the getters skip rebuilding.
	/// </summary>
	private void SetLayerMasks () {
		_playerLayer.value = 1 << LayerMask.NameToLayer ("Player");
		_groundLayer.value = 1 << LayerMask.NameToLayer ("GroundEntity");
		_gameEntitiesLayers.value = 1 << LayerMask.NameToLayer ("BlockEntity") | 
									1 << LayerMask.NameToLayer ("Player") |
									1 << LayerMask.NameToLayer ("GameItems");

		_splatableLayers.value =	1 << LayerMask.NameToLayer ("GroundEntity") |
									1 << LayerMask.NameToLayer ("BlockEntity");
		
		_gameEntitiesAndGroundLayers.value = 	1 << LayerMask.NameToLayer ("BlockEntity") | 
												1 << LayerMask.NameToLayer ("GroundEntity") |
												1 << LayerMask.NameToLayer ("GameItems");
												
		_setLayers = true;							
	}
	
	/// <summary>
	/// Each getter builds all the masks on first use if Awake has not run yet.
	/// </summary>
	public LayerMask GetPlayerLayer() {
		if (!_setLayers) {
			SetLayerMasks();
		}
		return _playerLayer;
	}
	
	public LayerMask GetGroundLayer() {
		if (!_setLayers) {
			SetLayerMasks();
		}
		return _groundLayer;
	}
	
	public LayerMask GetGameEntitiesLayers() {
		if (!_setLayers) {
			SetLayerMasks();
		}
		return _gameEntitiesLayers;
	}
	
	public LayerMask GetSplatableLayers() {
		if (!_setLayers) {
			SetLayerMasks();
		}
		return _splatableLayers;
	}
	
	public LayerMask GetGameEntitiesAndGroundLayers() {
		if (!_setLayers) {
			SetLayerMasks();
		}
		return _gameEntitiesAndGroundLayers;
	}
	
	/// <summary>
	/// With no level selected, map loading is skipped and the game enters PrePlay directly.
	/// Otherwise it stays in LoadingMap while the level builder loads the selected level.
	/// </summary>
	private void LoadMap() {
		if (!LevelController.SharedLevelController().IsLevelSelected()) {
			SetState (GameState.PrePlay);
			return;
		}
		
		SetState (GameState.LoadingMap);
		LevelController levelController = LevelController.SharedLevelController();
		_levelBuilder.LoadMap (levelController.GetSelectedLevel());
	}
	
	/// <summary>
	/// Ignored outside AR mode. Losing the marker pauses the game unless it is in PostPlay. Finding
	/// the marker again resumes play unless the game is in PostPlay or GameOver, so a finished
	/// round is not restarted.
	/// </summary>
	public void onARMarkerTracked(bool tracked) {
		if (!inARMode) {
			return;
		}
		
		bool hasRef = (arStatusText != null);
		
		if (tracked) {

			if (hasRef) {
				arStatusText.active = false;
			}
			
			if (state != GameState.GameOver && state != GameState.PostPlay) {
				SetState (GameState.Playing);
			}
		}
		else {
			if (hasRef) {
				arStatusText.active = true;
			}
			if (state != GameState.PostPlay) {
				SetState (GameState.Paused);
			}
		}
	}
	
	/// <summary>
	/// Hides the on-screen pause button while open; IsPauseButtonDown then reads hardware keys
	/// only.
	/// </summary>
	public void OnXperiaOpen(bool isOpen) {
		_xperiaOpen = isOpen;
		if (_xperiaOpen) {
			pauseButton.SetActive(false);
		}
		else {
			pauseButton.SetActive(true);
		}
	}
}
