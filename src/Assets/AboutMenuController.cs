/*
 * Sends the player back to the main menu when the header button is pressed on the about screen.
 */
using UnityEngine;
using System;

[Serializable]
public class AboutMenuController : AbstractMenuController {
	public Transform headerButton;
	public AboutMenuController() {
	}
	public override void OnUpdate() {
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			// The collider that is hit must be a direct child of headerButton.
			if((Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) && raycastHit.transform.parent == headerButton) {
				PlayButtonSFX();
				_stateController.SetState(MainMenuState.MainMenu);
			}
		}
	}
	public override void Main() {}
}
