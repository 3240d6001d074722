// Stand-in for the Unity engine: assets and 3D parts (Font, Sprite, Material, TextMesh),
// audio (AudioClip, AudioSource: plays printed on request), Animator parameters, colliders and CharacterController
// (a flat ground only), Input fed by the host for one frame, Screen and Camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Font : Object { }
	public class Sprite : Object { }
	public class Material : Object { public Color color = Color.white; }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }

		// length in seconds from the RIFF/WAVE chunks (byte rate in "fmt ", size of "data")
		internal static AudioClip FromFile(string file)
		{
			var clip = new AudioClip();
			byte[] b = File.ReadAllBytes(file);
			int byteRate = 0;
			for (int pos = 12; pos + 8 <= b.Length && b[0] == 'R' && b[8] == 'W';) {
				string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "fmt " && pos + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, pos + 16);
				else if (id == "data" && byteRate > 0) clip.length = (float)Math.Min(size, b.Length - pos - 8) / byteRate;
				if (size < 0) break;
				pos += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		// host switch: print "Sound: <clip>" for every Play/PlayOneShot
		public static bool PrintPlays;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startedAt;

		// playing until Stop, or until the clip's length has passed in real time unless looping
		public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			startedAt = Time.unscaledTime;
			if (PrintPlays) Console.WriteLine("Sound: " + clip.name);
		}

		public void Stop() => playing = false;

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
			if (PrintPlays) Console.WriteLine("Sound: " + clip.name);
		}
	}

	// no state machine: the parameters the scripts set are only kept
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider { }

	[Flags] public enum CollisionFlags { None = 0, Below = 4 }

	// no collisions: only a flat ground at the world height where the controller was first used
	public class CharacterController : Collider
	{
		float ground;
		bool groundSet;

		public float groundY
		{
			get { if (!groundSet) { ground = transform.position.y; groundSet = true; } return ground; }
		}

		public bool isGrounded => transform.position.y <= groundY + 1e-4f;

		public CollisionFlags Move(Vector3 motion)
		{
			float g = groundY;
			Vector3 p = transform.position + motion;
			if (p.y < g) {
				p.y = g;
				transform.position = p;
				return CollisionFlags.Below;
			}
			transform.position = p;
			return CollisionFlags.None;
		}
	}

	public enum KeyCode { Return = 13, Escape = 27, Space = 32 }

	// the host feeds a key press or tap; it is seen during the next frame only (the game never reads where a tap was)
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static bool mouseDown;

		public static bool multiTouchEnabled = true;

		public static void PressKey(KeyCode key) => down.Add(key);
		public static void Tap(Vector3 position)
		{
			mouseDown = true;
		}

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		internal static void EndFrame()
		{
			down.Clear();
			mouseDown = false;
		}

		internal static void ResetState()
		{
			down.Clear();
			mouseDown = false;
		}
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect => (float)Screen.width / Screen.height;

		// the camera on an active object tagged "MainCamera", else one named "Main Camera"
		public static Camera main
		{
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null) return c;
				}
				return GameObject.Find("Main Camera")?.GetComponent<Camera>();
			}
		}

		// pixels from the lower left corner; z is the distance in front of the camera
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float halfH = v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Math.Abs(halfH) < 1e-6f) halfH = 1e-6f;
			float nx = v.x / (halfH * aspect), ny = v.y / halfH;
			return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, v.z);
		}
	}
}
