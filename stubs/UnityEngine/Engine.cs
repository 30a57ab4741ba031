// Stand-in for the Unity engine, which is not available here; no part of the game.
// The scene, the frame loop and scene loading that the host drives, with time, application, screen,
// PlayerPrefs and the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	// what the host (Unity's player loop) does: scenes, frames, prefabs
	public static class EngineHost {
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool building;
		internal static long frame;
		internal static double now, levelLoaded;
		private static string _pendingLevel;

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		// an empty world: no scene, time 0, no input, the gamepad slid in, empty PlayerPrefs
		public static void Reset() {
			foreach (GameObject g in scene.ToList()) DestroyNow(g);
			pendingDestroy.Clear();
			builders.Clear();
			frame = 0;
			now = levelLoaded = 0;
			_pendingLevel = null;
			Application.isLoadingLevel = false;
			Application.loadedLevelName = "";
			Input.Release();
			AndroidJavaObject.configuration.Set("navigationHidden", 2);
			PlayerPrefs.Use(null);
			Physics.contacts.Clear();
		}

		// keeps a GameObject and its children outside the scene until Instantiate clones them into it
		public static void MakePrefab(GameObject go) {
			go.inScene = false;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		public static GameObject[] Objects() => scene.ToArray();

		internal static bool Knows(string level) => builders.ContainsKey(level);

		internal static void Request(string level) { _pendingLevel = level; }

		// empties the scene, makes its objects and wires them, then awakens them in the order they were made
		public static void LoadScene(string name) {
			_pendingLevel = null;
			Console.WriteLine("scene: " + name);
			foreach (GameObject g in scene.ToList()) DestroyNow(g);
			pendingDestroy.Clear();
			Physics.contacts.Clear();
			Application.loadedLevelName = name;
			levelLoaded = now;
			building = true;
			try {
				builders[name]();
			} finally {
				building = false;
			}
			Application.isLoadingLevel = false;
			foreach (GameObject g in scene.ToList()) if (g.active) g.Activate();
		}

		private static List<MonoBehaviour> Live() => scene.SelectMany(g => g.Behaviours()).Where(b => b.live).ToList();

		// one frame: pending Starts, FixedUpdate, the physics step, Update, coroutines, then destruction
		public static void Frame() {
			frame++;
			now += FrameTime;
			foreach (MonoBehaviour mb in Live()) {
				if (mb.live && !mb.started) {
					mb.started = true;
					mb.Invoke("Start", null, false);
				}
			}
			foreach (MonoBehaviour mb in Live()) if (mb.live && mb.started) mb.Invoke("FixedUpdate", null, false);
			Physics.Step();
			foreach (MonoBehaviour mb in Live()) if (mb.live && mb.started) mb.Invoke("Update", null, false);
			foreach (MonoBehaviour mb in scene.SelectMany(g => g.Behaviours()).ToList()) {
				foreach (Coroutine c in mb.routines.ToList()) {
					if (mb.destroyed || !mb.gameObject.active || !mb.routines.Contains(c)) break;
					if (c.Ready) c.Resume();
					if (c.done) mb.routines.Remove(c);
				}
			}
			foreach (var p in pendingDestroy.Where(p => p.at <= now + 1e-6).ToList()) {
				pendingDestroy.Remove(p);
				DestroyNow(p.obj);
			}
			Input.EndFrame();
			if (_pendingLevel != null) LoadScene(_pendingLevel);
		}

		// OnDisable and OnDestroy, then the object (with its children) is gone and compares equal to null
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToList()) DestroyNow(c);
				g.transform.Unlink();
				scene.Remove(g);
				g.inScene = false;
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					if (mb.live) { mb.live = false; mb.Invoke("OnDisable", null, false); }
					if (mb.awoken) mb.Invoke("OnDestroy", null, false);
					mb.routines.Clear();
				}
				if (!(c is Transform)) c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}
	}

	public static class Time {
		public static float time => (float)EngineHost.now;
		public static float deltaTime => EngineHost.FrameTime;
		public static float fixedDeltaTime => EngineHost.FrameTime;
		public static float timeSinceLevelLoad => (float)(EngineHost.now - EngineHost.levelLoaded);
	}

	public static class Application {
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static bool isLoadingLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		// the scene loads at the end of this frame
		public static void LoadLevel(string name) {
			if (!EngineHost.Knows(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			isLoadingLevel = true;
			EngineHost.Request(name);
		}
	}

	public static class Screen {
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 320;
	}

	// kept in memory; read from and saved to a plain text file of key=value lines when the host names one
	public static class PlayerPrefs {
		private static readonly SortedDictionary<string, int> prefs = new SortedDictionary<string, int>();
		private static string _path;

		public static void Use(string path) {
			prefs.Clear();
			_path = path;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				int eq = line.LastIndexOf('=');
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) prefs[line.Substring(0, eq)] = v;
			}
		}

		public static IEnumerable<KeyValuePair<string, int>> All() => prefs;

		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key) => prefs.TryGetValue(key, out int v) ? v : 0;

		public static void SetInt(string key, int value) {
			prefs[key] = value;
			if (_path != null) File.WriteAllLines(_path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class Gizmos {
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
