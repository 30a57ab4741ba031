/*
 * One level block: its type, position and powerup, defaulting to a fixed block with none.
 */
using UnityEngine;

[System.Serializable]
public class LevelBlockData {
	
	public BlockType type = BlockType.Fixed;
	public Vector2 position = Vector2.zero;
	public PowerUpType powerup = PowerUpType.None;
}
