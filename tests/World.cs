using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine is one world shared by the process: each test starts it empty, as a new run of the game would.
public static class World {
	public static void Fresh() {
		EngineHost.Reset();
		// A fixed seed keeps random outcomes identical between runs.
		Random.InitState(1);
		// Clear the private singleton so no earlier test's LevelController survives.
		typeof(LevelController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		EasterEggBomb.groundTileSize = -1;
	}

	public static void Frames(int n) {
		for (int i = 0; i < n; i++) EngineHost.Frame();
	}
}
