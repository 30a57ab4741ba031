/*
 * Serializable per-player level setup; the defaults are a red, Grey, NPC bunny at the origin.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelPlayerData
{
	public Int32 index;
	public Color colour;
	public Vector2 position;
	public BunnyMode mode;
	public BunnyType type;

	public LevelPlayerData()
	{
		colour = Color.red;
		position = Vector2.zero;
		mode = BunnyMode.NPC;
		type = BunnyType.Grey;
	}

	public virtual void Main()
	{
	}
}
