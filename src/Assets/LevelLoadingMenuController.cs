/*
 * Starts the game through the shared level controller when this loading screen's OnArrived is
 * called.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelLoadingMenuController : AbstractMenuController {
	public LevelLoadingMenuController() {
	}
	public override void OnArrived() {
		LevelController.SharedLevelController().StartGame();
	}
	public override void Main() {}
}
