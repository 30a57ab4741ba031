/*
 * Shared constants: two downward float values, and string names for tags, layers and object
 * groups.
 */
using System;

[Serializable]
public class Constants {
	/// <summary>
	/// These are readonly rather than const, so they are read at runtime instead of being copied
	/// into callers.
	/// </summary>
	public static readonly float GRAVITY = -0.8f;
	public static readonly float TERMINAL_VELOCITY = -0.8f;
	
	public const String TAG_POWER_UP = "PowerUp";
	public const String TAG_DESTRUCTIBLE_BLOCK = "DestructibleBlock";
	public const String TAG_FIXED_BLOCK = "FixedBlock";
	public const String TAG_EASTER_EGG_BOMB = "EasterEggBomb";
	
	public const String LAYER_PLAYER = "Player";
	public const String BACKGROUND_PLAYER = "BackgroundLayer";
	
	public const String GAME_ITEMS = "GameItems";
	public const String GROUND_ENTITY = "GroundEntity";
	public const String BLOCK_ENTITY = "BlockEntity";
}
