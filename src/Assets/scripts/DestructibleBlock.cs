/*
 * ApplyDamage subtracts health and, once health reaches zero, places any power-up through the
 * GameController and destroys the block, ignoring later hits.
 */
using UnityEngine;

[System.Serializable]
public class DestructibleBlock : MonoBehaviour {
	
	public PowerUpType powerup = PowerUpType.None;
	
	public int health = 1;
	
	public virtual void Awake () {
	}
	
	public virtual void Start () {
	}
	
	public virtual void ApplyDamage(int damage) {
		
		if (health <= 0) return; // already exploded
		
		health -= damage;
		
		if (health <= 0) {
			
			if (powerup != PowerUpType.None)
				GameController.SharedGameController().PlacePowerUp(transform, powerup);
			
			Destroy(gameObject);
		}
		
	}
	
}
