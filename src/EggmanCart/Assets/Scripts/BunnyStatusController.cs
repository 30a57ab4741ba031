/*
 * Tracks a bunny's health and drives what happens on hits, death and respawn, sending its health
 * and a per-type tint to an optional status display. Awake caches the required sibling components
 * and records the starting pose. ApplyDamage clamps health at zero, then either plays the hit
 * animation or runs Die. Die notifies the game controller and disables the bunny three seconds
 * later. Respawn resets health and restores the recorded pose.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof(BunnyAnimController))]
[RequireComponent (typeof(BunnyController))]
[RequireComponent (typeof (BunnyMatController))]
public class BunnyStatusController : MonoBehaviour {

	public AudioClip	dieSfxAudioClip;
	public int 			maxHealth = 10;
	public float 		waitTimeForRespawn = 0.5f;
	public BunnyStatus	bunnyStatus;

	private	BunnyAnimController	_animController;
	private BunnyController		_controller;
	private BunnyMatController	_matController;
	private Transform			_transform;
	private int 				_currentHealth;
	private Vector3 			_orgPosition = Vector3.zero;
	private Quaternion 			_orgRotation;

	// Use this for initialization
	public void Awake() {
		_currentHealth = maxHealth;
		_transform = transform;
		_animController = _transform.GetComponent (typeof (BunnyAnimController)) as BunnyAnimController;
		_controller		= _transform.GetComponent (typeof (BunnyController)) as BunnyController;
		_matController	= _transform.GetComponent (typeof (BunnyMatController)) as BunnyMatController;
		// Respawn reuses this starting pose, so later moves never change where the bunny returns.
		_orgPosition	= _transform.position;
		_orgRotation	= _transform.rotation;
		_controller.SetPositionAndOrientation (_orgPosition, _orgRotation);
	}

	public void Start() {
		SetupBunnyStatus ();
	}

	public void ApplyDamage(int damage) {
		// Damage after death is ignored, so Die runs once until Reboot refills health. Example:
		// health 3 and damage 5 gives -2, which is clamped to 0 and triggers Die.
		if (_currentHealth > 0) {
			_currentHealth -= damage;
			if (_currentHealth <= 0) {
				_currentHealth = 0;
				Die ();
			} else {
				Hit ();
			}
			UpdateBunnyStatus ();
		}
	}

	public void Hit() {
		_animController.PlayHitAnimation ();
	}

	public void Die() {
		_controller.OnDie ();
		_animController.PlayDieAnimation ();
		if (GameController.SharedGameController ().IsSFXOn () && dieSfxAudioClip != null) {
			AudioSource.PlayClipAtPoint (dieSfxAudioClip, transform.position, 1);
		}
		GameController.SharedGameController ().OnBunnyDied (_controller);
		StartCoroutine (DisableBunny ());
	}

	private IEnumerator DisableBunny() {
		// The bunny stays active for three seconds after death before being disabled.
		yield return new WaitForSeconds (3);
		_controller.DisableBunny ();
	}

	public bool IsAlive() {
		return _currentHealth > 0;
	}

	/// <summary>
	/// Controller state and health reset at once; the pose is restored only after
	/// waitTimeForRespawn seconds.
	/// </summary>
	public IEnumerator Respawn() {
		Reboot ();
		yield return new WaitForSeconds(waitTimeForRespawn);
		_controller.SetPositionAndOrientation (_orgPosition, _orgRotation);
	}

	public void Reboot() {
		_controller.Reboot ();
		_currentHealth = maxHealth;
		UpdateBunnyStatus ();
	}

	public void OnDeadZoneHit() {
		StartCoroutine (Respawn ());
	}

	public void SetupBunnyStatus() {
		// Without a status display, no colour or health is shown.
		if (bunnyStatus == null) {
			return;
		}
		// The alpha of 0.4 makes the tint translucent; any type not listed below keeps RGB at
		// zero.
		Color colour = new Color();
		colour.a = 0.4f;
		switch(_matController.bunnyType) {
		case BunnyType.Blue:
			colour.r = 0.67f;
			colour.g = 0.77f;
			colour.b = 0.86f;
			break;
		case BunnyType.Green:
			colour.r = 0.53f;
			colour.g = 0.90f;
			colour.b = 0.49f;
			break;
		case BunnyType.Pink:
			colour.r = 0.98f;
			colour.g = 0.73f;
			colour.b = 0.98f;
			break;
		case BunnyType.Yellow:
			colour.r = 0.94f;
			colour.g = 0.94f;
			colour.b = 0.54f;
			break;
		case BunnyType.Grey:
			colour.r = 0.88f;
			colour.g = 0.88f;
			colour.b = 0.88f;
			break;
		case BunnyType.Army:
			colour.r = 0.30f;
			colour.g = 0.30f;
			colour.b = 0.30f;
			break;
		}
		bunnyStatus.SetColour(colour);
		UpdateBunnyStatus ();
	}

	public void UpdateBunnyStatus() {
		if (bunnyStatus == null) {
			return;
		}
		bunnyStatus.SetHealth (_currentHealth, maxHealth);
	}
	
	public void Main () {		
	}

}
