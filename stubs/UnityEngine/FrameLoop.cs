// Stand-in for the Unity engine: the frame loop the host drives (EngineLoop.Step), Time, coroutines and their
// yield instructions, Invoke timers, deferred Destroy and the script lifecycle (Awake, Start, Update, LateUpdate,
// OnTriggerEnter), all found on the scripts by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation { }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame = -1;
		internal bool done;
	}

	public static class EngineLoop
	{
		const float Eps = 1e-5f;

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float due)> timedDestroys = new List<(Object, float)>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int deferDepth;

		public static bool InFrame { get; private set; }

		// one frame: Start (first frame of a script), Update, coroutines, Invoke timers, LateUpdate,
		// destroys, then a scene switch asked for during the frame; input fed by the host lasts this frame
		public static void Step(float dt)
		{
			if (InFrame) throw new InvalidOperationException("EngineLoop.Step called inside a frame");
			InFrame = true;
			try {
				Time.frameCount++;
				Time.unscaledTime += dt;
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;

				MonoBehaviour[] snap = behaviours.ToArray();
				foreach (MonoBehaviour b in snap)
					if (!b.started && Runs(b)) {
						b.started = true;
						CallLifecycle(b, "Start");
					}
				foreach (MonoBehaviour b in snap) if (b.started && Runs(b)) CallLifecycle(b, "Update");
				RunCoroutines();
				RunInvokes();
				foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Runs(b)) CallLifecycle(b, "LateUpdate");

				foreach (var td in timedDestroys.ToArray())
					if (Time.time + Eps >= td.due) { timedDestroys.Remove(td); pendingDestroys.Add(td.obj); }
				FlushDestroys();
				SceneManager.ApplyPending();
			} finally {
				InFrame = false;
				Input.EndFrame();
			}
		}

		// forget every object, scene, timer, pref, input and clock value (for tests)
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in root.Tree()) {
					go.destroyed = true;
					foreach (Component c in go.components) c.destroyed = true;
				}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			timedDestroys.Clear();
			pendingDestroys.Clear();
			deferDepth = 0;
			Time.deltaTime = Time.time = Time.unscaledTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			SceneManager.ResetState();
			PlayerPrefs.ResetState();
			Resources.ResetState();
			Input.ResetState();
			Application.isQuitRequested = false;
			Social.ResetState();
		}

		// takes a root object out of the world: a template for Instantiate that never runs, is never found, never unloaded
		public static GameObject MakePrefab(GameObject go)
		{
			if (go.transform.parent != null) go.transform.SetParent(null, false);
			roots.Remove(go);
			go.isPrefab = true;
			Refresh(go);
			return go;
		}

		// a trigger contact found by the host: OnTriggerEnter(other) on every script of target
		public static void SendTriggerEnter(GameObject target, Collider other)
		{
			if (target == null || !target.activeInHierarchy) return;
			foreach (Component c in target.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), "OnTriggerEnter", 1);
				if (m != null) Call(m, mb, new object[] { other });
			}
		}

		// ---- lifecycle
		static bool Runs(MonoBehaviour b) => b.onEnabled && !b.destroyed;

		internal static void BeginBuild() => deferDepth++;
		internal static void EndBuild()
		{
			if (--deferDepth == 0) foreach (GameObject root in roots.ToArray()) Refresh(root);
		}

		// brings the scripts below go in line with their object's state: Awake once active, then running while active
		internal static void Refresh(GameObject go)
		{
			if (deferDepth > 0) return;
			foreach (GameObject g in go.Tree())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) RefreshBehaviour(mb);
		}

		internal static void RefreshBehaviour(MonoBehaviour b)
		{
			if (deferDepth > 0 || b.destroyed) return;
			GameObject go = b.gameObject;
			if (!b.awoken && go.inWorld && go.activeInHierarchy) {
				b.awoken = true;
				CallLifecycle(b, "Awake");
			}
			bool active = !b.destroyed && go.inWorld && go.activeInHierarchy;
			b.onEnabled = active && b.awoken;
			if (!active) StopCoroutines(b, c => true);
		}

		internal static object CallLifecycle(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			return m == null ? null : Call(m, b, null);
		}

		// the most derived method of that name and parameter count, private ones included
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethod) { found = m; break; }
			return methods[(type, name, argc)] = found;
		}

		// exceptions thrown by scripts reach the host unwrapped
		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void CallMessage(MonoBehaviour b, string name, object value)
		{
			MethodInfo m1 = FindMethod(b.GetType(), name, 1), m0 = FindMethod(b.GetType(), name, 0);
			if (m1 != null && (value != null || m0 == null)) {
				Type pt = m1.GetParameters()[0].ParameterType;
				if (value is IConvertible && pt.IsPrimitive && value.GetType() != pt) value = Convert.ChangeType(value, pt);
				Call(m1, b, new[] { value });
			} else if (m0 != null) Call(m0, b, null);
		}

		// ---- coroutines: the first part runs at once, the rest after Update once the yielded wait is over
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (!owner.gameObject.inWorld || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); } catch { c.done = true; throw; }
			if (c.done) return;
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.waitFor = y;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c) => c.waitFor switch {
			WaitForSeconds _ => Time.time + Eps >= c.resumeAt,
			_ => true,
		};

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.lastFrame != Time.frameCount && Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (c.owner == owner && match(c)) c.done = true;
		}

		// ---- Invoke: scaled time; keeps running while the object is inactive, ends with the script
		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray()) {
				if (!invokes.Contains(inv)) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time + Eps < inv.due) continue;
				invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(m, inv.owner, null);
			}
		}

		// ---- Destroy: at the end of the frame, or after t seconds of scaled time
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0) timedDestroys.Add((obj, Time.time + t));
			else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		static void FlushDestroys()
		{
			while (pendingDestroys.Count > 0) {
				Object[] list = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				var all = new List<GameObject>(go.Tree());
				foreach (GameObject g in all) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				Transform t = go.transform;
				if (t.parentT != null) t.parentT.children.Remove(t);
				else roots.Remove(go);
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (obj is Component comp) {
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			} else obj.destroyed = true;
		}

		// scene unload: every world object goes at once
		internal static void UnloadScene()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			behaviours.RemoveAll(b => b.destroyed);
		}
	}
}
