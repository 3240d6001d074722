// Stand-in for the Unity engine: Resources (files under <output>/Resources/), TextAsset, PlayerPrefs (in memory,
// saved to the file the host names) and Application (system language from the UI culture, OpenURL/Quit printed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; }

		internal TextAsset(byte[] data)
		{
			text = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
		}
	}

	public static class Resources
	{
		public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// path without extension, '/'-separated, relative to RootPath; null when no file of a known kind exists
		public static Object Load(string path)
		{
			// Objects are cached by the exact path string, and files are matched by name ignoring
			// case; only .txt and .bytes (read as text) and .wav files are recognized here, while
			// Unity also imports other text and audio formats.
			if (cache.TryGetValue(path, out Object hit) && hit != null) return hit;
			string full = Path.Combine(RootPath, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir)) {
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
				Object o = FromFile(file);
				if (o == null) continue;
				o.name = name;
				return cache[path] = o;
			}
			return null;
		}

		static Object FromFile(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant()) {
			case ".txt": case ".bytes": return new TextAsset(File.ReadAllBytes(file));
			case ".wav": return AudioClip.FromFile(file);
			default: return null;
			}
		}

		internal static void ResetState() => cache.Clear();
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string filePath;

		// set by the host: prefs are read from this file now and written back on every change and on Save()
		public static string FilePath
		{
			set {
				filePath = value;
				if (value == null || !File.Exists(value)) return;
				prefs.Clear();
				foreach (string line in File.ReadAllLines(value)) {
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[0]), v = Unescape(f[2]);
					if (f[1] == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[key] = i;
					else if (f[1] == "float" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float fl)) prefs[key] = fl;
					else if (f[1] == "string") prefs[key] = v;
				}
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static void DeleteAll() { prefs.Clear(); Save(); }

		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		static void Set(string key, object value) { prefs[key] = value; Save(); }

		public static void Save()
		{
			if (filePath == null) return;
			var sb = new StringBuilder();
			foreach (var p in prefs) {
				string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
				string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(p.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(filePath, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		internal static void ResetState() { prefs.Clear(); filePath = null; }
	}

	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional }

	public static class Application
	{
		public static int targetFrameRate = -1;
		// set by Quit(); the host ends its loop when it sees it
		public static bool isQuitRequested;

		public static SystemLanguage systemLanguage
		{
			get {
				CultureInfo c = CultureInfo.CurrentUICulture;
				string n = c.Name;
				// Languages other than these seven give English here, while Unity reports them by
				// their own enum values.
				switch (c.TwoLetterISOLanguageName) {
				case "ja": return SystemLanguage.Japanese;
				case "zh":
					return n.Contains("Hant") || !n.Contains("Hans") && (n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO"))
						? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				case "ko": return SystemLanguage.Korean;
				case "fr": return SystemLanguage.French;
				case "it": return SystemLanguage.Italian;
				case "de": return SystemLanguage.German;
				case "es": return SystemLanguage.Spanish;
				default: return SystemLanguage.English;
				}
			}
		}

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			isQuitRequested = true;
		}
	}
}
