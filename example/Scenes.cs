/*
 * Builds each scene of the game in code and registers the builders by name, so that
 * EngineHost.LoadScene can run one and then awaken what it made. The main menu stacks six menus 40
 * units apart vertically, each matched by a waypoint handed to the menu state controller. Every
 * level is the same 9 by 9 grid read from Map, with a HUD, an inactive pause menu, prefabs kept
 * out of the scene and three bunnies placed at their marks. The won, lost and end scenes each get
 * a camera, buttons and a scene controller. Objects that are looked up later get fixed names,
 * which Program's Show and Tap rely on.
 */
using System.Linq;
using UnityEngine;

// The game's scenes, built in code as a scene file would hold them: only the objects, components and field
// values that the scripts look up or need, with blank placeholders for textures, clips and sounds.
public static class Scenes {
	/// <summary>
	/// Seventeen names, Level1Scene to Level16Scene and then ARLevel1; the level select menu makes
	/// one button per name.
	/// </summary>
	public static readonly string[] Levels = Enumerable.Range(1, 16).Select(i => "Level" + i + "Scene").Append("ARLevel1").ToArray();
	/// <summary>
	/// Each bunny's Animation gets an empty clip under each of these names.
	/// </summary>
	public static readonly string[] Clips = { "Default Take", "Alert", "Celebrate", "EarFlapping", "Hit", "Jumping1", "Jumping2", "JumpingSideToSide", "Killed", "LookingAround", "Walking" };
	/// <summary>
	/// The HUD object names that Show reports in a level.
	/// </summary>
	public static readonly string[] HudButtons = { "pause_button", "bomb_button", "jump_button", "detonate_button", "nav_pad", "nav_knob" };
	/// <summary>
	/// The grid size, which must match the width and height of Map.
	/// </summary>
	private const int Cols = 9, Rows = 9;

	public static void Register() {
		EngineHost.RegisterScene("MainMenuScene", MainMenu);
		// foreach gives each iteration its own level variable, so each lambda builds its own
		// level.
		foreach (string level in Levels) EngineHost.RegisterScene(level, () => Level(level));
		// The argument means lost: true builds the lost scene.
		EngineHost.RegisterScene("LevelWonScene", () => AfterLevel(false));
		EngineHost.RegisterScene("LevelLostScene", () => AfterLevel(true));
		EngineHost.RegisterScene("TheEndScene", TheEnd);
	}

	private static GameObject Make(string name, Vector3 position, Transform parent = null) {
		var g = new GameObject(name);
		// The parent is set before the position, so the position given is in world space.
		g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	// a unit cube drawn and scaled to the size
	private static GameObject Cube(string name, Vector3 position, Vector3 size, Transform parent = null, bool solid = true) {
		GameObject g = Make(name, position, parent);
		g.transform.localScale = size;
		// Each cube gets its own material named after the object, so recolouring one cube leaves
		// the others alone.
		g.AddComponent<MeshRenderer>().material = new Material(name);
		// Tap aims at a collider, so only solid cubes can be tapped directly.
		if (solid) g.AddComponent<BoxCollider>();
		return g;
	}

	private static Texture2D Tex(string name) => new Texture2D(1, 1) { name = name };
	private static AudioClip Clip(string name) => new AudioClip { name = name };

	// a menu button: the scripts compare hit.transform.parent, so its child holds the collider
	private static Transform Button(string name, Vector3 position, Transform parent = null) {
		GameObject g = Make(name, position, parent);
		// The collider cube shares the button's position, so tapping the button by name aims at
		// the same point.
		Cube("collider", position, new Vector3(2, 1, 0.2f), g.transform);
		return g.transform;
	}

	private static T Menu<T>(string name, MainMenuState state, AudioClip click) where T : AbstractMenuController {
		var menu = Make(name, Vector3.zero).AddComponent<T>();
		menu.myState = state;
		menu.buttonSfx = click;
		return menu;
	}

	/// <summary>
	/// Each state's menu sits 40 units above the one before: with (int)state 2 and y 3 the point is
	/// (x, 83, 10). z defaults to 10, in front of the waypoints at z 0.
	/// </summary>
	private static Vector3 MenuAt(MainMenuState state, float x, float y, float z = 10) => new Vector3(x, 40 * (int)state + y, z);

	private static ResourceController Resources() {
		var resources = Make("ResourceController", Vector3.zero).AddComponent<ResourceController>();
		resources.bunnyTextures = new[] { "blue", "pink", "yellow", "green", "grey", "army" }.Select(c => Tex("bunny_" + c)).ToArray();
		resources.buttonSfx = Clip("button");
		return resources;
	}

	// the menus stand apart, one above the other, each in front of its waypoint
	private static void MainMenu() {
		AudioClip click = Clip("button");
		// One waypoint for each state from 0 to 5, indexed by state number, each at its menu's x
		// and y but at z 0.
		var waypoints = Enumerable.Range(0, 6).Select(i => Make("Waypoint" + (MainMenuState)i, MenuAt((MainMenuState)i, 0, 0, 0)).AddComponent<TWaypoint>()).ToArray();
		GameObject camera = Make("Main Camera", Vector3.zero);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var states = camera.AddComponent<MainMenuStateController>();
		states.stateWaypoints = waypoints;

		var main = Menu<MainMenuController>("MainMenu", MainMenuState.MainMenu, click);
		main.arcadeButton = Button("arcade_button", MenuAt(MainMenuState.MainMenu, 0, 2));
		main.settingsButton = Button("settings_button", MenuAt(MainMenuState.MainMenu, 0, 0));
		main.aboutButton = Button("about_button", MenuAt(MainMenuState.MainMenu, 0, -2));

		var player = Menu<SelectPlayerMenuController>("PlayerSelectMenu", MainMenuState.PlayerSelectMenu, click);
		player.leftButton = Button("player_left", MenuAt(MainMenuState.PlayerSelectMenu, -6, 0));
		player.rightButton = Button("player_right", MenuAt(MainMenuState.PlayerSelectMenu, 6, 0));
		player.backButton = Button("player_back", MenuAt(MainMenuState.PlayerSelectMenu, -6, -3));
		player.nextButton = Button("player_next", MenuAt(MainMenuState.PlayerSelectMenu, 6, -3));
		// The platform sits at z 14, behind the plane of the menu buttons at z 10.
		player.bunnyPlatform = Make("BunnyPlatform", MenuAt(MainMenuState.PlayerSelectMenu, 0, -1, 14)).transform;
		for (int i = 0; i < 4; i++) {
			// Four bunnies stand 2 units from the platform centre, one every 90 degrees about the
			// vertical axis; for i 0 the offset (0, 1, -2) puts the first one at z 12.
			Quaternion turn = Quaternion.Euler(0, -90 * i, 0);
			// They are non-solid and parented to the platform, so they move with it.
			Cube("Bunny" + (BunnyType)i, player.bunnyPlatform.position + turn * new Vector3(0, 1, -2), Vector3.one, player.bunnyPlatform, false);
		}
		// A separate solid cube named Bunny, at z 11, which can be tapped.
		Cube("Bunny", MenuAt(MainMenuState.PlayerSelectMenu, 0, 0, 11), new Vector3(1.5f, 1.5f, 0.5f));
		player.bunnyName = Make("BunnyName", MenuAt(MainMenuState.PlayerSelectMenu, 0, 3)).AddComponent<TextMesh>();
		player.bunnyName.text = "BLUE";

		var howTo = Menu<HowToPlayMenuController>("HowToPlayMenu", MainMenuState.HowToPlayMenu, click);
		howTo.headerButton = Button("howto_header", MenuAt(MainMenuState.HowToPlayMenu, 0, 4));
		howTo.leftButton = Button("howto_left", MenuAt(MainMenuState.HowToPlayMenu, -7, 0));
		howTo.rightButton = Button("howto_right", MenuAt(MainMenuState.HowToPlayMenu, 7, 0));
		// The left arrow starts inactive, and Show reports it hidden until a script activates it.
		howTo.leftButton.gameObject.SetActiveRecursively(false);
		howTo.instructionsContainer = Make("Instructions", MenuAt(MainMenuState.HowToPlayMenu, 0, 0, 12)).transform;
		// Seven pages laid out 25 units apart along x inside one container.
		for (int page = 0; page < 7; page++)
			Cube("Page" + page, MenuAt(MainMenuState.HowToPlayMenu, 25 * page, 0, 12), new Vector3(8, 5, 0.1f), howTo.instructionsContainer, false);

		var about = Menu<AboutMenuController>("AboutMenu", MainMenuState.AboutMenu, click);
		about.headerButton = Button("about_header", MenuAt(MainMenuState.AboutMenu, 0, 4));

		var levels = Menu<SelectLevelMenuController>("LevelSelectMenu", MainMenuState.LevelSelectMenu, click);
		levels.headerButton = Button("level_header", MenuAt(MainMenuState.LevelSelectMenu, 0, 4));
		levels.leftButton = Button("level_left", MenuAt(MainMenuState.LevelSelectMenu, -7, 0));
		levels.rightButton = Button("level_right", MenuAt(MainMenuState.LevelSelectMenu, 7, 0));
		levels.leftButton.gameObject.SetActiveRecursively(false);
		levels.container = Make("Levels", MenuAt(MainMenuState.LevelSelectMenu, 0, 0, 12)).transform;
		levels.lockedColour = new Color(0.4f, 0.4f, 0.4f);
		levels.unlockedColour = new Color(1, 0.8f, 0.2f);
		levels.selectedFontColour = new Color(1, 1, 1);
		levels.levels = new Transform[Levels.Length];
		for (int i = 0; i < Levels.Length; i++) {
			// Six buttons go on each page, and pages are 25 apart: i / 6 picks the page, i % 3 the
			// column at -3, 0 or +3, and i % 6 the upper or lower row. Level8 (i 7) lands at x 25
			// on the upper row at y 1.5; seventeen levels fill two pages and five slots of a
			// third.
			Vector3 at = MenuAt(MainMenuState.LevelSelectMenu, 25 * (i / 6) + (i % 3 - 1) * 3, i % 6 < 3 ? 1.5f : -1.5f, 12);
			GameObject button = Make("Level" + (i + 1), at, levels.container);
			// Only the background cube is solid, and its colour is what Show compares with
			// unlockedColour to list the unlocked levels.
			Cube("ButtonBG", at, new Vector3(2, 2, 0.2f), button.transform).renderer.material.color = levels.lockedColour;
			Cube("ButtonFG", at, new Vector3(1.6f, 1.6f, 0.1f), button.transform, false).renderer.material.color = levels.lockedColour;
			// The number shown is one-based, matching the button name.
			Cube("ButtonTxt", at, new Vector3(1, 1, 0.1f), button.transform, false).AddComponent<TextMesh>().text = (i + 1).ToString();
			levels.levels[i] = button.transform;
		}

		var loading = Menu<LevelLoadingMenuController>("LevelLoadingMenu", MainMenuState.LevelLoadingMenu, click);
		states.menus = new AbstractMenuController[] { main, player, howTo, about, levels, loading };
	}

	/// <summary>
	/// Columns run along x and rows along z; y is height.
	/// </summary>
	private static Vector3 TileAt(int col, int row, float y = 0) => new Vector3(col, y, row);

	// one layout for all seventeen levels; the fixed move style on even-numbered levels
	private static readonly string[] Map = {
		"3..D.D..2",
		".#.#.#.#.",
		"D...D...D",
		".#.#.#.#.",
		"..D.C.D..",
		".#.#.#.#.",
		"....D...D",
		"xD.#.#.#.",
		"P.....D.x",
	};
	// what the destructible blocks hold, from the bottom row up: together every power-up
	private static readonly PowerUpType[] Holds = {
		PowerUpType.Jump, PowerUpType.SpeedUp, PowerUpType.IncrementBombs, PowerUpType.SlowDown, PowerUpType.Eggxploder, PowerUpType.DeincrementBombs,
		PowerUpType.Ghost, PowerUpType.EggsPloder, PowerUpType.ExplosiveSpeech, PowerUpType.SwitchPositions, PowerUpType.Jump
	};

	private static void Level(string name) {
		bool ar = name == "ARLevel1";
		// Level names have the form Level<N>Scene, so Substring(5, Length - 10) is N: Level12Scene
		// gives 12, which is even, so the fixed style. The AR check short-circuits first, because
		// ARLevel1 is too short for that substring.
		bool fixedStyle = !ar && int.Parse(name.Substring(5, name.Length - 10)) % 2 == 0;
		ResourceController resources = Resources();
		AudioClip click = resources.buttonSfx;

		GameObject camera = Make("Main Camera", new Vector3(0, 5, -6));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		FollowCamera follow;
		if (ar) {
			// The AR level uses a rail follow camera with no state data; every other level gets a
			// smooth follow camera.
			follow = camera.AddComponent<RailFollowCamera>();
		} else {
			var smooth = camera.AddComponent<SmoothFollowCamera>();
			// One entry per FollowCameraState value from 0 to 3, all with the same settings.
			smooth.stateData = Enumerable.Range(0, 4).Select(i => new SmoothFollowCameraStateData {
				state = (FollowCameraState)i, camSpeed = 2, height = 5, distance = 6, heightDamping = 2, rotationDamping = 2, distanceDampingX = 0.5f, distanceDampingZ = 0.2f
			}).ToArray();
			follow = smooth;
		}
		Make("Light", new Vector3(0, 10, 0)).AddComponent<Light>();

		GameObject platform = Make("Platform", Vector3.zero);
		// BuildGround runs on a single seed tile tagged and layered as ground; the block loop
		// later looks up tiles named GroundTile<row>x<col>, so those must exist by then.
		GameObject seed = Cube("GroundTile", Vector3.zero, Vector3.one, platform.transform);
		seed.tag = "GroundTile";
		seed.layer = LayerMask.NameToLayer(Constants.GROUND_ENTITY);
		seed.AddComponent<GroundTile>().BuildGround(Cols - 1, Rows);

		GameObject controller = Make("GameController", Vector3.zero);
		// The music clip is set on the AudioSource first, and the same clip is handed to
		// GameController below.
		controller.AddComponent<AudioSource>().clip = Clip("music");
		var game = controller.AddComponent<GameController>();
		controller.AddComponent<LevelBuilder>();
		game.inARMode = ar;
		game.gameBGMusicAudioClip = controller.audio.clip;
		Make("InputController", Vector3.zero).AddComponent<InputController>();

		GameObject hud = Make("HUD", Vector3.zero);
		game.hud = hud;
		// HUD elements are GUITextures placed by pixel insets that fit the default 480 by 320
		// screen: the pause button at (430, 270) ends at (470, 310).
		HUDButton HudButton(string buttonName, Rect inset, bool mobileOnly) {
			GameObject g = Make(buttonName, Vector3.zero, hud.transform);
			var texture = g.AddComponent<GUITexture>();
			texture.texture = Tex(buttonName);
			texture.pixelInset = inset;
			var button = g.AddComponent<HUDButton>();
			button.mobileOnly = mobileOnly;
			return button;
		}
		game.pauseButton = HudButton("pause_button", new Rect(430, 270, 40, 40), false);
		HudButton("bomb_button", new Rect(420, 20, 50, 50), true);
		HudButton("jump_button", new Rect(360, 20, 50, 50), true);
		HudButton("detonate_button", new Rect(420, 80, 50, 50), true);
		// The nav pad and its knob are plain GUITextures, not HUDButtons; NavTouchPad gets one
		// texture per NavPadState name.
		GameObject pad = Make("nav_pad", Vector3.zero, hud.transform);
		pad.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 100, 100);
		pad.guiTexture.texture = Tex("nav_pad");
		var navPad = pad.AddComponent<NavTouchPad>();
		navPad.navTextures = System.Enum.GetNames(typeof(NavPadState)).Select(s => Tex("nav_" + s)).ToArray();
		navPad.guiTouchTex = Make("nav_knob", Vector3.zero, hud.transform).AddComponent<GUITexture>();
		navPad.guiTouchTex.pixelInset = new Rect(30, 30, 40, 40);
		navPad.guiTouchTex.texture = Tex("nav_knob");

		// The pause menu sits 100 units below the level, with its own camera 10 units back along
		// z, so Tap has to project its buttons through pauseCamera.
		GameObject pause = Make("PauseMenu", new Vector3(0, -100, 0));
		var pauseMenu = pause.AddComponent<PauseMenuController>();
		pauseMenu.pauseCamera = Make("PauseCamera", new Vector3(0, -100, -10), pause.transform).AddComponent<Camera>();
		int pauseLayer = LayerMask.NameToLayer("PauseMenu");
		Transform PauseButton(string buttonName, float x, float y) {
			// The buttons are solid cubes placed directly under the pause object, which is how Tap
			// tells them apart.
			GameObject g = Cube(buttonName, new Vector3(x, -100 + y, 0), new Vector3(2, 1, 0.2f), pause.transform);
			g.layer = pauseLayer;
			return g.transform;
		}
		pauseMenu.resumeButton = PauseButton("resume_button", 0, 2);
		pauseMenu.soundButton = PauseButton("sound_button", -3, 0);
		pauseMenu.musicButton = PauseButton("music_button", 3, 0);
		pauseMenu.exitButton = PauseButton("exit_button", 0, -2);
		pauseMenu.soundButtonRenderer = pauseMenu.soundButton.renderer;
		pauseMenu.musicButtonRenderer = pauseMenu.musicButton.renderer;
		pauseMenu.onTexture = Tex("on");
		pauseMenu.offTexture = Tex("off");
		// A mask with only the pause layer's bit set.
		pauseMenu.pauseMenuLayerMask = 1 << pauseLayer;
		// Deactivated before the scene finishes building, so LoadScene does not awaken it, and
		// Show reports it hidden until a script activates it.
		pause.SetActiveRecursively(false);
		game.pauseMenu = pause;

		if (ar) {
			// Only the AR level builds a status text; Show prints it only when arStatusText is
			// set.
			GameObject status = Make("ar_status", new Vector3(0.5f, 0.5f, 0));
			game.arStatusText = status.AddComponent<GUIText>();
			game.arStatusText.text = "Point the camera at the marker";
			status.AddComponent<HUDText>();
		}

		// Empty containers; Show counts the children of ChocolateMess as splats.
		Make("Powerups", Vector3.zero);
		Make("ChocolateMess", Vector3.zero);
		// Cols / 2 is integer division, so the 40 by 40 trigger is centred at (4, -5, 4), 5 units
		// below the board.
		Cube("DeadZone", new Vector3(Cols / 2, -5, Rows / 2), new Vector3(40, 1, 40), null, true).AddComponent<DeadZone>();
		// Cube made it solid; here it becomes a trigger.
		GameObject.Find("DeadZone").collider.isTrigger = true;

		// prefabs: kept outside the scene until the scripts instantiate them
		GameObject explosion = Make("EasterEggBombExplosion", Vector3.zero);
		explosion.AddComponent<EasterEggBombExplosion>().explosionAudioClip = Clip("explosion");
		Make("ParticleSystemX", Vector3.zero, explosion.transform).AddComponent<ParticleEmitter>();
		Make("ParticleSystemZ", Vector3.zero, explosion.transform).AddComponent<ParticleEmitter>();
		GameObject splat = Cube("ChocolateSplat", Vector3.zero, new Vector3(0.3f, 0.02f, 0.3f), null, false);
		GameObject mess = Make("Chocolate", Vector3.zero);
		mess.AddComponent<ChocolateMess>().chocolateSplat = splat;
		GameObject bomb = Make("EasterEggBomb", Vector3.zero);
		bomb.tag = Constants.TAG_EASTER_EGG_BOMB;
		bomb.layer = LayerMask.NameToLayer(Constants.GAME_ITEMS);
		// The bomb's own collider is 0.6 on each side, the size of its egg cube, which has no
		// collider of its own.
		bomb.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		Cube("Egg", Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), bomb.transform, false);
		var egg = bomb.AddComponent<EasterEggBomb>();
		egg.bombTextures = new[] { "blue", "pink", "yellow", "green", "grey" }.Select(c => Tex("egg_" + c)).ToArray();
		egg.explosion = explosion;
		egg.chocolateMess = mess.GetComponent<ChocolateMess>();
		egg.splatEffectOn = true;
		GameObject powerup = Make("PowerUp", Vector3.zero);
		powerup.tag = Constants.TAG_POWER_UP;
		powerup.layer = LayerMask.NameToLayer(Constants.GAME_ITEMS);
		var trigger = powerup.AddComponent<BoxCollider>();
		trigger.size = new Vector3(0.8f, 0.8f, 0.8f);
		trigger.isTrigger = true;
		foreach (string part in new[] { "PowerUpShell", "Halo", "PowerUpSymbol" }) Cube(part, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), powerup.transform, false);
		game.powerupPrefab = powerup.AddComponent<PowerUp>();
		game.powerupPrefab.sfxAudioClip = Clip("powerup");
		// Removed from the scene list before LoadScene awakens objects, so only clones made by
		// Instantiate take part; the fields set above still refer to these originals.
		foreach (GameObject prefab in new[] { explosion, splat, mess, bomb, powerup }) EngineHost.MakePrefab(prefab);

		Material fixedMat = new Material("fixed_block"), destructibleMat = new Material("destructible_block");
		int held = 0;
		for (int row = 0; row < Rows; row++) {
			for (int col = 0; col < Cols; col++) {
				// Map's last string is row 0, so rows count upward from the bottom of the drawing.
				char c = Map[Rows - 1 - row][col];
				// An x marks a ground tile as destructable and places no block.
				if (c == 'x') GameObject.Find("GroundTile" + row + "x" + col).GetComponent<GroundTile>().destructable = true;
				if (c != '#' && c != 'D' && c != 'C') continue;
				// Blocks sit at height 1, above the ground tiles at 0; block names put the column
				// first, unlike the ground tile names.
				GameObject block = Cube(c == 'C' ? "Crate" : "Block" + col + "x" + row, TileAt(col, row, 1), Vector3.one);
				if (c == 'C') {
					block.tag = Constants.TAG_DESTRUCTIBLE_BLOCK;
					block.layer = LayerMask.NameToLayer(Constants.GAME_ITEMS);
					// The crate is a DestructibleBlock that holds IncrementBombs and takes nothing
					// from Holds.
					block.AddComponent<DestructibleBlock>().powerup = PowerUpType.IncrementBombs;
				} else {
					var b = block.AddComponent<Block>();
					b.blockType = c == '#' ? BlockType.Fixed : BlockType.Destructible;
					// Holds is used in scan order, bottom row first and left to right, so the D at
					// column 6 of the bottom row holds Jump. Map has eleven D marks, exactly as
					// many as Holds has entries; one more D would run past its end.
					b.powerup = c == 'D' ? Holds[held++] : PowerUpType.None;
					b.fixedBlockTypeMat = fixedMat;
					b.destructibleBlockTypeMat = destructibleMat;
					b.sfxAudioClip = Clip("crunch");
				}
				block.AddComponent<GroundTileAttacher>();
				block.AddComponent<GroundTileEntityAlignment>().automaticallyAlign = true;
			}
		}

		// Counts the bunnies made so far, which places each status meter 40 pixels to the right of
		// the previous one.
		int meter = 0;
		BunnyController Bunny(string bunnyName, char mark, BunnyMode mode, BunnyType type) {
			// Uses the same bottom-up order as the block loop, flattened: index % Cols is the
			// column and index / Cols the row. P is the first character, giving tile (0, 0); 2
			// sits at index 80, giving column 8, row 8.
			int index = string.Concat(Map.Reverse()).IndexOf(mark);
			GameObject g = Make(bunnyName, TileAt(index % Cols, index / Cols, 0.9f));
			g.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			g.layer = LayerMask.NameToLayer(Constants.LAYER_PLAYER);
			Cube("Model", g.transform.position, Vector3.one, g.transform, false);
			g.AddComponent<CharacterController>();
			g.AddComponent<Rigidbody>();
			var animation = g.AddComponent<Animation>();
			foreach (string clip in Clips) animation.AddClip(new AnimationClip { name = clip }, clip);
			var bunny = g.AddComponent<BunnyController>();
			g.AddComponent<BunnyAIController>();
			bunny.bunnyMode = mode;
			bunny.bunnyMoveStyle = fixedStyle ? BunnyLocalPlayerMoveStyle.Fixed : BunnyLocalPlayerMoveStyle.FreeStyle;
			bunny.easterEggBombPrefab = egg;
			bunny.jumpSfxAudioClip = Clip("jump");
			// These components are read without being added here, so they are expected to be
			// present once BunnyController is on the object.
			g.GetComponent<BunnyMatController>().bunnyType = type;
			var status = g.GetComponent<BunnyStatusController>();
			status.dieSfxAudioClip = Clip("die");
			GameObject statusMeter = Make("status_" + bunnyName, Vector3.zero, hud.transform);
			status.bunnyStatus = statusMeter.AddComponent<BunnyStatus>();
			for (int i = 0; i < 2; i++) {
				var texture = Make(i == 0 ? "bg" : "fg", Vector3.zero, statusMeter.transform).AddComponent<GUITexture>();
				// The meters sit 290 pixels up, at x 10, 50 and 90 for the three bunnies; bg and
				// fg share the same rectangle.
				texture.pixelInset = new Rect(10 + 40 * meter, 290, 30, 20);
				if (i == 0) status.bunnyStatus.bgMeter = texture; else status.bunnyStatus.fgMeter = texture;
			}
			meter++;
			return bunny;
		}
		// The level camera follows the player bunny.
		follow.target = Bunny("Player", 'P', BunnyMode.Local, BunnyType.Blue).transform;
		Bunny("Bunny2", '2', BunnyMode.NPC, BunnyType.Yellow);
		Bunny("Bunny3", '3', BunnyMode.NPC, BunnyType.Green);
	}

	private static HUDButton SceneButton(string name, Rect inset) {
		GameObject g = Make(name, Vector3.zero);
		g.AddComponent<GUITexture>().pixelInset = inset;
		g.guiTexture.texture = Tex(name);
		return g.AddComponent<HUDButton>();
	}

	private static FollowCamera SceneCamera() {
		// The camera sits 2 up and 6 back, and the scene controllers receive it as targetCamera.
		GameObject camera = Make("Main Camera", new Vector3(0, 2, -6));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera.AddComponent<FollowCamera>();
	}

	private static void AfterLevel(bool lost) {
		Resources();
		FollowCamera camera = SceneCamera();
		// The lost bunny starts 4 up and gets a collider and rigidbody below, so it has height to
		// drop onto the ground; the won bunny stands 1 up with no physics.
		GameObject model = Make("Bunny", new Vector3(0, lost ? 4 : 1, 0));
		model.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		Cube("Model", model.transform.position, Vector3.one, model.transform, false);
		var bunny = model.AddComponent<BunnyMatController>();
		camera.target = model.transform;
		HUDButton back = SceneButton("back_button", new Rect(10, 10, 80, 40)), next = SceneButton("next_button", new Rect(390, 10, 80, 40));
		if (lost) {
			model.AddComponent<BoxCollider>();
			model.AddComponent<Rigidbody>();
			GameObject ground = Cube("Ground", Vector3.zero, new Vector3(6, 1, 6));
			// The spill starts tiny and inactive, just above the ground's top face at 0.5;
			// LevelLostGround is given it, and Show prints its visibility and scale.
			GameObject spill = Cube("Spill", new Vector3(0, 0.51f, 0), new Vector3(0.1f, 0.01f, 0.1f), null, false);
			spill.AddComponent<BloodSpill>();
			spill.SetActiveRecursively(false);
			var landing = ground.AddComponent<LevelLostGround>();
			landing.spillGO = spill;
			landing.hitSfx = Clip("thud");
			var scene = Make("LevelLostSceneController", Vector3.zero).AddComponent<LevelLostSceneController>();
			scene.bunny = bunny;
			scene.targetCamera = camera;
			scene.backButton = back;
			scene.nextButton = next;
			scene.lostAudioClip = Clip("lost");
			scene.buttonSfx = Clip("button");
		} else {
			var scene = Make("LevelWonSceneController", Vector3.zero).AddComponent<LevelWonSceneController>();
			scene.bunny = bunny;
			scene.targetCamera = camera;
			scene.backButton = back;
			scene.nextButton = next;
			scene.wonAudioClip = Clip("won");
			scene.buttonSfx = Clip("button");
		}
	}

	private static void TheEnd() {
		// The end scene's camera gets no target.
		SceneCamera();
		var scene = Make("TheEndSceneController", Vector3.zero).AddComponent<TheEndSceneController>();
		scene.nextButton = SceneButton("next_button", new Rect(390, 10, 80, 40));
		scene.wonAudioClip = Clip("the_end");
		scene.buttonSfx = Clip("button");
	}
}
