/*
 * Describes one level map for serialization: grid size, mode and arrays of bunny, block, ground
 * tile and powerup entries.
 */
using UnityEngine;

[System.Serializable]
public class Level {
	public Vector2 size = Vector2.zero;
	public LevelMode mode;
	public LevelPlayerData[] bunnies;
	public LevelBlockData[] blocks;
	public LevelGroundTileData[] groundTiles;
	public LevelPowerupData[] powerups;
	
	public Level(int colCount, int rowCount, int bunnyCount, int blockCount, int groundTileCount, int powerupCount) {
		size.x = colCount;
		size.y = rowCount;
		mode = LevelMode.LastBunnyStanding;
		bunnies = new LevelPlayerData[bunnyCount];
		
		// Unlike bunnies, these arrays stay null when their count is zero or less, so readers must
		// check for null.
		if(blockCount > 0) 
			blocks = new LevelBlockData[blockCount];
		
		if(groundTileCount > 0)			
			groundTiles = new LevelGroundTileData[groundTileCount];
			
		if(powerupCount > 0)
			powerups = new LevelPowerupData[powerupCount];
	}
}
