// Replacement for the iTween plugin: tweens of position, rotation, scale and plain values described by a hashtable
// of arguments (keys case-insensitive). Each tween is a component on the tweened object, so the engine's frame loop
// runs it in scaled time and it goes when the object is destroyed.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, easeOutCirc }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	string kind;	// move, moveadd, rotate, rotateadd, scale, punchscale, value
	bool local, running, stopped, reverse;
	float delay, time, elapsed;
	EaseType ease;
	LoopType loop;
	Vector3 from, to;
	float fromValue, toValue;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move");
	public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, "moveadd");
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate");
	public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, args, "rotateadd");
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale");
	public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, "punchscale");
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value");

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Halt();
	}

	static void Launch(GameObject target, Hashtable args, string kind)
	{
		if (target == null) throw new ArgumentNullException(nameof(target), "iTween." + kind + " needs a live GameObject");
		iTween t = target.AddComponent<iTween>();
		t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.kind = kind;
		t.time = t.Num("time", 1f);
		t.delay = t.Num("delay", 0f);
		t.local = t.args["islocal"] is bool l && l;
		t.ease = t.Choice("easetype", EaseType.easeOutExpo);
		t.loop = t.Choice("looptype", LoopType.none);
	}

	float Num(string key, float def) => args[key] == null ? def : Convert.ToSingle(args[key], CultureInfo.InvariantCulture);
	T Choice<T>(string key, T def) where T : struct, Enum => args[key] is T e ? e : args[key] is string s && Enum.TryParse(s, true, out T p) ? p : def;

	void Update()
	{
		if (stopped) return;
		if (args == null) { Halt(); return; }
		float dt = Time.deltaTime;
		if (!running) {
			delay -= dt;
			if (delay > 0) return;
			dt = -delay;
			running = true;
			Begin();
		}
		elapsed += dt;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(p);
		if (stopped || p < 1f) return;
		Callback("oncomplete", null);
		if (stopped) return;
		if (loop == LoopType.none) Halt();
		else {
			elapsed = 0;
			if (loop == LoopType.pingPong) reverse = !reverse;
		}
	}

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	static string Group(string k) => k.StartsWith("move") ? "move" : k.StartsWith("rotate") ? "rotate" : k;

	// start values are read once the delay is over; a newer tween of the same kind replaces a running one
	void Begin()
	{
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.running && !other.stopped && kind != "value" && Group(other.kind) == Group(kind)) other.Halt();
		if (kind == "value") {
			fromValue = Num("from", 0f);
			toValue = Num("to", 0f);
			return;
		}
		bool rot = kind.StartsWith("rotate");
		from = kind.StartsWith("move") ? (local ? transform.localPosition : transform.position)
			: rot ? (local ? transform.localEulerAngles : transform.eulerAngles) : transform.localScale;
		if (kind.EndsWith("add") || kind == "punchscale") {
			Vector3 amount = Axes(args["amount"] is Vector3 a ? a : Vector3.zero);
			to = kind == "punchscale" ? amount : from + amount;
			return;
		}
		Vector3 target = Axes(args[kind == "move" ? "position" : rot ? "rotation" : "scale"] is Vector3 v ? v : from);
		to = rot ? from + new Vector3(Mathf.DeltaAngle(from.x, target.x), Mathf.DeltaAngle(from.y, target.y), Mathf.DeltaAngle(from.z, target.z)) : target;
	}

	Vector3 Axes(Vector3 v) => new Vector3(Num("x", v.x), Num("y", v.y), Num("z", v.z));

	void Apply(float p)
	{
		float e = Ease(ease, reverse ? 1f - p : p);
		if (kind == "value") {
			Callback("onupdate", fromValue + (toValue - fromValue) * e);
			return;
		}
		Vector3 v = Vector3.LerpUnclamped(from, to, e);
		switch (kind) {
		case "move": case "moveadd":
			if (local) transform.localPosition = v; else transform.position = v;
			break;
		case "rotate": case "rotateadd":
			if (local) transform.localEulerAngles = v; else transform.eulerAngles = v;
			break;
		case "scale":
			transform.localScale = v;
			break;
		case "punchscale":
			// a shake that dies away and ends on the start scale
			transform.localScale = from + to * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p));
			break;
		}
		Callback("onupdate", null);
	}

	// onupdate / oncomplete: a method name sent to every script of the onupdatetarget / oncompletetarget object
	// (default: the tweened one) with the current value or the ...params argument
	void Callback(string key, object value)
	{
		if (!(args[key] is string method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (target == null) return;
		target.SendMessage(method, value ?? args[key + "params"]);
	}

	static float Ease(EaseType type, float t)
	{
		float u = 1f - t;
		switch (type) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return 1f - u * u;
		case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeOutCirc: return Mathf.Sqrt(1f - u * u);
		default: return t;
		}
	}
}
