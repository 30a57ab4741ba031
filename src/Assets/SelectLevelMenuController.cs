/*
 * A level-select screen whose pages of level buttons slide sideways under arrow buttons. Awake
 * recolours the buttons of unlocked levels. OnUpdate eases the page container toward the current
 * page, then resolves a tap by comparing the hit collider's parent with the header, each level
 * button and the arrows. Tapping an unlocked level stores its index in LevelController and moves
 * to the loading state.
 */
using UnityEngine;
using System;

[Serializable]
public class SelectLevelMenuController : AbstractMenuController {
	public Transform headerButton;
	public Transform leftButton;
	public Transform rightButton;
	public Transform container;
	public int pageCount;
	public float offset;
	private int _currentIndex;
	public Color lockedColour;
	public Color unlockedColour;
	public Color selectedFontColour;
	public Transform[] levels;
	public SelectLevelMenuController() {
		pageCount = 2;
		offset = -25f;
	}
	public override void Awake() {
		// Page indices run from 0 to pageCount inclusive, giving 3 pages by default and 4 on
		// Android.
		if(Application.platform == RuntimePlatform.Android) pageCount = 3;
		UpdateLevelButtons();
	}
	private void UpdateLevelButtons() {
		// levels is ordered by level index, and only unlocked buttons change colour, so locked
		// ones keep their scene colours. Each button needs children named ButtonBG, ButtonFG and
		// ButtonTxt that carry renderers.
		for(int i = 0; i < levels.Length; i = i + 1) {
			Transform levelButton = levels[i];
			if(IsLevelUnlocked(i)) {
				Transform buttonBackground = levelButton.Find("ButtonBG");
				Transform buttonForeground = levelButton.Find("ButtonFG");
				Renderer backgroundRenderer = buttonBackground.GetComponentInChildren(typeof(Renderer)) as Renderer;
				backgroundRenderer.material.color = unlockedColour;
				Renderer foregroundRenderer = buttonForeground.GetComponentInChildren(typeof(Renderer)) as Renderer;
				foregroundRenderer.material.color = unlockedColour;
				Transform buttonText = levelButton.Find("ButtonTxt");
				MeshRenderer textRenderer = buttonText.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
				textRenderer.material.color = selectedFontColour;
			}
		}

	}
	public override void OnUpdate() {
		// With offset -25, page 1 targets x = -25, and the container snaps into place within 0.1
		// units.
		float targetX = _currentIndex*offset;
		float distance = container.position.x - targetX;
		if(!(Mathf.Abs(distance) >= 0.1f)) {
			distance = 0;
			Vector3 position = container.position;
			position.x = targetX;
			container.position = position;
		} else {
			Vector3 position = container.position;
			position.x = Mathf.Lerp(container.position.x, targetX, 5*Time.deltaTime);
			container.position = position;
		}
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				// Unlike the instructions screen, the header works while the pages are still
				// sliding.
				if(raycastHit.transform.parent == headerButton) {
					PlayButtonSFX();
					_stateController.SetState(MainMenuState.PlayerSelectMenu);
				}
				for(int i = 0; i < levels.Length; i = i + 1) {
					Transform levelButton = levels[i];
					// Locked levels ignore taps, so only level 0 or levels that LevelController
					// reports as unlocked change the state.
					if(raycastHit.transform.parent == levelButton && IsLevelUnlocked(i)) {
						PlayButtonSFX();
						LevelController.SharedLevelController().SetLevelIndex(i);
						_stateController.SetState(MainMenuState.LevelLoadingMenu);
					}
				}
				if(raycastHit.transform.parent == leftButton) {
					PlayButtonSFX();
					_currentIndex = _currentIndex - 1;
					if(_currentIndex < 0) _currentIndex = 0;
					if(_currentIndex == 0) leftButton.gameObject.SetActiveRecursively(false);
					if(!rightButton.gameObject.active) rightButton.gameObject.SetActiveRecursively(true);
				} else {
					if(raycastHit.transform.parent == rightButton) {
						PlayButtonSFX();
						_currentIndex = _currentIndex + 1;
						// Clamped at pageCount, where the right arrow is hidden; the left arrow
						// hides at page 0.
						if(_currentIndex > pageCount) _currentIndex = pageCount;
						if(_currentIndex == pageCount) rightButton.gameObject.SetActiveRecursively(false);
						if(!leftButton.gameObject.active) leftButton.gameObject.SetActiveRecursively(true);
					}
				}
			}
		}
	}
	public virtual bool IsLevelUnlocked(int levelIndex) {
		// Level 0 is always playable without asking LevelController.
		return (levelIndex != 0) ? LevelController.SharedLevelController().IsLevelUnlocked(levelIndex) : true;
	}
	public override void Main() {}
}
