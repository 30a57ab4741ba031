/*
 * Base class for menu screens. Update calls the subclass's OnUpdate only while the shared state
 * controller is in this screen's state and not moving. SetTouch turns mouse or touch input into
 * one-shot presses, each with a screen point.
 */
using UnityEngine;
using System;

[Serializable]
public class AbstractMenuController : MonoBehaviour {
	public MainMenuState myState;
	public AudioClip buttonSfx;
	protected MainMenuStateController _stateController;
	protected bool _usingTouch;
	protected bool _touchDown;
	protected Vector2 _touchPoint;
	public AbstractMenuController() {
		_touchPoint = Vector2.zero;
	}
	public virtual void Awake() {}
	public virtual void Start() {
		_stateController = MainMenuStateController.SharedInstance();
		_usingTouch = InputController.IsMobilePlatform();
	}
	public virtual void OnEnable() {
		_touchDown = false;
	}
	public virtual void OnArrived() {}
	public virtual void Update() {
		// The controller is null until Start runs, so nothing happens before then.
		if(_stateController == null) return;
		if(_stateController.GetState() == myState && !_stateController.IsMoving()) OnUpdate();
	}
	public virtual void OnUpdate() {}
	public virtual void PlayButtonSFX() {
		if((LevelController.SharedLevelController().IsSFXOn() && !(buttonSfx == null))) AudioSource.PlayClipAtPoint(buttonSfx, transform.position, 1f);
	}
	/// <summary>
	/// Returns true only on the frame a press begins. While the press is held it returns false, and
	/// _touchDown clears only after all touches or the left button are released, so each press
	/// triggers at most one action.
	/// </summary>
	public virtual bool SetTouch() {
		bool result = false;
		// The point stays zero unless a press began this frame.
		_touchPoint.x = 0;
		_touchPoint.y = 0;
		if(_touchDown) {
			if(_usingTouch) {
				if(Input.touchCount == 0) _touchDown = false;
			} else {
				if(!Input.GetMouseButton(0)) _touchDown = false;
			}
		} else {
			if(_usingTouch) {
				if(Input.touchCount > 0) {
					result = true;
					_touchDown = true;
					Touch touch = Input.GetTouch(0);
					_touchPoint = touch.position;
				}
			} else {
				if((Input.GetMouseButton(0))) {
					result = true;
					_touchDown = true;
					_touchPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				}
			}
		}
		return result;
	}
	public virtual void Main() {}
}
