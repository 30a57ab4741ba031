/*
 * A pickup that shows a symbol for its PowerUpType, expires after ttl seconds if ttl is positive,
 * and hands its type to a BunnyController that touches it. Awake parents it under a shared
 * container, caches child transforms by name and applies any preset type, which also starts the
 * ttl clock. A coroutine polls for expiry, while pickup or damage removes the object at once.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class PowerUp : MonoBehaviour {
	public AudioClip sfxAudioClip;
	private const float uvOffset = 0.0976f;
	/// <summary>
	/// Shared by every instance, and looked up by name only while it is still null.
	/// </summary>
	public static Transform powerupContainer;
	public PowerUpType powerupType;
	public bool rotating;
	public float rotatingSpeed;
	public float ttl;
	public ParticleEmitter pickedUpParticleSystem;
	public Transform symbolFaceTarget;
	private float _setupTimestamp;
	private Transform _transform;
	private Transform _shellTransform;
	private Transform _haloTransform;
	private Transform _symbolTransform;
	public PowerUp() {
		powerupType = PowerUpType.None;
		rotating = true;
		rotatingSpeed = 40f;
		ttl = -1;
	}
	public virtual void Awake() {
		if(powerupContainer == null) {
			GameObject gameObject = GameObject.Find("Powerups");
			if(gameObject != null) powerupContainer = gameObject.transform;
		}
		_transform = transform;
		_shellTransform = _transform.Find("PowerUpShell");
		_haloTransform = _transform.Find("Halo");
		_symbolTransform = _transform.Find("PowerUpSymbol");
		_transform.parent = powerupContainer;
		if(symbolFaceTarget == null) symbolFaceTarget = Camera.main.transform;
		// SetPowerUpType needs _symbolTransform, so it must run after the Find calls above.
		if(powerupType != PowerUpType.None) SetPowerUpType(powerupType);
		StartCoroutine(SlowUpdate());
	}
	public virtual void Start() {}
	public virtual void SetPowerUpType(PowerUpType type) {
		powerupType = type;
		Vector2 mainTextureOffset = _symbolTransform.renderer.material.mainTextureOffset;
		mainTextureOffset.x = GetSymbolTextureOffsetForPowerUpType(powerupType);
		_symbolTransform.renderer.material.mainTextureOffset = mainTextureOffset;
		// Restarts the ttl countdown each time the type is set.
		_setupTimestamp = Time.time;
	}
	/// <summary>
	/// Each listed type moves the symbol texture's x offset one uvOffset step further along. None
	/// and unlisted types fall back to 0, the same as SwitchPositions.
	/// </summary>
	private float GetSymbolTextureOffsetForPowerUpType(PowerUpType type) {
		float result = 0;
		switch (type) {
			case PowerUpType.SwitchPositions: {
				result = 0;
				break;
			}
			case PowerUpType.Eggxploder: {
				result = uvOffset;
				break;
			}
			case PowerUpType.IncrementBombs: {
				result = 0.1952f;
				break;
			}
			case PowerUpType.DeincrementBombs: {
				result = 0.2928f;
				break;
			}
			case PowerUpType.SpeedUp: {
				result = 0.3904f;
				break;
			}
			case PowerUpType.SlowDown: {
				result = 0.488f;
				break;
			}
			case PowerUpType.Jump: {
				result = 0.5856f;
				break;
			}
			case PowerUpType.Ghost: {
				result = 0.6832f;
				break;
			}
			case PowerUpType.ExplosiveSpeech: {
				result = 0.7808f;
				break;
			}
			case PowerUpType.EggsPloder: {
				result = 0.8784f;
				break;
			}
		}
		return result;
	}
	private IEnumerator SlowUpdate() {
		while((gameObject.active)) {
			// A ttl of 0 or less never expires. With ttl 10 set at time 3, the first poll at or
			// after time 13 destroys the object.
			if(!(ttl <= 0) && !(Time.time - _setupTimestamp < ttl)) {
				// Destroy takes effect at the end of the frame, so deactivating first takes the
				// object out of play immediately and ends this loop.
				gameObject.active = false;
				Destroy(gameObject);
				break;
			}
			yield return new WaitForSeconds(0.05f);
		}

	}
	public virtual void OnTriggerEnter(Collider other) {
		// Only colliders carrying a BunnyController trigger a pickup.
		BunnyController component = other.GetComponent<BunnyController>();
		if((!(component == null))) {
			OnPickedUp();
			component.onPoweredUp(powerupType);
		}
	}
	private void OnPickedUp() {
		if((!(pickedUpParticleSystem == null))) {
			UnityEngine.Object.Instantiate(pickedUpParticleSystem, _transform.position, _transform.rotation);
		}
		if(GameController.SharedGameController().IsSFXOn() && sfxAudioClip != null) AudioSource.PlayClipAtPoint(sfxAudioClip, transform.position, 1f);
		gameObject.active = false;
		Destroy(gameObject);
	}
	/// <summary>
	/// Any damage amount removes the power-up.
	/// </summary>
	public virtual void ApplyDamage(int damage) {
		gameObject.active = false;
		Destroy(gameObject);
	}
	public virtual void Main() {}
}
