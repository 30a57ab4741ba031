/*
 * Routes presses on the main menu. A ray cast from the press point chooses arcade, settings or
 * about by the parent of the collider it hits, then plays the click sound and switches the shared
 * state.
 */
using UnityEngine;
using System;

[Serializable]
public class MainMenuController : AbstractMenuController {
	public Transform arcadeButton;
	public Transform settingsButton;
	public Transform aboutButton;
	public MainMenuController() {
	}
	public override void OnUpdate() {
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				if(raycastHit.transform.parent == arcadeButton) {
					PlayButtonSFX();
					_stateController.SetState(MainMenuState.PlayerSelectMenu);
				} else {
					if(raycastHit.transform.parent == settingsButton) {
						PlayButtonSFX();
						// The settings button leads to the how-to-play state.
						_stateController.SetState(MainMenuState.HowToPlayMenu);
					} else {
						if(raycastHit.transform.parent == aboutButton) {
							PlayButtonSFX();
							_stateController.SetState(MainMenuState.AboutMenu);
						}
					}
				}
			}
		}
	}
	public override void Main() {}
}
