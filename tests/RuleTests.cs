/*
 * Checks game rules by starting levels through the program, then reading object positions, bunny
 * fields and console text. Some checks reach into private AI state by reflection through Field, so
 * they depend on the names _aiController, _currentWaypoint and BombSweep. Play gives each test a
 * reset world, so power-ups and moves made in one test do not carry over.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, in the example's levels.
public class RuleTests : Play {
	private static void MoveTo(BunnyController bunny, float x, float z) {
		// Places the bunny at a tile centre at standing height 0.9, then runs two frames before
		// the test goes on.
		bunny.SetPositionAndOrientation(new Vector3(x, 0.9f, z), Quaternion.identity);
		Do("frames 2");
	}

	[Fact]
	public void ABlastReachesOneTileAndAnExtendedBlastTwo() {
		BunnyController player = Level("Level2Scene");
		// Drops a bomb at (4, 0), steps away to (2, 2) and waits 80 frames; used before and after
		// the Eggxploder power-up.
		void BombAt4x0() {
			MoveTo(player, 4, 0);
			Assert.True(player.DropBomb());
			MoveTo(player, 2, 2);
			Do("frames 80");
		}
		BombAt4x0();
		Assert.NotNull(Find("Block6x0"));
		Assert.NotNull(Find("Block4x2"));

		player.onPoweredUp(PowerUpType.Eggxploder);
		BombAt4x0();
		// After Eggxploder, Block6x0 and Block4x2 are gone while Block7x1 still stands.
		Assert.Null(Find("Block6x0"));
		Assert.Null(Find("Block4x2"));
		Assert.NotNull(Find("Block7x1"));
	}

	[Fact]
	public void BombsKeepTheirLimitAndReleaseRateAndSetEachOtherOff() {
		BunnyController player = Level("Level1Scene");
		Assert.True(player.DropBomb());
		// The starting limit allows one bomb out at a time.
		Assert.False(player.DropBomb());
		player.onPoweredUp(PowerUpType.IncrementBombs);
		// Raising the limit is not enough for an immediate second drop; it succeeds only after 25
		// frames and a move to (0, 1).
		Assert.False(player.DropBomb());
		Do("frames 25");
		MoveTo(player, 0, 1);
		Assert.True(player.DropBomb());
		Assert.False(player.DropBomb());
		Do("frames 50", "show");
		// Split yields one more piece than there are matches, so subtracting one counts the
		// explosion sounds: two.
		Assert.Equal(2, Output.Split("sound: explosion").Length - 1);
		Assert.Contains("bombs 0/2", LastShow());

		Level("Level1Scene");
		player = Bunny("Player");
		player.onPoweredUp(PowerUpType.Jump);
		Do("hold Space 3");
		Assert.False(player.DropBomb());
	}

	[Fact]
	public void ABombIsPassableUntilItsBunnyHasLeftIt() {
		BunnyController player = Level("Level2Scene");
		// LeftControl drops a bomb on the start tile; the first show, while the bunny still stands
		// on it, must list it as passable, and the second, after the bunny has moved up, as solid.
		Do("hold LeftControl 1", "show", "hold UpArrow 1", "frames 30", "show", "hold DownArrow 1", "frames 30");
		AssertInOrder(Output, "bomb egg_blue at (0.00, 0.90, 0.00) passable", "bomb egg_blue at (0.00, 0.90, 0.00) solid");
		// Walking back down, the bunny is held at z 0.7 instead of returning onto the bomb at z 0.
		Assert.Equal(0.7f, player.transform.position.z, 2);
	}

	[Fact]
	public void PowerUpsStayWithinTheirBounds() {
		BunnyController player = Level("Level1Scene");
		for (int i = 0; i < 5; i++) player.onPoweredUp(PowerUpType.SpeedUp);
		// Five SpeedUps reach the upper bound of 9, and nine SlowDowns reach the lower bound of
		// 1.6875.
		Assert.Equal(9f, player.speed, 3);
		for (int i = 0; i < 9; i++) player.onPoweredUp(PowerUpType.SlowDown);
		Assert.Equal(1.6875f, player.speed, 3);
		player.onPoweredUp(PowerUpType.DeincrementBombs);
		Assert.Equal(1, player._bombsDroppedMax);
		player.onPoweredUp(PowerUpType.IncrementBombs);
		player.onPoweredUp(PowerUpType.IncrementBombs);
		player.onPoweredUp(PowerUpType.DeincrementBombs);
		// The bomb limit never falls below one; two increments then one decrement leave two.
		Assert.Equal(2, player._bombsDroppedMax);

		Vector3 was = player.transform.position;
		player.onPoweredUp(PowerUpType.SwitchPositions);
		Vector3 now = player.transform.position;
		// One computer bunny must now stand where the player was, and the player at (8, 8) or (0,
		// 8).
		Assert.Contains(new[] { "Bunny2", "Bunny3" }, n => Find(n).transform.position == was);
		Assert.Contains(new[] { new Vector3(8, 0.9f, 8), new Vector3(0, 0.9f, 8) }, p => (p - now).sqrMagnitude < 0.01f);
	}

	[Fact]
	public void WithTheEggsPloderBombsWaitForFire2() {
		BunnyController player = Level("Level1Scene");
		player.onPoweredUp(PowerUpType.EggsPloder);
		Do("hold LeftControl 1", "frames 100", "show");
		// With EggsPloder the bomb still stands after 100 frames; LeftAlt then sets it off within
		// one frame.
		Assert.True(LastShow().Contains("bomb egg_blue"), Output);
		Do("hold LeftAlt 1", "frames 1", "show");
		Assert.DoesNotContain("bomb egg_blue", LastShow());
		Assert.Contains("sound: explosion", Output);
	}

	[Fact]
	public void AComputerBunnyOfThePlayersColourTurnsBlue() {
		LevelController.SharedLevelController().SetBunnyType(BunnyType.Yellow);
		Level("Level1Scene");
		Assert.Equal(BunnyType.Yellow, Bunny("Player").GetMatController().bunnyType);
		Assert.Equal(BunnyType.Blue, Bunny("Bunny2").GetMatController().bunnyType);
		Assert.Equal(BunnyType.Green, Bunny("Bunny3").GetMatController().bunnyType);
		// The texture name shows the colour change reached the material, not only bunnyType.
		Assert.Equal("bunny_blue", Find("Bunny2").GetComponentInChildren(typeof(Renderer)).renderer.material.mainTexture.name);
	}

	/// <summary>
	/// A missing field makes GetField return null, so GetValue throws.
	/// </summary>
	private static object Field(object o, string name) =>
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void AComputerBunnysPathNeverGoesThroughABlock() {
		Level("Level1Scene");
		int checkedSteps = 0;
		// Samples every five frames over 600 frames, walking each AI's waypoint chain from its
		// current waypoint.
		for (int frame = 0; frame < 600; frame += 5) {
			Do("frames 5");
			var blocks = Object.FindObjectsOfType(typeof(Block)).Cast<Component>().Concat(Object.FindObjectsOfType(typeof(DestructibleBlock)).Cast<Component>()).ToList();
			foreach (string name in new[] { "Bunny2", "Bunny3" }) {
				var ai = Field(Find(name).GetComponent<BunnyAIController>(), "_aiController");
				for (var step = (Waypoint)Field(ai, "_currentWaypoint"); step != null; step = step.GetNextWaypoint()) {
					Vector3 tile = step.GetPosition();
					// A waypoint counts as blocked when any block lies within half a tile of it on
					// both x and z.
					Assert.DoesNotContain(blocks, b => Mathf.Abs(b.transform.position.x - tile.x) < 0.5f && Mathf.Abs(b.transform.position.z - tile.z) < 0.5f);
					checkedSteps++;
				}
			}
		}
		// Keeps the test from passing when the AIs have no paths to check.
		Assert.True(checkedSteps > 100);
	}

	[Fact]
	public void AComputerBunnyThatIsMovedDoesNotWalkOnTheWayItWent() {
		Level("Level1Scene");
		BunnyController bunny = Bunny("Bunny2");
		var ai = (BaseBunnyAIController)Field(bunny.GetComponent<BunnyAIController>(), "_aiController");
		// Waits for the AI to walk along z, failing after 1500 frames.
		for (int frame = 0; ai._velocity.z == 0; frame++) {
			Assert.True(frame < 1500, "Bunny2 never walked along z");
			Do("frames 1");
		}
		// put it on the edge of the platform it was walking towards
		bunny.SetPositionAndOrientation(new Vector3(2, 0.9f, ai._velocity.z > 0 ? 8 : 0), Quaternion.identity);
		Do("frames 60");
		// After 60 frames the bunny must still stand at height 0.9 and inside the z range 0 to 8.
		Assert.Equal(0.9f, bunny.transform.position.y, 2);
		Assert.InRange(bunny.transform.position.z, 0f, 8f);
	}

	[Fact]
	public void AComputerBunnySeesABombBesideABlock() {
		BunnyController player = Level("Level1Scene");
		MoveTo(player, 0, 4);
		Assert.True(player.DropBomb());
		// from the tile at (0, 5): a destructible block ahead, the bomb behind
		var ai = Field(Bunny("Bunny3").GetComponent<BunnyAIController>(), "_aiController");
		// BombSweep is private and found by name; called with the tile (0, 0, 5) and 1f, it must
		// return true.
		var sweep = ai.GetType().GetMethod("BombSweep", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True((bool)sweep.Invoke(ai, new object[] { new Vector3(0, 0, 5), 1f }));
	}

	[Fact]
	public void ALockedLevelDoesNothingAndAndroidHasMorePages() {
		Start("--platform", "Android");
		Do("frames 110", "tap arcade_button", "frames 40", "tap player_next", "frames 40", "tap Level3", "frames 60", "show");
		// Tapping Level3 must leave the level menu up and load no scene.
		Assert.Contains("menu LevelSelectMenu still", LastShow());
		Assert.DoesNotContain("scene: Level", Output);
		Do("tap level_right", "tap level_right", "tap level_right", "show");
		// After three right taps only the left arrow shows.
		Assert.Contains("level_left shown, level_right hidden", LastShow());
		Do("tap level_header", "frames 40", "tap player_back", "frames 40", "tap settings_button", "frames 40");
		// After five taps the right arrow still shows; the sixth hides it.
		for (int i = 0; i < 5; i++) Do("tap howto_right");
		Do("show", "tap howto_right", "show");
		AssertInOrder(Output, "howto_right shown", "howto_right hidden");
	}
}
