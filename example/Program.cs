/*
 * Runs the game from a script of text commands. Start resets the engine host, applies the options,
 * registers the scenes and loads the first one, and Main then passes each line to Command. A
 * command either runs frames, sets input around a run of frames, or prints the current scene's
 * state through Show. The input commands release what they pressed before they return.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Plays Unity's part for the game: loads its scenes, feeds input, runs frames and prints what happened.
//   dotnet run --project example -- [--scene NAME] [--platform Android|IPhonePlayer] [--screen WxH] [--seed N] [--prefs FILE] [commands.txt] < commands.txt
public static class Program {
	public static int Main(string[] args) {
		TextReader input = Start(args, Console.In);
		for (string line; (line = input.ReadLine()) != null;) Command(line);
		return 0;
	}

	// reads the options, then loads the first scene; returns where the commands come from
	public static TextReader Start(string[] args, TextReader input) {
		string scene = "MainMenuScene", prefs = null;
		int seed = 1;
		// Reset has to come first: it clears the registered scene builders and the PlayerPrefs
		// path, so Register and PlayerPrefs.Use below must follow it.
		EngineHost.Reset();
		// The defaults are set before parsing so that --platform and --screen can override them.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Screen.width = 480;
		Screen.height = 320;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--scene": scene = args[++i]; break;
			case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
			case "--seed": seed = int.Parse(args[++i]); break;
			case "--prefs": prefs = args[++i]; break;
			case "--screen":
				string[] size = args[++i].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
				break;
			// Any argument that is not an option is taken as a commands file that replaces
			// standard input; if several are given, the last one wins.
			default: input = File.OpenText(args[i]); break;
			}
		}
		// Seeded before any scene is built, so every builder and script sees a random sequence
		// fixed by --seed.
		UnityEngine.Random.InitState(seed);
		PlayerPrefs.Use(prefs);
		Scenes.Register();
		// Loads at once; Application.LoadLevel would wait until the end of a frame.
		EngineHost.LoadScene(scene);
		return input;
	}

	// echoes one command and carries it out
	public static void Command(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped without being echoed.
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		// Execute returns false only for an unrecognised first word; a known command with missing
		// or unparsable arguments throws instead.
		if (!Execute(words)) Console.WriteLine("unknown command: " + line.Trim());
	}

	private static void Frames(int n) {
		for (int i = 0; i < n; i++) EngineHost.Frame();
	}

	private static bool Execute(string[] w) {
		switch (w[0]) {
		case "frames": Frames(int.Parse(w[1])); return true;
		case "show": Show(); return true;
		case "tap": Tap(w[1]); return true;
		case "hold":
			// The key name is every word between the command and the last word, so it may contain
			// spaces: "hold Left Arrow 10" looks up a key named "Left Arrow" and holds it for 10
			// frames.
			string key = string.Join(" ", w.Skip(1).Take(w.Length - 2));
			if (!Input.ParseKey(key, out KeyCode code)) {
				Console.WriteLine("hold: no key " + key);
				return true;
			}
			Input.SetKey(code, true);
			Frames(int.Parse(w[w.Length - 1]));
			// No frame runs after the release, so the game only sees it in the next command that
			// runs frames.
			Input.SetKey(code, false);
			return true;
		case "touch":
			// Coordinates are screen pixels: "touch 240 160 5" holds a touch at (240, 160) for
			// five frames, then lifts it.
			Input.SetTouch(new Vector2(float.Parse(w[1]), float.Parse(w[2])));
			Frames(int.Parse(w[3]));
			Input.SetTouch(null);
			return true;
		case "slide":
			// the stand-in for the Xperia PLAY: its gamepad slid out or in
			AndroidJavaObject.configuration.Set("navigationHidden", w[1] == "open" ? 1 : 2);
			return true;
		case "marker":
			// the stand-in for the AR tracker
			(UnityEngine.Object.FindObjectOfType(typeof(GameController)) as GameController)?.onARMarkerTracked(w[1] == "found");
			return true;
		}
		return false;
	}

	private static bool Mobile => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

	// presses on the object for one frame, releases it and runs one more
	private static void Tap(string name) {
		GameObject target = GameObject.Find(name);
		if (target == null) {
			Console.WriteLine("tap: no " + name + " here");
			return;
		}
		Vector3 point;
		GUITexture texture = target.GetComponent<GUITexture>();
		if (texture != null) {
			// A HUD element is aimed at the centre of its screen rectangle, and z is set to 1 so
			// that the in-front check below passes.
			Rect r = texture.GetScreenRect();
			point = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 1);
		} else {
			var pauseMenu = UnityEngine.Object.FindObjectOfType(typeof(PauseMenuController)) as PauseMenuController;
			// Objects parented directly to the pause menu are drawn by its own camera, so their
			// screen point has to come from that camera rather than the main one.
			Camera camera = pauseMenu != null && target.transform.parent == pauseMenu.transform ? pauseMenu.pauseCamera : Camera.main;
			var collider = target.GetComponentInChildren(typeof(Collider)) as Collider;
			point = camera.WorldToScreenPoint(collider.bounds.center);
		}
		// A z at or below 0 means the point is behind the camera; x and y must fall within [0,
		// width) and [0, height).
		if (point.z <= 0 || point.x < 0 || point.y < 0 || point.x >= Screen.width || point.y >= Screen.height) {
			Console.WriteLine("tap: " + name + " is off the screen");
			return;
		}
		if (Mobile) Input.SetTouch(point); else Input.SetMouse(point, true);
		Frames(1);
		if (Mobile) Input.SetTouch(null); else Input.SetMouse(point, false);
		Frames(1);
	}

	/// <summary>
	/// Reads an instance field through reflection, private ones included, such as the bunny fields
	/// Show prints.
	/// </summary>
	private static object Field(object o, string name) =>
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

	/// <summary>
	/// Scans the host's scene list directly, so it finds objects whatever their active flag, but
	/// never prefabs, which MakePrefab removed from that list.
	/// </summary>
	private static GameObject Any(string name) => EngineHost.Objects().FirstOrDefault(g => g.name == name);

	private static string Shown(GameObject g) {
		GUITexture texture = g.GetComponent<GUITexture>();
		return g.active && (texture == null || texture.enabled) ? "shown" : "hidden";
	}

	private static T[] All<T>() where T : Component => (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));

	private static void Show() {
		Console.WriteLine($"scene {Application.loadedLevelName} time {Time.time:0.00}");
		var menu = MainMenuStateController.SharedInstance();
		var game = GameController.SharedGameController();
		if (menu != null) {
			Console.WriteLine($"menu {menu.GetState()} {(menu.IsMoving() ? "moving" : "still")}, bunny name {GameObject.Find("BunnyName").GetComponent<TextMesh>().text}");
			var levels = UnityEngine.Object.FindObjectOfType(typeof(SelectLevelMenuController)) as SelectLevelMenuController;
			// A level counts as unlocked when its button background has exactly the unlocked
			// colour; Substring(5) drops the "Level" prefix, so "Level12" prints as 12.
			Console.WriteLine("unlocked levels: " + string.Join(" ", levels.levels.Where(l => l.Find("ButtonBG").renderer.material.color == levels.unlockedColour).Select(l => l.name.Substring(5))));
			Console.WriteLine("arrows: " + string.Join(", ", new[] { "howto_left", "howto_right", "level_left", "level_right" }.Select(a => a + " " + Shown(Any(a)))));
		} else if (game != null) {
			Console.WriteLine($"state {game.GetState()}; music {(game.IsMusicOn() ? "on" : "off")} {(game.audio.isPlaying ? "playing" : "stopped")}; sfx {(game.IsSFXOn() ? "on" : "off")}; ambient {RenderSettings.ambientLight}");
			Console.WriteLine($"pause menu {Shown(game.pauseMenu)}" + (game.arStatusText != null ? $"; ar_status {Shown(game.arStatusText.gameObject)}" : ""));
			Console.WriteLine("hud: " + string.Join(", ", Scenes.HudButtons.Select(Any).Select(b => $"{b.name} {Shown(b)} {b.GetComponent<GUITexture>().pixelInset}")));
			UnityScript.Lang.Array bunnies = game.GetBunniesOnStage();
			for (int i = 0; i < bunnies.length; i++) {
				var b = (BunnyController)bunnies[i];
				var status = b.GetComponent<BunnyStatusController>();
				var dropped = (UnityScript.Lang.Array)Field(b, "_bombsDropped");
				Console.WriteLine($"bunny {b.name} {b.bunnyMode} {b.GetMatController().bunnyType} at {b.transform.position} facing {b.transform.eulerAngles.y:0}"
					+ $" health {Field(status, "_currentHealth")} {(b.IsAlive() ? "alive" : "dead")}{(b.gameObject.active ? "" : " disabled")} speed {b.speed:0.00}"
					+ $" bombs {dropped?.length ?? 0}/{b._bombsDroppedMax} clip {b.animation.playingClip ?? "none"} meter {status.bunnyStatus.bgMeter.color.a:0.00}");
			}
			Block[] blocks = All<Block>();
			// The destructible count adds Block components of destructible type to the crates
			// carrying DestructibleBlock.
			Console.WriteLine($"blocks: fixed {blocks.Count(b => b.blockType == BlockType.Fixed)}, destructible {blocks.Count(b => b.blockType == BlockType.Destructible) + All<DestructibleBlock>().Length}; ground tiles {All<GroundTile>().Length}; splats {GameObject.Find("ChocolateMess").transform.childCount}");
			foreach (PowerUp p in All<PowerUp>()) Console.WriteLine($"powerup {p.powerupType} at {p.transform.position}");
			foreach (EasterEggBomb e in All<EasterEggBomb>())
				Console.WriteLine($"bomb {e.GetComponentInChildren(typeof(Renderer)).renderer.material.mainTexture.name} at {e.transform.position} {(e.collider.isTrigger ? "passable" : "solid")}");
		} else {
			var bunny = UnityEngine.Object.FindObjectOfType(typeof(BunnyMatController)) as BunnyMatController;
			if (bunny != null) Console.WriteLine("bunny texture " + bunny.GetComponentInChildren(typeof(Renderer)).renderer.material.mainTexture.name);
			GameObject spill = Any("Spill");
			if (spill != null) Console.WriteLine($"spill {Shown(spill)} scale {spill.transform.localScale}");
		}
		// Printed for every scene, in key order, since the prefs are held sorted.
		Console.WriteLine("prefs: " + string.Join(" ", PlayerPrefs.All().Select(p => p.Key + "=" + p.Value)));
	}
}
