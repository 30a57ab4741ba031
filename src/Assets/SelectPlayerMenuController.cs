/*
 * A character picker that turns a platform in 90 degree steps to show one of four bunnies and
 * names the one facing forward. A tap is resolved against the arrow, back and next buttons or an
 * object named Bunny. Choosing stores the BunnyType that matches the target angle in
 * LevelController and moves to level select. The platform eases toward the target angle every
 * frame, whether or not a tap happened.
 */
using UnityEngine;
using System;

[Serializable]
public class SelectPlayerMenuController : AbstractMenuController {
	public Transform leftButton;
	public Transform rightButton;
	public Transform backButton;
	public Transform nextButton;
	public Transform bunnyPlatform;
	public TextMesh bunnyName;
	public float bunnyPlatformSpeed;
	/// <summary>
	/// Target yaw in degrees: 90, 180 and 270 map to Pink, Yellow and Green, and any other value
	/// maps to Blue.
	/// </summary>
	private float _bunnyPlatformTargetRotation;
	public SelectPlayerMenuController() {
		bunnyPlatformSpeed = 10;
	}
	public override void OnUpdate() {
		if(SetTouch()) {
			bool rotated = false;
			RaycastHit raycastHit = default(RaycastHit);
			if(Physics.Raycast(Camera.main.ScreenPointToRay(_touchPoint), out raycastHit, float.PositiveInfinity)) {
				if(raycastHit.transform.parent == leftButton) {
					PlayButtonSFX();
					_bunnyPlatformTargetRotation -= 90;
					rotated = true;
				} else {
					if(raycastHit.transform.parent == rightButton) {
						PlayButtonSFX();
						_bunnyPlatformTargetRotation += 90;
						rotated = true;
					} else {
						if(raycastHit.transform.parent == backButton) {
							PlayButtonSFX();
							_stateController.SetState(MainMenuState.MainMenu);
						} else {
							if(raycastHit.transform.parent == nextButton || raycastHit.transform.name == "Bunny") {
								PlayButtonSFX();
								BunnyType bunnyType = BunnyType.Blue;
								// Uses the target angle rather than the platform's current yaw, so
								// a choice made mid-turn takes the bunny being turned to.
								if(_bunnyPlatformTargetRotation == 90) {
									bunnyType = BunnyType.Pink;
								} else {
									if(_bunnyPlatformTargetRotation == 180) {
										bunnyType = BunnyType.Yellow;
									} else {
										if(_bunnyPlatformTargetRotation == 270) {
											bunnyType = BunnyType.Green;
										}
									}
								}
								LevelController.SharedLevelController().SetBunnyType(bunnyType);
								_stateController.SetState(MainMenuState.LevelSelectMenu);
							}
						}
					}
				}
				if(rotated) {
					// Keeps the target within 0 to 360. For example, 0 minus 90 gives -90, which
					// becomes 270 (Green); 270 plus 90 stays 360 and reads as Blue; 360 plus 90
					// becomes 90.
					if(!(_bunnyPlatformTargetRotation <= 360)) {
						_bunnyPlatformTargetRotation = _bunnyPlatformTargetRotation%360;
					} else {
						if(!(_bunnyPlatformTargetRotation >= 0)) {
							_bunnyPlatformTargetRotation = _bunnyPlatformTargetRotation + 360;
						}
					}
					if(_bunnyPlatformTargetRotation == 90) {
						bunnyName.text = "PINK";
					} else {
						if(_bunnyPlatformTargetRotation == 180) {
							bunnyName.text = "YELLOW";
						} else {
							if(_bunnyPlatformTargetRotation == 270) {
								bunnyName.text = "GREEN";
							} else {
								bunnyName.text = "BLUE";
							}
						}
					}
				}
			}
		}
		if(_bunnyPlatformTargetRotation != bunnyPlatform.eulerAngles.y) {
			Vector3 eulerAngles = bunnyPlatform.eulerAngles;
			// LerpAngle takes the shorter way around, and the yaw snaps to the target once it is
			// within 0.1 degrees.
			eulerAngles.y = Mathf.LerpAngle(bunnyPlatform.eulerAngles.y, _bunnyPlatformTargetRotation, bunnyPlatformSpeed*Time.deltaTime);
			bunnyPlatform.eulerAngles = eulerAngles;
			if(!(Mathf.Abs(_bunnyPlatformTargetRotation - bunnyPlatform.eulerAngles.y) >= 0.1f)) {
				eulerAngles = bunnyPlatform.eulerAngles;
				eulerAngles.y = _bunnyPlatformTargetRotation;
				bunnyPlatform.eulerAngles = eulerAngles;
			}
		}
	}
	public override void Main() {}
}
