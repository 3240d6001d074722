// The Unity Player's part: plain helpers that the scene builders use to make the objects a scene file would hold.
using UnityEngine;
using UnityEngine.UI;

namespace TryBitRun.Example {
	public static class Kit {
		// an empty object under parent (a root when parent is null)
		public static GameObject Obj(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		// a root kept out of the scene, for Instantiate only
		public static GameObject Prefab(string name) => EngineLoop.MakePrefab(new GameObject(name));

		public static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

		public static Text Label(string name, GameObject parent, string text = "")
		{
			Text t = Add<Text>(name, parent);
			t.text = text;
			return t;
		}

		public static Image Img(string name, GameObject parent) => Add<Image>(name, parent);

		// a button with an image and a child "Text"
		public static Button Btn(string name, GameObject parent, string label = "")
		{
			GameObject go = Obj(name, parent);
			go.AddComponent<Image>();
			Label("Text", go, label);
			return go.AddComponent<Button>();
		}

		// a canvas with a CanvasGroup (the panels fade through it)
		public static Canvas Panel(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = Obj(name, parent);
			go.AddComponent<CanvasGroup>();
			go.SetActive(active);
			return go.AddComponent<Canvas>();
		}

		// a text whose string comes from TryBitRunText (TextLocalizer with GI_AutoSet)
		public static Text Localized(string name, GameObject parent, string category, string item, int page = 0)
		{
			Text t = Label(name, parent);
			TextLocalizer loc = t.gameObject.AddComponent<TextLocalizer>();
			loc.GI_AutoSet = true;
			loc.GI_Category = category;
			loc.GI_Item = item;
			loc.GI_Page = page;
			return t;
		}

		// the PlayerPrefsManager object every scene holds, handed to the scene's manager
		public static T Manager<T>(string name) where T : SceneBase
		{
			GameObject prefs = Obj("PlayerPrefsManager");
			prefs.AddComponent<PlayerPrefsManager>();
			T man = Obj(name).AddComponent<T>();
			man.GI_PlayerPrefsManager = prefs;
			return man;
		}
	}
}
