// The Unity Player's part: boots the first scene, runs the frame loop and carries out the typed commands
// (the taps, keys, swipes and contacts a player and the physics engine would give the game).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TryBitRun.Example {
	/// <summary>
	/// Holds the output writer and a quit flag. Each command echoes itself and any error to that
	/// writer; tap, key, slide, touch, swipe and hit each run one frame after acting, so the game
	/// reacts before the next command.
	/// </summary>
	public class Player {
		/// <summary>
		/// Sixty frames per simulated second; wait uses the same rate, so "wait 1" runs 60 frames
		/// and "wait 0.5" runs 30.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		/// <summary>
		/// The press point for touch and for swipes; a swipe's end point is this position plus its
		/// DX DY.
		/// </summary>
		static readonly Vector2 ScreenCenter = new Vector2(960, 540);

		readonly TextWriter output;
		bool quit;

		public Player(TextWriter output) { this.output = output; }

		// true after `quit` or once the game called Application.Quit
		public bool Finished => quit || Application.isQuitRequested;

		// sets the build switches, the prefs file (null: memory only), registers every scene and loads the first;
		// call again after EngineLoop.Reset() (which forgets the scenes)
		public static void Boot(bool debug, string prefsFile, bool log = false, bool sounds = false)
		{
			Debug.isDebugBuild = debug;
			Debug.Mute = !log;
			AudioSource.PrintPlays = sounds;
			PlayerPrefs.FilePath = prefsFile;
			Scenes.Register();
			SceneManager.LoadScene("TitleLoadingScene");
		}

		public static void Step(int frames = 1)
		{
			// Stops early once the game has requested quit, so a long wait runs no frames after
			// Application.Quit.
			for (int i = 0; i < frames && !Application.isQuitRequested; i++) EngineLoop.Step(FrameTime);
		}

		// one typed command; false (with an error line) when it could not be carried out
		public bool Execute(string line)
		{
			line = line.Trim();
			// Blank lines and lines starting with "#" return true without an echo, so script
			// comments never count as failures.
			if (line.Length == 0 || line.StartsWith("#")) return true;
			output.WriteLine("> " + line);
			// A null separator splits on any whitespace and RemoveEmptyEntries drops repeats; the
			// trimmed line is non-empty here, so w[0] always exists.
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			try {
				switch (w[0].ToLowerInvariant()) {
				case "wait":
					if (w.Length != 2 || !TryFloat(w[1], out float s) || s < 0) return Error("usage: wait SECONDS");
					Step((int)Math.Round(s * 60f));
					return true;
				case "tap": return w.Length == 2 ? Tap(w[1]) : Error("usage: tap NAME");
				case "key":
					// ignoreCase lets "Escape" and "escape" both parse to the same KeyCode.
					if (w.Length != 2 || !Enum.TryParse(w[1], true, out KeyCode key)) return Error("usage: key escape|return|space");
					Input.PressKey(key);
					Step();
					return true;
				case "slide":
					if (w.Length != 3 || !TryFloat(w[2], out float v)) return Error("usage: slide NAME VALUE");
					// Only interactable sliders are searched; the value is set directly, and the
					// frame that follows lets listeners react.
					Slider slider = Newest<Slider>(w[1], sl => sl.IsInteractable());
					if (slider == null) return Error("no slider " + w[1]);
					slider.value = v;
					Step();
					return true;
				case "touch":
					Input.Tap(new Vector3(ScreenCenter.x, ScreenCenter.y, 0));
					Step();
					return true;
				case "swipe":
					if (w.Length != 4 || !TryFloat(w[2], out float dx) || !TryFloat(w[3], out float dy)) return Error("usage: swipe NAME DX DY");
					return Swipe(w[1], dx, dy);
				case "hit": return w.Length == 2 ? Hit(w[1]) : Error("usage: hit NAME");
				case "show": Show(); return true;
				case "quit": quit = true; return true;
				default: return Error("unknown command: " + w[0] + " (wait, tap, key, slide, touch, swipe, hit, show, quit)");
				}
			} catch (Exception e) {
				// An exception from the game during a command becomes one error line with its
				// type, message and first stack frame, so the command loop keeps going.
				return Error(e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
			}
		}

		bool Error(string message)
		{
			output.WriteLine("error: " + message);
			return false;
		}

		static string FirstFrame(Exception e)
		{
			// A null StackTrace is treated as empty, which gives an empty frame text.
			string st = e.StackTrace ?? "";
			int nl = st.IndexOf('\n');
			return (nl < 0 ? st : st.Substring(0, nl)).Trim();
		}

		/// <summary>
		/// Invariant culture makes "0.5" parse the same on every machine locale.
		/// </summary>
		static bool TryFloat(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

		// ---- finding objects by name or by a path suffix "a/b"
		public static string PathOf(Transform t) => (t.parent == null ? "" : PathOf(t.parent) + "/") + t.name.Replace("(Clone)", "");

		/// <summary>
		/// With a slash, the name must match whole trailing path segments because both sides start
		/// with "/": "b/c" matches "a/b/c" but not "ab/c". Without a slash, only the object's own
		/// name counts, with "(Clone)" dropped.
		/// </summary>
		public static bool Matches(Transform t, string name) => name.Contains('/') ? ("/" + PathOf(t)).EndsWith("/" + name.TrimStart('/')) : t.name.Replace("(Clone)", "") == name;

		// the most recently created matching component on an active object
		public static T Newest<T>(string name, Predicate<T> ok = null) where T : Component
		{
			T best = null;
			foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
				if (Matches(c.transform, name) && (ok == null || ok(c)) && (best == null || c.GetInstanceID() > best.GetInstanceID())) best = c;
			return best;
		}

		bool Tap(string name)
		{
			Button b = Newest<Button>(name, x => x.IsInteractable());
			if (b == null) return Error("no active interactable button " + name);
			// The click goes straight to the button's handler without a raycast, so covering
			// panels do not block it.
			b.OnPointerClick(new PointerEventData());
			Step();
			return true;
		}

		// StageN / RunN: the swipe button of that floor on the title's story / run ring
		static StageSelector Selector(string name)
		{
			bool story = name.StartsWith("Stage", StringComparison.OrdinalIgnoreCase);
			bool run = name.StartsWith("Run", StringComparison.OrdinalIgnoreCase);
			if (story || run) {
				// "Stage3" looks for the label "STAGE3" under StageSelectCanvas, and "Run2" looks
				// for "STAGE2" under RunStageSelectCanvas. The TextMesh's parent floor must sit
				// directly under that canvas.
				string label = "STAGE" + name.Substring(story ? 5 : 3), canvas = story ? "StageSelectCanvas" : "RunStageSelectCanvas";
				foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType<TextMesh>()) {
					Transform floor = tm.transform.parent;
					if (tm.name == "StageText" && tm.text == label && floor != null && floor.parent != null && floor.parent.name == canvas)
						return floor.Find("SwipeButton")?.GetComponent<StageSelector>();
				}
			}
			// Used for other names, and also when no floor shows the label, such as "Stage99".
			return Newest<StageSelector>(name);
		}

		bool Swipe(string name, float dx, float dy)
		{
			StageSelector sel = Selector(name);
			if (sel == null || !sel.gameObject.activeInHierarchy) return Error("no stage selector " + name);
			Image img = sel.GetComponent<Image>();
			// Refuses a selector whose Image has raycastTarget off, since touches would not reach
			// it.
			if (img != null && !img.raycastTarget) return Error(name + " does not take touches now");
			var e = new PointerEventData { pressPosition = ScreenCenter, position = ScreenCenter };
			sel.OnPointerDown(e);
			// A zero delta is a plain press and release with no drag events. With a drag, the
			// order is down, begin drag, drag, up, then end drag.
			bool drag = dx != 0 || dy != 0;
			if (drag) {
				sel.OnBeginDrag(e);
				e.delta = new Vector2(dx, dy);
				e.position = ScreenCenter + e.delta;
				sel.OnDrag(e);
			}
			sel.OnPointerUp(e);
			if (drag) sel.OnEndDrag(e);
			Step();
			return true;
		}

		bool Hit(string name)
		{
			GameObject robot = GameObject.Find("BitRobo3D");
			if (robot == null) return Error("no BitRobo3D");
			Transform target = Newest<Transform>(name, t => t.gameObject != robot);
			if (target == null) return Error("no active object " + name);
			// A target without a collider gets a BoxCollider so it can be sent as the contact. The
			// robot itself is excluded from the search, so it never hits itself.
			Collider col = target.GetComponent<Collider>() ?? target.gameObject.AddComponent<BoxCollider>();
			EngineLoop.SendTriggerEnter(robot, col);
			Step();
			return true;
		}

		// ---- what is on the screen
		void Show()
		{
			output.WriteLine("scene " + SceneManager.GetActiveScene().name);
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
				if (!string.IsNullOrEmpty(t.text)) output.WriteLine("  " + Label(t.transform) + ": " + Flat(t.text));
			// TextMeshes with zero alpha are skipped, while UI Texts are listed whenever they are
			// non-empty.
			foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
				if (!string.IsNullOrEmpty(t.text) && t.color.a > 0) output.WriteLine("  " + Label(t.transform) + ": " + Flat(t.text));
			var names = new List<string>();
			foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
				if (b.IsInteractable()) names.Add(Label(b.transform));
			output.WriteLine("buttons: " + string.Join(" ", names));
			GameObject robot = GameObject.Find("BitRobo3D");
			if (robot != null) output.WriteLine("robot " + Vec(robot.transform.position));
			Camera cam = Camera.main;
			if (cam != null) output.WriteLine("camera " + Vec(cam.transform.position) + " " + Vec(cam.transform.eulerAngles));
		}

		// a name to type: "Text" with its parent's name, a floor's part as StageN / RunN (the swipe names)
		static string Label(Transform t)
		{
			Transform floor = t.parent, ring = floor?.parent;
			TextMesh stage = floor?.Find("StageText")?.GetComponent<TextMesh>();
			if (stage != null && ring != null && (ring.name == "StageSelectCanvas" || ring.name == "RunStageSelectCanvas")) {
				// On a floor whose StageText reads "STAGE3" under StageSelectCanvas, the swipe
				// button is labelled "Stage3" and other parts "Stage3/Name". These are the same
				// names Swipe and Matches accept.
				string n = (ring.name == "StageSelectCanvas" ? "Stage" : "Run") + stage.text.Substring(5);
				return t.GetComponent<StageSelector>() != null ? n : n + "/" + t.name;
			}
			Transform owner = t.parent;
			while (owner != null && owner.name == "Panel" && owner.parent != null) owner = owner.parent;
			return (t.name == "Text" && owner != null ? owner.name + "/Text" : t.name).Replace("(Clone)", "");
		}

		static string Flat(string s) => s.Replace("\r", "").Replace("\n", " / ");
		/// <summary>
		/// Keeps up to two decimals and drops trailing zeros, so (1, 2.5, -0.333) prints as "1 2.5
		/// -0.33".
		/// </summary>
		static string Vec(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##} {2:0.##}", v.x, v.y, v.z);
	}
}
