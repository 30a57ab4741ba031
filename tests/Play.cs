/*
 * Gives each test a freshly reset world and collects the program's console text, which tests read
 * after driving the program through Start and Do. The constructor swaps Console.Out for a buffer
 * and Dispose restores it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Runs the example as a player would: its options, then its commands; the console is kept to read.
public abstract class Play : IDisposable {
	private readonly StringWriter _output = new StringWriter();
	/// <summary>
	/// Taken before the constructor redirects the console, so Dispose can put it back.
	/// </summary>
	private readonly TextWriter _console = Console.Out;

	protected Play() {
		World.Fresh();
		Console.SetOut(_output);
	}

	public void Dispose() { Console.SetOut(_console); }

	protected string Output => _output.ToString();

	protected static void Start(params string[] args) { Program.Start(args, TextReader.Null); }

	protected static void Do(params string[] commands) {
		foreach (string c in commands) Program.Command(c);
	}

	// the console since the last call
	protected string Said() {
		string said = _output.ToString();
		_output.GetStringBuilder().Clear();
		return said;
	}

	/// <summary>
	/// Text from the last "&gt; show" onward; if no show has run yet, Substring is given -1 and
	/// throws.
	/// </summary>
	protected string LastShow() => Output.Substring(Output.LastIndexOf("> show"));

	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static BunnyController Bunny(string name) => Find(name).GetComponent<BunnyController>();
	protected static GameController Game => GameController.SharedGameController();

	// the player's bunny, with the lights up
	protected static BunnyController Level(string scene, params string[] args) {
		// Two extra slots hold the scene option, so Level("Level2Scene", "x") starts with --scene
		// Level2Scene x.
		string[] all = new string[args.Length + 2];
		all[0] = "--scene";
		all[1] = scene;
		args.CopyTo(all, 2);
		Start(all);
		Do("frames 60");
		Assert.Equal(GameState.Playing, Game.GetState());
		return Bunny("Player");
	}

	protected static void AssertInOrder(string text, params string[] parts) {
		int at = 0;
		foreach (string part in parts) {
			int found = text.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing, in order: " + part + "\n" + text);
			// Each part is searched only after the end of the previous match, so parts given in
			// reverse order fail.
			at = found + part.Length;
		}
	}
}
