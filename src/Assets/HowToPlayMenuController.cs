/*
 * Slides a row of instruction pages sideways to the page chosen with the left and right arrow
 * buttons, and returns to the main menu through the header button. Each frame, OnUpdate first
 * eases the container toward the current page. It then resolves a tap with a raycast from the
 * touch point, matching the hit collider's parent against the buttons.
 */
using UnityEngine;
using System;

[Serializable]
public class HowToPlayMenuController : AbstractMenuController {
	public Transform headerButton;
	public Transform leftButton;
	public Transform rightButton;
	public Transform instructionsContainer;
	public float offset;
	private int _currentIndex;
	public HowToPlayMenuController() {
		offset = -25f;
	}
	public override void OnUpdate() {
		// Page n sits at x = n*offset, so with the default offset of -25, page 2 targets x = -50.
		float targetX = _currentIndex*offset;
		float distance = instructionsContainer.position.x - targetX;
		// Within 0.1 units the container snaps into place and distance is set to zero, which marks
		// it as settled for the header check below.
		if(!(Mathf.Abs(distance) >= 0.1f)) {
			distance = 0;
			Vector3 position = instructionsContainer.position;
			position.x = targetX;
			instructionsContainer.position = position;
		} else {
			Vector3 position = instructionsContainer.position;
			position.x = Mathf.Lerp(instructionsContainer.position.x, targetX, 5*Time.deltaTime);
			instructionsContainer.position = position;
		}
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				// The header button only responds once the slide has settled.
				if(raycastHit.transform.parent == headerButton && distance == 0) {
					PlayButtonSFX();
					_stateController.SetState(MainMenuState.MainMenu);
				} else {
					if(raycastHit.transform.parent == leftButton) {
						PlayButtonSFX();
						_currentIndex = _currentIndex - 1;
						if(_currentIndex < 0) _currentIndex = 0;
						if(_currentIndex == 0) leftButton.gameObject.SetActiveRecursively(false);
						if(!rightButton.gameObject.active) rightButton.gameObject.SetActiveRecursively(true);
					} else {
						if(raycastHit.transform.parent == rightButton) {
							PlayButtonSFX();
							// The last page index is 5, or 6 on Android, giving six or seven
							// pages.
							int lastIndex = 5;
							if(Application.platform == RuntimePlatform.Android) lastIndex = 6;
							_currentIndex = _currentIndex + 1;
							if(_currentIndex > lastIndex) _currentIndex = lastIndex;
							if(_currentIndex == lastIndex) rightButton.gameObject.SetActiveRecursively(false);
							if(!leftButton.gameObject.active) leftButton.gameObject.SetActiveRecursively(true);
						}
					}
				}
			}
		}
	}
	public override void Main() {}
}
