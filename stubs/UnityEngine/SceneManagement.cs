// Stand-in for the Unity engine: UnityEngine.SceneManagement. The host registers one builder per scene
// (SceneManager.RegisterScene); loading a scene unloads the world (except DontDestroyOnLoad objects) and runs the
// builder. Scripts get Awake/OnEnable only after the builder has made the whole scene, as when Unity loads one.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }

		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public bool IsValid() => name != null;
		public override string ToString() => name;
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		static Scene active = new Scene(null, -1);
		static string pending;
		static AsyncOperation pendingOp;

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes[name] = (buildIndex, build);
		}

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) => Request(sceneName, null);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Request(sceneName, op);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex));

		static string NameOf(int index)
		{
			foreach (var s in scenes) if (s.Value.index == index) return s.Key;
			throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been registered");
		}

		// inside a frame the switch waits for the frame's end; outside one it happens now
		static void Request(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered");
			pending = name;
			pendingOp = op;
			if (!EngineLoop.InFrame) ApplyPending();
		}

		internal static void ApplyPending()
		{
			if (pending == null) return;
			string name = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			pendingOp = null;
			EngineLoop.UnloadScene();
			var s = scenes[name];
			active = new Scene(name, s.index);
			EngineLoop.BeginBuild();
			try {
				s.build?.Invoke();
			} finally {
				EngineLoop.EndBuild();
			}
			if (op != null) op.isDone = true;
		}

		internal static void ResetState()
		{
			scenes.Clear();
			active = new Scene(null, -1);
			pending = null;
			pendingOp = null;
		}
	}
}
