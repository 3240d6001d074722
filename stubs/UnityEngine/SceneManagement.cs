// Stand-in for the Unity engine: UnityEngine.SceneManagement. The host registers one builder per scene
// (SceneManager.RegisterScene); loading a scene unloads the world and runs the builder. Scripts get Awake only
// after the builder has made the whole scene, as when Unity loads one.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }

		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		static Scene active = new Scene(null, -1);
		static string pending;

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes[name] = (buildIndex, build);
		}

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) => Request(sceneName);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));

		// the game never waits on the result
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Request(sceneName);
			return new AsyncOperation();
		}

		static string NameOf(int index)
		{
			foreach (var s in scenes) if (s.Value.index == index) return s.Key;
			throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been registered");
		}

		// inside a frame the switch waits for the frame's end; outside one it happens now
		static void Request(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered");
			pending = name;
			if (!EngineLoop.InFrame) ApplyPending();
		}

		internal static void ApplyPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			EngineLoop.UnloadScene();
			var s = scenes[name];
			active = new Scene(name, s.index);
			EngineLoop.BeginBuild();
			try {
				s.build?.Invoke();
			} finally {
				EngineLoop.EndBuild();
			}
		}

		internal static void ResetState()
		{
			scenes.Clear();
			active = new Scene(null, -1);
			pending = null;
		}
	}
}
