// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform,
// Instantiate/Destroy, inspector attributes and Debug.
// Objects live in a world (EngineLoop) as root GameObjects with child transforms; a root made a prefab
// (EngineLoop.MakePrefab) is kept out of the world: it is neither found, updated nor unloaded, only cloned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value ?? ""; }

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is null ? destroyed : other is Object o && this == o;
		public override int GetHashCode() => instanceId;

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => Clone(original, parent, instantiateInWorldSpace);

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Dead(obj)) EngineLoop.ScheduleDestroy(obj, t);
		}

		public int GetInstanceID() => instanceId;

		// every live component of type T on an active object in the world
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject root in EngineLoop.roots.ToArray())
				foreach (GameObject go in root.Tree())
					if (go.activeInHierarchy)
						foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		// ---- Instantiate: clone the hierarchy, copy serialized fields, point references inside it at the clones
		static T Clone<T>(T original, Transform parent, bool worldStays) where T : Object
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				var copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextId;
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(src, map);
			clone.name = src.name + "(Clone)";
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			Transform t = clone.transform, st = src.transform;
			if (parent == null) {
				EngineLoop.roots.Add(clone);
				t.localPosition = st.position;
				t.localRotation = st.rotation;
			} else {
				t.parentT = parent;
				parent.children.Add(t);
				if (worldStays) { t.position = st.position; t.rotation = st.rotation; }
			}
			EngineLoop.Refresh(clone);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, activeFlag = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyPose(src.transform);
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentT = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

		// engine components copy all their state; game scripts copy what Unity serializes (public fields)
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; Array.IndexOf(EngineBases, t) < 0; t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!engine && !IsSerialized(f)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map));
				}
			}
		}

		/// <summary>
		/// Only public, non-readonly fields count here, so a private field marked SerializeField is
		/// never copied. Unity does copy such a field to the clone.
		/// </summary>
		static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.IsPublic;

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
			if (v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList list && t.IsGenericType) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(CloneValue(e, map));
				return nl;
			}
			// Dictionaries are copied to the clone here. Unity does not serialize them, so in
			// Unity the clone keeps its own initial value.
			if (v is IDictionary dict && t.IsGenericType) {
				var nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) nd[e.Key] = CloneValue(e.Value, map);
				return nd;
			}
			if (t.IsValueType) {
				if (t.Namespace == "UnityEngine") return v;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.FieldType.IsPrimitive) f.SetValue(v, CloneValue(f.GetValue(v), map));
				return v;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true) {
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type bt = t; bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f)) f.SetValue(n, CloneValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isPrefab;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inWorld)
		{
			this.name = name;
			// Every object gets a RectTransform here, unlike Unity, where a plain GameObject gets
			// a Transform.
			transform = new RectTransform();
			Attach(transform);
			if (inWorld) EngineLoop.roots.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => activeFlag && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		internal bool inWorld { get { GameObject r = transform.root.gameObject; return !r.isPrefab && !r.destroyed; } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			EngineLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb) EngineLoop.RefreshBehaviour(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentT) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		// calls the named method on every MonoBehaviour of this (active) object
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) EngineLoop.CallMessage(mb, methodName, value);
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.Tree()) yield return go;
		}

		// a name with '/' is a path from a root object; otherwise any active object of that name
		public static GameObject Find(string name)
		{
			if (name.Contains('/')) {
				string[] parts = name.TrimStart('/').Split('/', 2);
				foreach (GameObject root in EngineLoop.roots.ToArray())
					if (root.name == parts[0] && root.activeInHierarchy) {
						Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject root in EngineLoop.roots.ToArray())
				foreach (GameObject go in root.Tree())
					if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in EngineLoop.roots.ToArray())
				foreach (GameObject go in root.Tree())
					if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// There is no enabled flag here, so this is only activeInHierarchy. Unity also requires
		/// the behaviour to be enabled.
		/// </summary>
		public bool isActiveAndEnabled => gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// lifecycle state kept by EngineLoop
		internal bool awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 0)
				?? throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
			var routine = (IEnumerator)EngineLoop.Call(m, this, null);
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.methodName == methodName);

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;

		// local -> parent space is T * R * S; the chain of parents composes it up to world space
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) => Math.Abs(b) < 1e-8f ? 0f : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		// about the object's own axes
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (Transform a = p; a != null; a = a.parentT)
				if (a == this) throw new InvalidOperationException("SetParent would make " + name + " its own ancestor");
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool prefab = root.gameObject.isPrefab;
			if (parentT != null) parentT.children.Remove(this);
			else EngineLoop.roots.Remove(gameObject);
			parentT = p;
			if (p != null) p.children.Add(this);
			else {
				gameObject.isPrefab = prefab;
				if (!prefab) EngineLoop.roots.Add(gameObject);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.Refresh(gameObject);
		}

		// relative path of child names, e.g. "Panel/Scroll View/Content"; inactive children are found too
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		internal virtual void CopyPose(Transform src)
		{
			localPosition = src.localPosition;
			localRotation = src.localRotation;
			localScale = src.localScale;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);

		internal override void CopyPose(Transform src)
		{
			base.CopyPose(src);
			if (src is RectTransform r) sizeDelta = r.sizeDelta;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public static class Debug
	{
		// host switches: Mute silences Log; isDebugBuild is what the game reads
		public static bool Mute;
		/// <summary>
		/// Settable here; in Unity it is read-only and fixed by the build.
		/// </summary>
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) { if (!Mute) Console.WriteLine(message); }
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}
}
