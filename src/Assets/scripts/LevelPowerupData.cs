/*
 * Serializable record that places a power-up at a position; by default there is no power-up, at
 * the origin.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelPowerupData
{
	public Vector2 position;
	public PowerUpType powerup;

	public LevelPowerupData()
	{
		position = Vector2.zero;
		powerup = PowerUpType.None;
	}

	public virtual void Main()
	{
	}
}
