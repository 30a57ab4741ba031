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
		float num = _currentIndex*offset;
		float num2 = instructionsContainer.position.x - num;
		if(!(Mathf.Abs(num2) >= 0.1f)) {
			num2 = 0;
			float num3 = num;
			Vector3 position = instructionsContainer.position;
			position.x = num3;
			instructionsContainer.position = position;
		} else {
			float num4 = Mathf.Lerp(instructionsContainer.position.x, num, 5*Time.deltaTime);
			Vector3 position2 = instructionsContainer.position;
			position2.x = num4;
			instructionsContainer.position = position2;
		}
		if(SetTouch()) {
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				if(raycastHit.transform.parent == headerButton && num2 == 0) {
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
							int num5 = 5;
							if(Application.platform == RuntimePlatform.Android) num5 = 6;
							_currentIndex = _currentIndex + 1;
							if(_currentIndex > num5) _currentIndex = num5;
							if(_currentIndex == num5) rightButton.gameObject.SetActiveRecursively(false);
							if(!leftButton.gameObject.active) leftButton.gameObject.SetActiveRecursively(true);
						}
					}
				}
			}
		}
	}
	public override void Main() {}
}
