// Test helper: boots the example's scenes (the Unity Player's part) and plays them with its typed commands.
using System;
using System.IO;
using TryBitRun.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TryBitRun.Tests {
	/// <summary>
	/// This class swaps Console.Out and uses shared engine state, so tests must not run in
	/// parallel, which the assembly attribute in PrefsTests ensures.
	/// </summary>
	public sealed class Game : IDisposable {
		public readonly StringWriter Log = new StringWriter();
		readonly TextWriter console = Console.Out;
		readonly Player player;

		// progress: null for a first launch, else set on agreed prefs before the first scene; scene: where to start
		public Game(Action<PlayerPrefsManager> progress = null, string scene = null, bool debug = false)
		{
			// PrefsTests show that after a reset the manager reports a first launch, so each game
			// starts without earlier saved state.
			EngineLoop.Reset();
			// Console output goes to Log until Dispose restores the console. A failed command
			// shows the log as its assert message.
			Console.SetOut(Log);
			if (progress != null) {
				// Prefs are written before Player.Boot so the first scene reads this progress.
				PlayerPrefsManager man = new GameObject("Setup").AddComponent<PlayerPrefsManager>();
				man.init();
				man.setPrefsLisenceAgree();
				progress(man);
			}
			Player.Boot(debug, null);
			// The scene is loaded after Boot, so the boot runs first and play starts in this
			// scene.
			if (scene != null) SceneManager.LoadScene(scene);
			player = new Player(Log);
		}

		public void Dispose() => Console.SetOut(console);

		public Game Do(params string[] lines)
		{
			foreach (string line in lines) {
				Assert.True(player.Execute(line), Log.ToString());
				// every text a scene reaches is in the game's data
				foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
					Assert.DoesNotContain("★★★Text not found.★★★", t.text);
			}
			return this;
		}

		// a tutorial of n pages: each page typed out, then tapped on
		public Game Pages(int n)
		{
			for (int i = 0; i < n; i++) Do("wait 4", "tap TutorialButton");
			return this;
		}

		public static string Scene => SceneManager.GetActiveScene().name;
		public static T Find<T>(string name) where T : Component => Player.Newest<T>(name);
		public static bool Shown(string name) => Player.Newest<Transform>(name) != null;
		public static bool Tappable(string name) => Player.Newest<Button>(name, b => b.IsInteractable()) != null;
		public static string Text(string name) => Find<Text>(name)?.text;
		public static GameObject Robot => GameObject.Find("BitRobo3D");
		/// <summary>
		/// This reads through PlayerPrefsElite, so a key that was never written reads 0.
		/// </summary>
		public static int Pref(string key) => PlayerPrefsElite.GetInt(key);
	}
}
