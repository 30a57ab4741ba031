/*
 * Plays an explosion sound and hands off two particle emitters, which it finds by child name in
 * Awake. Start detaches the children and then destroys this root, so the particle systems go on
 * after it is gone. The setters change both emitters. They are called right after Instantiate,
 * before Start runs. The getters each read only one emitter, energy from X and size from Z.
 */
using UnityEngine;

[System.Serializable]
public class EasterEggBombExplosion : MonoBehaviour {
	
	public AudioClip explosionAudioClip;
	
	private ParticleEmitter _particleEmitterX;
	private ParticleEmitter _particleEmitterZ;
	
	public virtual void Awake () {
		
		Transform systemX = transform.Find("ParticleSystemX");
		if (systemX != null) _particleEmitterX = (ParticleEmitter)systemX.GetComponent(typeof(ParticleEmitter));
		
		Transform systemZ = transform.Find("ParticleSystemZ");
		if (systemZ != null) _particleEmitterZ = (ParticleEmitter)systemZ.GetComponent(typeof(ParticleEmitter));
		
	}
	
	public virtual void Start () {
		
		if (GameController.SharedGameController().IsSFXOn()) {
			if (explosionAudioClip != null) {
				AudioSource.PlayClipAtPoint(explosionAudioClip, transform.position, 0.5f);
			}
		}
		
		// Detaching before Destroy keeps the particle children from being destroyed with this
		// object.
		transform.DetachChildren();
		
		Destroy(gameObject);
		
	}
	
	public virtual void SetExplosionEnergy ( float energy ) {
		// The chained assignment sets min and max to the same value, so every particle lives for
		// exactly this energy.
		_particleEmitterX.minEnergy = _particleEmitterX.maxEnergy = energy;
		_particleEmitterZ.minEnergy = _particleEmitterZ.maxEnergy = energy;
	}
	
	public virtual float GetExplositionEnergy () {
		return _particleEmitterX.maxEnergy;
	}
	
	public virtual void SetExplosionSpeed ( float speed ) {
		
		// Each emitter only gets its own axis; the other random velocity parts stay unchanged.
		Vector3 velocityX = _particleEmitterX.rndVelocity;
		velocityX.x = speed;
		_particleEmitterX.rndVelocity = velocityX;
		
		Vector3 velocityZ = _particleEmitterZ.rndVelocity;
		velocityZ.z = speed;
		_particleEmitterZ.rndVelocity = velocityZ;
		
	}
	
	public virtual void SetExplosionSize ( float size ) {
		
		// default sizes are 0.3 and 0.15
		_particleEmitterX.minSize = _particleEmitterZ.minSize = size * .5f;
		// The minimum size is half of the maximum; for example, 0.45 gives sizes from 0.225 to
		// 0.45.
		_particleEmitterX.maxSize = _particleEmitterZ.maxSize = size;
		
	}
	
	public virtual float GetExplosionSize () {
		return _particleEmitterZ.maxSize;
	}

}
