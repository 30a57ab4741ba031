using System.Linq;
using UnityEngine;
using Xunit;

// The game's own classes on the engine stand-in.
public class GameClassesTests {
	public GameClassesTests() { World.Fresh(); }

	private static LevelController WithScenes() {
		LevelController lc = LevelController.SharedLevelController();
		// Each builder makes one GameObject named after its level, so GameObject.Find(level) after
		// a load shows which scene was built. TheEndScene is registered too, for the load that
		// follows the last level.
		foreach (string level in lc.levels.Append("TheEndScene")) EngineHost.RegisterScene(level, () => new GameObject(level));
		return lc;
	}

	[Fact]
	public void LoadNextLevelUnlocksAndLoadsTheNextSceneThenTheEnd() {
		LevelController lc = WithScenes();
		lc.SetLevelIndex(0);
		lc.LoadNextLevel();
		// The old scene is still here: the load is only requested and runs at the end of the next
		// frame.
		Assert.True(Application.isLoadingLevel);
		World.Frames(1);
		Assert.Equal("Level2Scene", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Level2Scene"));
		// From index 0 the next level is index 1, Level2Scene, and that index is now unlocked
		// while index 2 is not.
		Assert.True(lc.IsLevelUnlocked(1));
		Assert.False(lc.IsLevelUnlocked(2));

		// Index 16 is ARLevel1, as the StartGame test shows, and the level after it is the end
		// scene.
		lc.SetLevelIndex(16);
		lc.LoadNextLevel();
		World.Frames(1);
		Assert.Equal("TheEndScene", Application.loadedLevelName);
	}

	[Fact]
	public void StartGameInItsThreeForms() {
		LevelController lc = WithScenes();
		lc.SetLevelIndex(2);
		lc.StartGame();
		lc.StartGame(5);
		World.Frames(1);
		Assert.Equal("Level3Scene", Application.loadedLevelName);
		// StartGame() loaded the scene of index 2, Level3Scene, and the StartGame(5) made in the
		// same frame did not replace it.
		Assert.True(lc.returningFromGame);

		lc.StartGame(4);
		World.Frames(1);
		Assert.Equal("Level5Scene", Application.loadedLevelName);

		// This form sets the bunny type as well as the level; index 16 is ARLevel1.
		lc.StartGame(BunnyType.Green, 16);
		World.Frames(1);
		Assert.Equal("ARLevel1", Application.loadedLevelName);
		Assert.Equal(BunnyType.Green, lc.GetBunnyType());
	}

	[Fact]
	public void OnlyUnlockedLevelsAndTheARLevelAreOpen() {
		LevelController lc = LevelController.SharedLevelController();
		// With nothing unlocked, index 16 (the AR level) is already open and index 3 is not;
		// UnlockNextLevel from index 2 opens index 3.
		Assert.True(lc.IsLevelUnlocked(16));
		Assert.False(lc.IsLevelUnlocked(3));
		lc.SetLevelIndex(2);
		lc.UnlockNextLevel();
		Assert.True(lc.IsLevelUnlocked(3));
	}

	[Fact]
	public void SoundAndMusicSettingsAreReadBackByANewLevelController() {
		LevelController first = new LevelController();
		Assert.True(first.IsSFXOn() && first.IsMusicOn());
		first.SetSFXOn(false);
		first.SetMusicOn(false);
		Assert.Equal(0, PlayerPrefs.GetInt("_sound_on"));

		// A second new LevelController sees the settings the first one stored, as "_sound_on" at 0
		// in PlayerPrefs shows; with nothing stored, both settings read as on.
		LevelController second = new LevelController();
		Assert.False(second.IsSFXOn());
		Assert.False(second.IsMusicOn());
		second.SetMusicOn(true);
		Assert.True(new LevelController().IsMusicOn());
	}

	[Fact]
	public void PowerUpEntryRunsItsTimeFromOnCollected() {
		PowerUpEntry speed = new PowerUpEntry(PowerUpType.SpeedUp), ghost = new PowerUpEntry(PowerUpType.Ghost);
		Assert.Equal(3f, speed.powerupTime);
		Assert.Equal(5f, ghost.powerupTime);
		// One frame before OnCollected leaves the entry inactive, because its time runs from
		// collection, not from construction.
		World.Frames(1);
		Assert.False(speed.IsActive());
		speed.OnCollected();
		ghost.OnCollected();
		// At 0.02 s a frame, 149 frames are 2.98 s, still inside SpeedUp's 3 s. The 150th frame
		// reaches 3.00 s and ends it, while Ghost's 5 s lasts until frame 250.
		World.Frames(149);
		Assert.True(speed.IsActive());
		World.Frames(1);
		Assert.False(speed.IsActive());
		Assert.True(ghost.IsActive());
		World.Frames(100);
		Assert.False(ghost.IsActive());
	}

	/// <summary>
	/// GameObject.Find gives null for a missing name, so use this helper only for tiles that exist.
	/// </summary>
	private static GroundTile Tile(string name) => GameObject.Find(name).GetComponent<GroundTile>();

	private static GroundTile BuildGround(int cols, int rows) {
		new GameObject("Platform");
		GameObject seed = new GameObject("GroundTile");
		seed.AddComponent<BoxCollider>();
		seed.AddComponent<MeshRenderer>();
		GroundTile tile = seed.AddComponent<GroundTile>();
		tile.BuildGround(cols, rows);
		return tile;
	}

	[Fact]
	public void WaypointsMakeAList() {
		BuildGround(2, 1);
		// Tiles 0x0 and 0x2 lie two units apart, so DistanceSqr is 4; c is a waypoint with no
		// tile.
		Waypoint a = new Waypoint(Tile("GroundTile0x0")), b = new Waypoint(Tile("GroundTile0x2")), c = new Waypoint();
		a.SetNextWaypoint(b);
		b.SetPreviousWaypoint(a);
		// Links hold only as set: a's next is b and b's previous is a. Contains searches forward
		// only, so b does not contain a, and ReverseSize counts backward from b.
		Assert.True(a.Contains(b));
		Assert.False(b.Contains(a));
		Assert.False(a.Contains(c));
		Assert.Equal(2, a.Size());
		Assert.Equal(2, b.ReverseSize());
		Assert.Equal(4f, a.DistanceSqr(b), 3);
		Assert.Equal("GroundTile0x0 -> GroundTile0x2", a.ToString());
		// After Reset, a counts as one empty waypoint with no tile.
		a.Reset();
		Assert.Equal(1, a.Size());
		Assert.Null(a.GetGroundTile());
		Assert.Equal("Empty", a.ToString());
	}

	[Fact]
	public void BuildGroundLinksAGridAndABrokenTileIsForgotten() {
		BuildGround(3, 3);
		// Tile names read GroundTile<row>x<column>: 2x1 lies above 1x1, and 1x0 lies to its left.
		Assert.Equal(12, Object.FindObjectsOfType(typeof(GroundTile)).Length);
		GroundTile middle = Tile("GroundTile1x1");
		Assert.Equal(new Vector3(1, 0, 1), middle.transform.position);
		Assert.Same(Tile("GroundTile1x0"), middle.GetLeftNeighbor());
		Assert.Same(middle, Tile("GroundTile1x0").GetRightNeighbor());
		Assert.Same(Tile("GroundTile2x1"), middle.GetTopNeighbor());
		Assert.Same(middle, Tile("GroundTile0x1").GetTopNeighbor());
		Assert.Same(middle, Tile("GroundTile2x1").GetBottomNeighbor());
		// 1x3 and 2x0 lie on the grid's right and top edges, so those neighbours are null.
		Assert.Null(Tile("GroundTile1x3").GetRightNeighbor());
		Assert.Null(Tile("GroundTile2x0").GetTopNeighbor());

		// A tile that is not destructable survives ApplyDamage. The destructable middle tile is
		// gone only after a frame, and every neighbour's link to it is then null.
		Tile("GroundTile1x2").ApplyDamage(1);
		middle.destructable = true;
		middle.ApplyDamage(1);
		World.Frames(1);
		Assert.Null(GameObject.Find("GroundTile1x1"));
		Assert.NotNull(GameObject.Find("GroundTile1x2"));
		Assert.Null(Tile("GroundTile1x0").GetRightNeighbor());
		Assert.Null(Tile("GroundTile1x2").GetLeftNeighbor());
		Assert.Null(Tile("GroundTile0x1").GetTopNeighbor());
		Assert.Null(Tile("GroundTile2x1").GetBottomNeighbor());
	}
}
