/*
 * Serializable record of one ground tile, holding its position and whether it can be destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelGroundTileData
{
	public Boolean destructable;
	public Vector2 position;

	public LevelGroundTileData()
	{
		position = Vector2.zero;
	}

	public virtual void Main()
	{
	}
}
