/*
 * Plays the example end to end, one test for each job. Start launches it, optionally with --scene,
 * --prefs, --platform and --screen, and Level starts in a level and returns a BunnyController. Do
 * and Script then feed it commands such as frames, tap, hold, touch, show, slide and marker.
 * Assertions look for printed lines, often in a set order with AssertInOrder, or read objects
 * directly through Find. A frame is 0.02 s, so a bunny at speed 3 covers 0.06 units a frame; many
 * of the numbers below follow from that.
 */
using System.IO;
using UnityEngine;
using Xunit;

// One short test for each job of ../shared/JOBS.md, played through the example's scenes and commands.
public class JobTests : Play {
	/// <summary>
	/// Waits 110 frames, 2.2 s, before the first tap, then 40 frames after it.
	/// </summary>
	private const string ToPlayerSelect = "frames 110|tap arcade_button|frames 40";

	/// <summary>
	/// Commands in one string are split at '|' and run in order by Do.
	/// </summary>
	private static void Script(string script) { Do(script.Split('|')); }

	[Fact]
	public void Job01MainMenuOpensPlayerSelectHowToPlayAndAbout() {
		Start();
		Script(ToPlayerSelect + "|show|tap player_back|frames 40|tap settings_button|frames 40|show|tap howto_header|frames 40|tap about_button|frames 40|show");
		AssertInOrder(Output, "sound: button", "menu PlayerSelectMenu still", "menu HowToPlayMenu still", "menu AboutMenu still");
	}

	[Fact]
	public void Job02AboutHeaderGoesBack() {
		Start();
		Script("frames 110|tap about_button|frames 40|tap about_header|frames 40|show");
		AssertInOrder(Output, "menu MainMenu still");
		Assert.Equal(MainMenuState.MainMenu, MainMenuStateController.SharedInstance().GetState());
	}

	[Fact]
	public void Job03HowToPlayPagesThroughAndGoesBackOnceSettled() {
		Start();
		Script("frames 110|tap settings_button|frames 40|tap howto_right|show");
		// After one page forward, the left arrow appears.
		Assert.Contains("howto_left shown, howto_right shown", Said());
		// Four more taps reach the last page, where the right arrow hides. Tapping the header with
		// no frames in between leaves the how-to-play menu showing.
		Script("tap howto_right|tap howto_right|tap howto_right|tap howto_right|show|tap howto_header|show");
		AssertInOrder(Said(), "howto_left shown, howto_right hidden", "menu HowToPlayMenu");
		// Once 100 frames have passed, the right arrow can no longer be tapped, and the header
		// then leads back to the main menu.
		Script("tap howto_right|frames 100|tap howto_header|frames 40|show");
		AssertInOrder(Output, "tap: no howto_right here", "menu MainMenu still");
		Assert.Equal(-125f, Find("Instructions").transform.position.x, 2);
	}

	[Fact]
	public void Job04PlayerSelectTurnsThePlatformAndPicksTheBunny() {
		Start();
		// One right tap shows PINK; right, left, left then returns to the start, BLUE, with the
		// platform back at 0 degrees.
		Script(ToPlayerSelect + "|tap player_right|frames 30|show|tap player_right|tap player_left|tap player_left|frames 30|show");
		AssertInOrder(Output, "bunny name PINK", "bunny name BLUE");
		Assert.Equal(0f, Find("BunnyPlatform").transform.eulerAngles.y, 1);
		// One more left tap turns to GREEN, and tapping the bunny picks it and opens level select.
		Script("tap player_left|frames 30|tap Bunny|frames 40|show");
		Assert.Contains("menu LevelSelectMenu still, bunny name GREEN", Output);
		Assert.Equal(BunnyType.Green, LevelController.SharedLevelController().GetBunnyType());
	}

	[Fact]
	public void Job05LevelSelectLoadsAnUnlockedLevelAndGameComesBackToIt() {
		string prefs = Path.GetTempFileName();
		// With _level_1 stored, the list reads 1 2 17: the first level, the stored one and the AR
		// level, which is always open.
		File.WriteAllText(prefs, "_level_1=1\n");
		Start("--prefs", prefs);
		Script(ToPlayerSelect + "|tap player_next|frames 40|show|tap level_right|frames 60|show|tap level_left|frames 60|tap Level2|frames 60");
		AssertInOrder(Output, "unlocked levels: 1 2 17", "level_left shown", "scene: Level2Scene");
		// Exiting from the pause menu returns to MainMenuScene at the level select menu, and its
		// header leads on to player select.
		Script("frames 60|tap pause_button|tap exit_button|show|tap level_header|frames 40|show");
		AssertInOrder(Output, "scene: MainMenuScene", "menu LevelSelectMenu still", "menu PlayerSelectMenu");
	}

	[Fact]
	public void Job06LightsFadeInThePlayerDiesAndTheLevelIsLost() {
		Start("--scene", "Level1Scene");
		Do("frames 1");
		Assert.Equal(GameState.PrePlay, Game.GetState());
		Do("frames 60", "hold RightArrow 30", "frames 30");
		// Once play has begun, ambient light equals the game's on value and the camera has moved
		// with the player.
		Assert.Equal(GameState.Playing, Game.GetState());
		Assert.Equal(RenderSettings.ambientLight, Game.sceneAbientLightOn);
		Assert.True(Camera.main.transform.position.x > 0.2f);
		Do("hold LeftControl 1", "frames 80", "show", "frames 250");
		AssertInOrder(Output, "sound: die", "state PostPlay", "bunny Player Local Blue", "dead", "clip Killed", "scene: LevelLostScene");
	}

	[Fact]
	public void Job06EveryOtherBunnyDeadWinsTheLevel() {
		Level("Level1Scene");
		// With one of the two computer bunnies dead the round goes on; the second death ends it at
		// once, with the player celebrating.
		Find("Bunny2").SendMessage("ApplyDamage", 10, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(GameState.Playing, Game.GetState());
		Find("Bunny3").SendMessage("ApplyDamage", 10, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(GameState.PostPlay, Game.GetState());
		Assert.Equal("Celebrate", Find("Player").GetComponent<Animation>().playingClip);
		Do("frames 250");
		Assert.Contains("scene: LevelWonScene", Output);
	}

	[Fact]
	public void Job07ThePlayerMovesTurnsAndDropsABomb() {
		BunnyController player = Level("Level1Scene");
		// 34 frames right at speed 3 are 0.68 s, or 2.04 units, and 10 frames up add 0.60. The
		// bomb lands on whole units, at x 2 and z 1, from 2.04 and 0.60.
		Do("hold RightArrow 34", "show", "hold UpArrow 10", "frames 30", "hold LeftControl 1", "show");
		AssertInOrder(Output, "bunny Player Local Blue at (2.04, 0.90, 0.00) facing 90", "clip Walking",
			"bunny Player Local Blue at (2.04, 0.90, 0.60) facing 0", "bombs 1/1", "bomb egg_blue at (2.00, 0.90, 1.00) passable");

		BunnyController stepper = Level("Level2Scene");
		// In Level2Scene each one-frame press moves a whole tile: two right and one up end at (2,
		// 0.9, 1).
		Do("hold RightArrow 1", "frames 30", "hold RightArrow 1", "frames 30", "hold UpArrow 1", "frames 30");
		Assert.Equal(new Vector3(2, 0.9f, 1), stepper.transform.position);

		stepper.onPoweredUp(PowerUpType.Jump);
		// With the Jump power-up, Space lifts the bunny above 1.5; 150 frames later it is back on
		// the ground at 0.9.
		Do("hold Space 5");
		Assert.True(stepper.transform.position.y > 1.5f);
		Do("frames 150");
		Assert.Equal(0.9f, stepper.transform.position.y, 2);
	}

	[Fact]
	public void Job08ABombBlastsBlocksTilesAndPowerUps() {
		Level("Level2Scene");
		Do("hold UpArrow 1", "frames 20", "hold LeftControl 1", "hold UpArrow 1", "frames 20", "hold UpArrow 1", "frames 20", "show");
		// The bomb dropped at z 1 shows as solid once the player has walked on to z 3.
		AssertInOrder(Said(), "bunny Player Local Blue at (0.00, 0.90, 3.00)", "fixed 15, destructible 12; ground tiles 81; splats 0", "bomb egg_blue at (0.00, 0.90, 1.00) solid");
		Do("frames 45", "show");
		// The blast removes one destructible block and one ground tile, 12 to 11 and 81 to 80, and
		// leaves a SpeedUp power-up.
		AssertInOrder(Said(), "sound: crunch", "sound: explosion", "health 10 alive", "fixed 15, destructible 11; ground tiles 80; splats ", "powerup SpeedUp at (1.00, 1.00, 1.00)");
		Assert.Null(Find("GroundTile1x0"));
		Assert.Null(Find("GroundTile0x0").GetComponent<GroundTile>().GetTopNeighbor());
		Assert.Null(Find("GroundTile1x1").GetComponent<GroundTile>().GetLeftNeighbor());
		Assert.True(Find("ChocolateMess").transform.childCount > 0);
		Assert.Contains(Object.FindObjectsOfType(typeof(ParticleEmitter)), p => ((ParticleEmitter)p).maxEnergy == 2 && ((ParticleEmitter)p).maxSize > 0.3f);
	}

	[Fact]
	public void Job09WalkingIntoAPowerUpAppliesIt() {
		BunnyController player = Level("Level2Scene");
		// The power-up lies one tile right of the player's start. One step right collects it and
		// raises speed from 3.00 to 4.50.
		Game.PlacePowerUp(new GameObject("spot") { transform = { position = new Vector3(1, 1, 0) } }.transform, PowerUpType.SpeedUp);
		Do("show", "hold RightArrow 1", "frames 30", "show");
		AssertInOrder(Output, "powerup SpeedUp at (1.00, 1.00, 0.00)", "sound: powerup", "speed 4.50");
		Assert.DoesNotContain("powerup SpeedUp", LastShow());
	}

	[Fact]
	public void Job10DamageDeathAndTheDeadZone() {
		BunnyController player = Level("Level1Scene");
		Find("Player").SendMessage("ApplyDamage", 4, SendMessageOptions.DontRequireReceiver);
		// Damage of 4 leaves 6 of 10 health.
		Do("show");
		Assert.Contains("bunny Player Local Blue at (0.00, 0.90, 0.00) facing 0 health 6 alive speed 3.00 bombs 0/1 clip Hit meter 0.46", Said());
		// Walking left from x 0 leaves the ground and the player falls below -3; 40 frames later
		// it is back at the origin with full health.
		Do("hold LeftArrow 20", "frames 45");
		Assert.True(player.transform.position.y < -3);
		Do("frames 40", "show");
		Assert.Contains("bunny Player Local Blue at (0.00, 0.90, 0.00) facing 0 health 10 alive", Said());

		Find("Bunny2").SendMessage("ApplyDamage", 10, SendMessageOptions.DontRequireReceiver);
		// A dead computer bunny is still listed 145 frames later and is gone 5 frames after that.
		Do("frames 145", "show");
		AssertInOrder(Said(), "bunny Bunny2 NPC Yellow", "health 0 dead speed", "clip Killed meter 0.10", "bunny Bunny3");
		Do("frames 5");
		Assert.False(Bunny2Active());
	}

	private static bool Bunny2Active() => Find("Bunny2") != null;

	[Fact]
	public void Job11ComputerBunniesWalkAndBombTheirWay() {
		Level("Level1Scene");
		Vector3 start2 = Find("Bunny2").transform.position, start3 = Find("Bunny3").transform.position;
		// Within 100 frames, 2 s, both computer bunnies have left their starts. Within 600 more,
		// one has fled a bomb and at least one block has gone.
		Do("frames 100");
		Assert.NotEqual(start2, Find("Bunny2").transform.position);
		Assert.NotEqual(start3, Find("Bunny3").transform.position);
		Do("frames 600", "show");
		AssertInOrder(Output, "Found bomb - getting out of here", "sound: explosion", "destructible 1");
		Assert.DoesNotContain("destructible 12", LastShow());
	}

	[Fact]
	public void Job12PauseMenuSettingsAndExit() {
		string prefs = Path.GetTempFileName();
		Level("Level3Scene", "--prefs", prefs);
		Do("tap pause_button", "show", "tap sound_button", "tap music_button", "show", "tap resume_button", "show");
		AssertInOrder(Output, "state Paused; music on playing; sfx on", "pause menu shown", "pause_button hidden",
			"state Paused; music off stopped; sfx off", "state Playing", "pause menu hidden", "pause_button shown");
		Assert.Contains("_music_on=0", File.ReadAllText(prefs));
		Assert.Contains("_sound_on=0", File.ReadAllText(prefs));
		Do("tap pause_button", "tap exit_button");
		Assert.Contains("scene: MainMenuScene", Output);
	}

	[Fact]
	public void Job13MobileControls() {
		BunnyController player = Level("Level1Scene", "--platform", "Android", "--screen", "960x640");
		// The touch at (130, 104) lies right of the nav pad's centre (100, 100), so the player
		// walks right before the bomb is dropped.
		Do("show", "touch 130 104 20", "tap bomb_button", "show");
		AssertInOrder(Output, "pause_button shown (860, 540, 80, 80), bomb_button shown (840, 40, 100, 100), jump_button hidden", "nav_pad shown (0, 0, 200, 200)",
			"bomb egg_blue at (1.00, 0.90, 0.00)");
		Assert.True(player.transform.position.x > 1);
		player.onPoweredUp(PowerUpType.Jump);
		player.onPoweredUp(PowerUpType.EggsPloder);
		Do("show", "tap detonate_button");
		// The Jump and EggsPloder power-ups bring up the jump and detonate buttons.
		Assert.Contains("jump_button shown (720, 40, 100, 100), detonate_button shown", Output);
		Assert.Contains("sound: explosion", Said());

		// a held bomb button drops one bomb
		player = Level("Level1Scene", "--platform", "Android", "--screen", "960x640");
		player.onPoweredUp(PowerUpType.IncrementBombs);
		// A touch held for 40 frames on the bomb button, which spans 840 to 940 across and 40 to
		// 140 up, drops only one of two bombs.
		Do("touch 890 90 40", "show");
		Assert.Contains("bombs 1/2", LastShow());

		// a touch pad away from the screen's corner steers from its centre
		Start("--scene", "Level1Scene", "--platform", "Android");
		// With the pad moved right by 100, its centre is (150, 50): the first touch steers right
		// and the second left, keeping the player near x 0.
		Find("nav_pad").guiTexture.pixelInset = new Rect(100, 0, 100, 100);
		Find("nav_knob").guiTexture.pixelInset = new Rect(130, 30, 40, 40);
		Do("frames 60", "touch 165 52 20", "frames 30", "touch 140 48 20");
		Assert.InRange(Bunny("Player").transform.position.x, -0.1f, 0.5f);

		Level("Level1Scene");
		Do("show");
		// At the default 480x320 the touch controls are hidden and half the size they have at
		// 960x640: 40 and 50 pixels against 80 and 100.
		Assert.Contains("pause_button shown (430, 270, 40, 40), bomb_button hidden (420, 20, 50, 50), jump_button hidden (360, 20, 50, 50), detonate_button hidden (420, 80, 50, 50), nav_pad hidden", Said());
	}

	[Fact]
	public void Job14XperiaGamepadSlidOutDrivesTheGame() {
		BunnyController player = Level("Level1Scene", "--platform", "Android");
		Do("slide open", "frames 2", "show", "hold joystick button 1 1", "hold RightArrow 20", "show");
		// Joystick button 1 drops a bomb at the start, and 20 frames right at speed 3 reach x
		// 1.20.
		AssertInOrder(Output, "pause_button hidden (430, 270, 40, 40), bomb_button hidden (420, 20, 50, 50), jump_button hidden (360, 20, 50, 50), detonate_button hidden (420, 80, 50, 50), nav_pad hidden",
			"bunny Player Local Blue at (1.20, 0.90, 0.00) facing 89", "bomb egg_blue at (0.00, 0.90, 0.00)");
		// Sliding the gamepad in brings back the bomb button and the nav pad.
		Do("slide closed", "frames 2", "show");
		Assert.Contains("pause_button shown (430, 270, 40, 40), bomb_button shown (420, 20, 50, 50), jump_button hidden (360, 20, 50, 50), detonate_button hidden (420, 80, 50, 50), nav_pad shown", LastShow());
		// With the gamepad out, Escape pauses the game.
		Do("slide open", "frames 2", "hold Escape 1");
		Assert.Equal(GameState.Paused, Game.GetState());

		// a held gamepad button drops one bomb
		player = Level("Level1Scene", "--platform", "Android");
		player.onPoweredUp(PowerUpType.IncrementBombs);
		// Forty frames of the held gamepad button still drop only one of two bombs.
		Do("slide open", "frames 2", "hold joystick button 1 40", "show");
		Assert.Contains("bombs 1/2", LastShow());
	}

	[Fact]
	public void Job15ARLevelFollowsItsMarker() {
		Start("--scene", "ARLevel1");
		// Losing the marker pauses the game and shows ar_status; finding it again resumes play and
		// hides ar_status.
		Do("frames 60", "marker lost", "show", "marker found", "show", "tap pause_button");
		AssertInOrder(Output, "state Paused", "ar_status shown", "state Playing", "ar_status hidden", "scene: MainMenuScene");

		// the marker lost and found again while a lost round fades out
		Level("ARLevel1");
		// Losing and finding the marker during the fade-out does not stop the lost round from
		// reaching LevelLostScene.
		Do("hold LeftControl 1", "frames 80", "marker lost", "marker found", "frames 250");
		Assert.Contains("scene: LevelLostScene", Said());
	}

	[Fact]
	public void Job16LevelWonUnlocksTheNextLevelAndGoesOn() {
		LevelController.SharedLevelController().SetBunnyType(BunnyType.Pink);
		LevelController.SharedLevelController().SetLevelIndex(15);
		Start("--scene", "LevelWonScene");
		// Winning at index 15 writes _level_16=1, and the next button loads ARLevel1; the won
		// scene shows the pink bunny texture that was chosen.
		Do("frames 10", "show", "tap next_button");
		AssertInOrder(Output, "sound: won", "bunny texture bunny_pink", "_level_16=1", "scene: ARLevel1");
		// After index 16, the last level, the next button leads to the end scene.
		LevelController.SharedLevelController().SetLevelIndex(16);
		Start("--scene", "LevelWonScene");
		Do("frames 20", "tap next_button", "frames 2");
		Assert.Contains("scene: TheEndScene", Output);
		Start("--scene", "LevelWonScene");
		Do("frames 20", "tap back_button");
		Assert.Contains("scene: MainMenuScene", Said());
	}

	[Fact]
	public void Job17LevelLostSpillsAndRetries() {
		LevelController.SharedLevelController().SetLevelIndex(4);
		Start("--scene", "LevelLostScene");
		// The spill is hidden at 30 frames and shown with a thud by 70. back_button replays index
		// 4, Level5Scene, while next_button goes to the main menu.
		Do("frames 30", "show", "frames 40", "show", "tap back_button");
		AssertInOrder(Output, "spill hidden", "sound: thud", "spill shown scale", "scene: Level5Scene");
		Assert.True(Find("Player") != null);
		Start("--scene", "LevelLostScene");
		Do("frames 20", "tap next_button");
		Assert.Contains("scene: MainMenuScene", Said());
	}

	[Fact]
	public void Job18TheEndWaitsASecondThenGoesBack() {
		Start("--scene", "TheEndScene");
		// 20 frames are 0.4 s, too early for the tap to act; after 50 frames, 1 s, the tap goes
		// back.
		Do("frames 20", "tap next_button");
		Assert.DoesNotContain("scene: MainMenuScene", Output);
		Do("frames 30", "tap next_button");
		Assert.Contains("scene: MainMenuScene", Output);
	}

	[Fact]
	public void Job19SettingsAreKeptForTheNextRun() {
		string prefs = Path.GetTempFileName();
		Level("Level1Scene", "--prefs", prefs);
		Do("tap pause_button", "tap music_button");
		LevelController.SharedLevelController().UnlockLevel(3);
		World.Fresh();
		// The second run reads the same prefs file, so music off, sound on and the unlocked level
		// all carry over.
		Level("Level1Scene", "--prefs", prefs);
		Assert.False(Game.IsMusicOn());
		Assert.True(Game.IsSFXOn());
		Assert.True(LevelController.SharedLevelController().IsLevelUnlocked(3));
	}

	[Fact]
	public void Job20BlocksAttachToAndAlignOnTheirTiles() {
		Level("Level1Scene");
		Assert.True(Find("GroundTile1x1").GetComponent<GroundTile>().HasAttachedObject());
		Assert.False(Find("GroundTile0x1").GetComponent<GroundTile>().HasAttachedObject());
		GameObject block = Find("Block3x1");
		block.transform.position = new Vector3(3.3f, 2, 0.8f);
		// Align snaps the moved block to whole units on its tile, moving it from (3.3, 2, 0.8) to
		// (3, 1, 1).
		block.GetComponent<GroundTileEntityAlignment>().Align();
		Assert.Equal(new Vector3(3, 1, 1), block.transform.position);
		Object.Destroy(block);
		// The tile lets go of the block only once the block is destroyed, one frame later.
		Do("frames 1");
		Assert.False(Find("GroundTile1x3").GetComponent<GroundTile>().HasAttachedObject());
	}

	[Fact]
	public void Job21CamerasFollowByState() {
		Level("Level1Scene");
		var smooth = Camera.main.GetComponent<SmoothFollowCamera>();
		Assert.Equal(FollowCameraState.Play, smooth.GetState());
		Assert.Equal(5f, smooth.height);
		// Killing the player switches the smooth camera to PostPlay, at height 2 and distance 3;
		// 100 frames later the camera stands about 2.9 high.
		Find("Player").SendMessage("ApplyDamage", 10, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(FollowCameraState.PostPlay, smooth.GetState());
		Assert.Equal(2f, smooth.height);
		Assert.Equal(3f, smooth.distance);
		Do("frames 100");
		Assert.Equal(2.9f, Camera.main.transform.position.y, 1);

		Level("ARLevel1");
		var rail = Camera.main.GetComponent<RailFollowCamera>();
		Vector3 before = rail.transform.position;
		// On the AR level the rail camera follows the player's z and rises, but keeps its x.
		Do("hold UpArrow 20");
		Assert.NotEqual(before.z, rail.transform.position.z);
		Assert.True(rail.transform.position.y > before.y);
		Assert.Equal(before.x, rail.transform.position.x);
	}
}
