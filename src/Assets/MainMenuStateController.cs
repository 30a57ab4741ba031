/*
 * Moves the menu camera rig between per-state waypoints and tells the active menu when it arrives.
 * SetState picks the waypoint for a MainMenuState. After an initial delay, each Update first eases
 * position to that waypoint, then eases rotation, then steps on to its nextWaypoint if there is
 * one. When movement ends, the menu for the current state gets OnArrived. Both stateWaypoints and
 * menus are indexed by the enum's integer value, so their order must match it.
 */
using UnityEngine;
using System;

[Serializable]
public class MainMenuStateController : MonoBehaviour {
	private static MainMenuStateController _instance;
	public float delay;
	public AbstractMenuController[] menus;
	public TWaypoint[] stateWaypoints;
	public float speed;
	public float rotationSpeed;
	public float moveSnapDistance;
	public float rotateSnapDistance;
	private Transform _transform;
	private MainMenuState _state;
	public TWaypoint _currentWaypoint;
	private bool _moving;
	private bool _rotating;
	public MainMenuStateController() {
		delay = 2f;
		speed = 10f;
		rotationSpeed = 5f;
		moveSnapDistance = 0.2f;
		rotateSnapDistance = 5;
		_state = MainMenuState.MainMenu;
	}
	public static MainMenuStateController SharedInstance() {
		// Falls back to a scene search when Awake has not yet set the instance.
		if(_instance == null) _instance = UnityEngine.Object.FindObjectOfType(typeof(MainMenuStateController)) as MainMenuStateController;
		return _instance;
	}
	public virtual void Awake() {
		_instance = this;
		_transform = transform;
		// Coming back from a game skips straight to the level-select waypoint and places the main
		// camera there at once.
		if(LevelController.SharedLevelController().returningFromGame) {
			LevelController.SharedLevelController().returningFromGame = false;
			_currentWaypoint = stateWaypoints[(int)MainMenuState.LevelSelectMenu];
			Camera.main.transform.position = _currentWaypoint.GetPosition();
			_state = MainMenuState.LevelSelectMenu;
		}
	}
	public virtual void Start() {
		PlayerPrefs.SetInt("_screenwidth_", Screen.width);
		PlayerPrefs.SetInt("_screenheight_", Screen.height);
	}
	public virtual MainMenuState GetState() {
		return _state;
	}
	public virtual void SetState(MainMenuState state) {
		// Snaps to the current waypoint first, so an unfinished move or turn completes before the
		// new target is taken.
		if(_currentWaypoint != null) {
			_transform.position = _currentWaypoint.GetPosition();
			_transform.localEulerAngles = _currentWaypoint.GetRotation();
		}
		_state = state;
		_currentWaypoint = stateWaypoints[(int)_state];
	}
	public virtual void Update() {
		// Nothing moves until delay seconds after the level loaded.
		if(!(Time.timeSinceLevelLoad >= delay)) return;
		if(_currentWaypoint != null) {
			bool moving = _moving;
			Vector3 position = _currentWaypoint.GetPosition();
			if(_transform.position - position != Vector3.zero) {
				// With speed 10 and a 0.02 s frame, the rig covers a fifth of the remaining gap
				// per frame and snaps once it is within moveSnapDistance.
				_transform.position = Vector3.Lerp(_transform.position, position, speed*Time.deltaTime);
				if(!((_transform.position - position).magnitude > moveSnapDistance)) {
					_transform.position = position;
					_moving = false;
				} else _moving = true;
			} else {
				_moving = false;
				Vector3 rotation = _currentWaypoint.GetRotation();
				// Rotation only starts once position matches exactly, and the angles are lerped
				// per component.
				if(_transform.localEulerAngles - rotation != Vector3.zero) {
					_transform.localEulerAngles = Vector3.Lerp(_transform.localEulerAngles, rotation, rotationSpeed*Time.deltaTime);
					if(!((_transform.localEulerAngles - rotation).magnitude > rotateSnapDistance)) {
						_transform.localEulerAngles = rotation;
						_rotating = false;
					} else _rotating = true;
				} else {
					_rotating = false;
					if(_currentWaypoint.nextWaypoint != null) _currentWaypoint = _currentWaypoint.nextWaypoint;
				}
			}
			// OnArrived fires only on the frame movement goes from true to false, not when
			// rotation finishes.
			if(moving && !_moving) menus[(int)_state].OnArrived();
		}
	}
	public virtual bool IsMoving() {
		bool result = _moving;
		if(!(result)) {
			result = _rotating;
		}
		return result;
	}
	public virtual void Main() {}
}
