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
		if(Application.platform == RuntimePlatform.Android) pageCount = 3;
		UpdateLevelButtons();
	}
	private void UpdateLevelButtons() {
		for(int i = 0; i < levels.Length; i = i + 1) {
			Transform transform = levels[i];
			if(IsLevelUnlocked(i)) {
				Transform transform2 = transform.Find("ButtonBG");
				Transform transform3 = transform.Find("ButtonFG");
				Renderer renderer = transform2.GetComponentInChildren(typeof(Renderer)) as Renderer;
				renderer.material.color = unlockedColour;
				Renderer renderer2 = transform3.GetComponentInChildren(typeof(Renderer)) as Renderer;
				renderer2.material.color = unlockedColour;
				Transform transform4 = transform.Find("ButtonTxt");
				MeshRenderer meshRenderer3 = transform4.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
				meshRenderer3.material.color = selectedFontColour;
			}
		}

	}
	public override void OnUpdate() {
		float num = _currentIndex*offset;
		float num2 = container.position.x - num;
		if(!(Mathf.Abs(num2) >= 0.1f)) {
			num2 = 0;
			float num3 = num;
			Vector3 position = container.position;
			position.x = num3;
			container.position = position;
		} else {
			float num4 = Mathf.Lerp(container.position.x, num, 5*Time.deltaTime);
			Vector3 position2 = container.position;
			position2.x = num4;
			container.position = position2;
		}
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				if(raycastHit.transform.parent == headerButton) {
					PlayButtonSFX();
					_stateController.SetState(MainMenuState.PlayerSelectMenu);
				}
				for(int i = 0; i < levels.Length; i = i + 1) {
					Transform transform = levels[i];
					if(raycastHit.transform.parent == transform && IsLevelUnlocked(i)) {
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
						if(_currentIndex > pageCount) _currentIndex = pageCount;
						if(_currentIndex == pageCount) rightButton.gameObject.SetActiveRecursively(false);
						if(!leftButton.gameObject.active) leftButton.gameObject.SetActiveRecursively(true);
					}
				}
			}
		}
	}
	public virtual bool IsLevelUnlocked(int levelIndex) {
		return (levelIndex != 0) ? LevelController.SharedLevelController().IsLevelUnlocked(levelIndex) : true;
	}
	public override void Main() {}
}
