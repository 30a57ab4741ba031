/*
 * Holds one power-up's type and duration, starts its timer when it is collected, and reports
 * whether it is still running.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerUpEntry {
	public PowerUpType powerup;
	public float powerupTime;
	private float activedTimestamp;
	public PowerUpEntry(PowerUpType type) {
		// The default is 5 seconds; only SpeedUp and SlowDown change it, to 3.
		powerupTime = 5f;
		powerup = type;
		switch (type) {
			case PowerUpType.SwitchPositions: {
				break;
			}
			case PowerUpType.Eggxploder: {
				powerupTime = 5f;
				break;
			}
			case PowerUpType.IncrementBombs: {
				break;
			}
			case PowerUpType.DeincrementBombs: {
				break;
			}
			case PowerUpType.SpeedUp: {
				powerupTime = 3f;
				break;
			}
			case PowerUpType.SlowDown: {
				powerupTime = 3f;
				break;
			}
			case PowerUpType.Jump: {
				break;
			}
			case PowerUpType.Ghost: {
				powerupTime = 5f;
				break;
			}
			case PowerUpType.ExplosiveSpeech: {
				powerupTime = 5f;
				break;
			}
			case PowerUpType.EggsPloder: {
				break;
			}
			default: {
				break;
			}
		}
	}
	public virtual void OnCollected() {
		activedTimestamp = Time.time;
	}
	public virtual bool IsActive() {
		// A zero timestamp means the entry was never collected, so it is inactive until
		// OnCollected runs.
		bool result = (!(activedTimestamp == 0));
		if(result) {
			// For example, collected at 10s with a 3s duration, it is active until 13s.
			result = (!(Time.time - activedTimestamp >= powerupTime));
		}
		return result;
	}
	public virtual void Main() {}
}
