// The Unity Player's part: the scenes around the stages (splash, title, loading, purchase, exit), built in code
// with the objects the scripts find by name or path and the inspector fields they read. Art is left out.
using UnityEngine;
using UnityEngine.UI;

namespace TryBitRun.Example {
	/// <summary>
	/// Scenes.Register hands these builders to SceneManager by scene name. Each one creates its
	/// objects as scene roots, returns nothing, and writes into its manager's fields the objects it
	/// just made.
	/// </summary>
	public static class TitleScenes {
		public static void BuildTitleLoading()
		{
			// Kit.Manager also creates the PlayerPrefsManager object and links it to this manager,
			// so the splash holds that object, the manager and a LoadingCanvas whose BitBall image
			// the manager receives.
			TitleLoadingManager man = Kit.Manager<TitleLoadingManager>("TitleLoadingManager");
			GameObject canvas = Kit.Panel("LoadingCanvas").gameObject;
			man.GI_BitBall = Kit.Img("BitBall", canvas);
		}

		public static void BuildLoading()
		{
			// This is the same layout as BuildTitleLoading, with a LoadingText added that its
			// TextLocalizer fills from LOADING/TEXT.
			LoadingManager man = Kit.Manager<LoadingManager>("LoadingManager");
			GameObject canvas = Kit.Panel("LoadingCanvas").gameObject;
			man.GI_BitBall = Kit.Img("BitBall", canvas);
			Kit.Localized("LoadingText", canvas, "LOADING", "TEXT");
		}

		/// <summary>
		/// The exit scene has no UI. It holds only ExitManager and the PlayerPrefsManager object
		/// that Kit.Manager adds beside it.
		/// </summary>
		public static void BuildExit() => Kit.Manager<ExitManager>("ExitManager");

		// ---- pieces shared by the title and the purchase screen
		// a button whose child "Text" is localized
		static Button LocBtn(string name, GameObject parent, string category, string item, int page = 0)
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<Image>();
			// Unlike Kit.Btn, no literal label is set here. Kit.Localized turns on GI_AutoSet, so
			// the TextLocalizer supplies the string, reading page 0 unless a page is given.
			Kit.Localized("Text", go, category, item, page);
			return go.AddComponent<Button>();
		}

		// an inactive popup canvas: "Panel" with "HomeButton" (and a text), run by an InfoPanelManager
		static InfoPanelManager InfoPanel(string name, Canvas menu, string infoItem)
		{
			// Passing active false to Kit.Panel makes the root inactive from the start, so every
			// popup built here begins hidden. The root carries both a Canvas and a CanvasGroup.
			Canvas canvas = Kit.Panel(name, null, false);
			// The child must keep the name "Panel". TransactCanvas and BuildTitle look it up with
			// transform.Find("Panel") to add their children, and a different name would make the
			// following .gameObject throw.
			GameObject panel = Kit.Img("Panel", canvas.gameObject).gameObject;
			Kit.Btn("HomeButton", panel, "HOME");
			// A null infoItem skips the text. The settings canvas, the info menu and the
			// transactions page pass null and add their own content.
			if (infoItem != null) Kit.Localized("Text", panel, "INFO", infoItem);
			// The manager goes on the same object as the Canvas, so callers reach the Canvas with
			// GetComponent<Canvas>() on the returned manager.
			InfoPanelManager man = canvas.gameObject.AddComponent<InfoPanelManager>();
			man.GI_MenuCanvas = menu;
			return man;
		}

		// the transactions page: its text is the file that INFO/TRANSACTIONS page 1 names
		static InfoPanelManager TransactCanvas(Canvas menu)
		{
			InfoPanelManager man = InfoPanel("TransactCanvas", menu, null);
			man.GI_IsTransact = true;
			GameObject panel = man.transform.Find("Panel").gameObject;
			Kit.Localized("TitleText", panel, "INFO", "TRANSACTIONS");
			GameObject view = Kit.Obj("Scroll View", panel);
			view.AddComponent<ScrollRect>();
			// This builds the path Panel/Scroll View/Viewport/Content/TransactText. The
			// ScrollRect's own viewport and content fields are not assigned.
			GameObject content = Kit.Obj("Content", Kit.Obj("Viewport", view));
			// This localizer is set up by hand rather than through Kit.Localized. GI_AutoSet is
			// left unset, and page 1 is read instead of 0.
			TextLocalizer loc = Kit.Label("TransactText", content).gameObject.AddComponent<TextLocalizer>();
			loc.GI_Category = "INFO";
			loc.GI_Item = "TRANSACTIONS";
			loc.GI_Page = 1;
			return man;
		}

		// ---- title
		// a stage floor on the title's ring: lock, texts and the swipe button
		static GameObject Floor(string name)
		{
			// Kit.Prefab keeps the floor out of the scene. TitleManager receives one such template
			// for story floors and one for run floors.
			GameObject root = Kit.Prefab(name);
			Kit.Obj("LockMesh", root);
			Kit.Add<TextMesh>("LockText", root).text = "LOCK";
			Kit.Add<TextMesh>("StageText", root);
			Button swipe = Kit.Btn("SwipeButton", root);
			// StageSelector goes on the swipe button's own object, next to its Image and Button,
			// not on the floor root.
			swipe.gameObject.AddComponent<StageSelector>();
			return root;
		}

		public static void BuildTitle()
		{
			TitleManager man = Kit.Manager<TitleManager>("TitleManager");

			GameObject cam = Kit.Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraController>();
			man.GI_Camera = cam;

			// no CharacterController on the title: iTween moves the robot
			GameObject robot = Kit.Obj("BitRobo3D");
			robot.transform.position = new Vector3(0, 9, 20);
			robot.AddComponent<Animator>();
			robot.AddComponent<BitRoboController>();
			man.GI_BitRobo3D = robot;

			// Both selection canvases are roots, so a localPosition z of 120 is also their world
			// position. Neither one is stored in a manager field.
			Kit.Obj("StageSelectCanvas").AddComponent<Canvas>().transform.localPosition = new Vector3(0, 0, 120);
			Kit.Obj("RunStageSelectCanvas").AddComponent<Canvas>().transform.localPosition = new Vector3(0, 0, 120);
			man.GI_FloorStoryPrefab = Floor("FloorStory");
			man.GI_FloorRunPrefab = Floor("FloorRun");
			man.GI_NextStageEffectPrefab = Kit.Prefab("NextStageEffect");
			man.GI_ClearRayEffectPrefab = Kit.Prefab("ClearRayEffect");
			man.GI_ClearAuraEffectPrefab = Kit.Prefab("ClearAuraEffect");
			man.GI_TapDownEffectStory = Kit.Prefab("TapDownEffectStory");
			man.GI_TapDownEffectRun = Kit.Prefab("TapDownEffectRun");
			man.GI_HintPanelPrefab = Prefabs.HintPanel();

			// the main UI: buttons on the top and bottom panels
			GameObject ui = Kit.Panel("TitleCanvas").gameObject;
			// The chained assignment hands the same Image to the manager field and to a local,
			// which then serves as the parent of the buttons below.
			Image top = man.GI_TopPanel = Kit.Img("TopPanel", ui);
			Image bottom = man.GI_BottomPanel = Kit.Img("BottomPanel", ui);
			man.GI_InfoButton = Kit.Btn("InfoButton", top.gameObject, "i");
			man.GI_SettingButton = Kit.Btn("SettingButton", top.gameObject, "SETTING");
			man.GI_GameCenterButton = Kit.Btn("GameCenterButton", top.gameObject, "GAME CENTER");
			man.GI_PurchaseButton = Kit.Btn("PurchaseButton", top.gameObject, "SHOP");
			man.GI_HintButton = LocBtn("HintButton", top.gameObject, "HINT", "TITLE");
			// The three debug buttons are created in every build. This builder never checks the
			// --debug option.
			man.GI_DebugPrefClear = Kit.Btn("DebugPrefClear", top.gameObject, "CLEAR");
			man.GI_DebugPref01 = Kit.Btn("DebugPref01", top.gameObject, "PREF01");
			man.GI_DebugPref02 = Kit.Btn("DebugPref02", top.gameObject, "PREF02");
			man.GI_PlayButton = LocBtn("PlayButton", bottom.gameObject, "TITLE", "PLAY");
			man.GI_BackStageButton = Kit.Btn("BackStageButton", bottom.gameObject, "<");
			man.GI_NextStageButton = Kit.Btn("NextStageButton", bottom.gameObject, ">");
			man.GI_StoryModeButton = LocBtn("StoryModeButton", bottom.gameObject, "TITLE", "STORY");
			man.GI_RunModeButton = LocBtn("RunModeButton", bottom.gameObject, "TITLE", "RUN");

			// settings: volume sliders
			InfoPanelManager setting = InfoPanel("SettingCanvas", null, null);
			setting.GI_IsSetting = true;
			GameObject menu = Kit.Obj("MenuPanel", setting.transform.Find("Panel").gameObject);
			Kit.Localized("BgmText", menu, "SETTING", "BGM");
			// The sliders keep Slider's default range, and no listener is attached to them here.
			Kit.Add<Slider>("BgmSlider", menu);
			Kit.Localized("SeText", menu, "SETTING", "SE");
			Kit.Add<Slider>("SeSlider", menu);
			// GetComponent succeeds because InfoPanel placed the InfoPanelManager on the canvas
			// object itself.
			man.GI_SettingCanvas = setting.GetComponent<Canvas>();

			// info menu and its pages (Home on a page returns to the menu)
			InfoPanelManager info = InfoPanel("InfoCanvas", null, null);
			info.GI_IsMenu = true;
			// infoCanvas is captured here because each page built below takes it as its menu
			// canvas.
			Canvas infoCanvas = man.GI_InfoCanvas = info.GetComponent<Canvas>();
			GameObject items = Kit.Obj("MenuPanel", info.transform.Find("Panel").gameObject);
			// None of these menu buttons is stored in a field here.
			Kit.Btn("AnnotationButton", items, "NOTES");
			Kit.Btn("RateButton", items, "RATE");
			Kit.Btn("LisenceButton", items, "LICENSE");
			Kit.Btn("PrivacyButton", items, "PRIVACY");
			LocBtn("TransactionsButton", items, "INFO", "TRANSACTIONS");
			Kit.Btn("CopyrightButton", items, "COPYRIGHT");
			Kit.Btn("TrybitButton", items, "TryBit");
			Kit.Btn("TrybitLogicButton", items, "TryBit Logic");
			// These three parental buttons get no label, since Kit.Btn defaults the text to an
			// empty string.
			Kit.Btn("ParentalTrybitButton", items);
			Kit.Btn("ParentalLogicButton", items);
			Kit.Btn("ParentalRateButton", items);
			info.GI_ParentalCanvasPrefab = Prefabs.ParentalCanvas();

			// notes: shown once on the first launch with an OK button, later from the menu
			InfoPanelManager notes = InfoPanel("AnnotationCanvas", infoCanvas, "ANNOTATION");
			notes.GI_IsCloseOnly = true;
			GameObject notesPanel = notes.transform.Find("Panel").gameObject;
			// Both extra buttons start inactive. The HomeButton that InfoPanel created stays
			// active.
			Kit.Btn("OKButton", notesPanel, "OK").gameObject.SetActive(false);
			Kit.Btn("ReturnButton", notesPanel, "RETURN").gameObject.SetActive(false);
			// The notes canvas is stored on both TitleManager and the info menu's manager, so both
			// hold the same object.
			man.GI_AnnotationCanvas = info.GI_AnnotationCanvas = notes.GetComponent<Canvas>();

			// The license page goes into GI_LicInfoCanvas. TitleManager's GI_LisenceCanvas is
			// assigned separately below, to the agreement canvas.
			man.GI_LicInfoCanvas = info.GI_LisenceCanvas = InfoPanel("LicInfoCanvas", infoCanvas, "LICENSE").GetComponent<Canvas>();
			man.GI_PrivacyCanvas = info.GI_PrivacyCanvas = InfoPanel("PrivacyCanvas", infoCanvas, "PRIVACY").GetComponent<Canvas>();
			man.GI_CopyrightCanvas = info.GI_CopyrightCanvas = InfoPanel("CopyrightCanvas", infoCanvas, "COPYRIGHT").GetComponent<Canvas>();
			man.GI_TransactCanvas = info.GI_TransactionsCanvas = TransactCanvas(infoCanvas).GetComponent<Canvas>();

			// licence agreement (nothing opens it, but its button is wired)
			Canvas lic = man.GI_LisenceCanvas = Kit.Panel("LisenceCanvas", null, false);
			GameObject licPanel = Kit.Img("Panel", lic.gameObject).gameObject;
			Kit.Localized("Text", licPanel, "INFO", "LICENSE");
			man.GI_LisenceAgreeButton = Kit.Btn("LisenceAgreeButton", licPanel, "AGREE");

			// The hint canvas is an empty inactive canvas with no children.
			man.GI_HintCanvas = Kit.Panel("HintCanvas", null, false);

			Canvas exit = man.GI_ExitCanvas = Kit.Panel("ExitCanvas", null, false);
			GameObject exitPanel = Kit.Img("Panel", exit.gameObject).gameObject;
			Kit.Localized("Text", exitPanel, "TITLE", "EXIT");
			man.GI_ExitYesButton = Kit.Btn("ExitYesButton", exitPanel, "YES");
			man.GI_ExitNoButton = Kit.Btn("ExitNoButton", exitPanel, "NO");
		}

		// ---- purchase screen: page by purchase state, transactions, home
		public static void BuildPurchase()
		{
			PurchaseManager man = Kit.Manager<PurchaseManager>("PurchaseManager");
			// Unlike the popups, PurchaseCanvas is created active.
			Canvas canvas = man.GI_PurchaseCanvas = Kit.Panel("PurchaseCanvas");
			// This "Panel" is a plain object with no Image, unlike the one InfoPanel makes.
			GameObject panel = Kit.Obj("Panel", canvas.gameObject);
			man.GI_BackgroundImage = Kit.Img("BackgroundImage", panel);
			GameObject top = Kit.Img("TopPanel", panel).gameObject, bottom = Kit.Img("BottomPanel", panel).gameObject;

			Text title = man.GI_PageTitleText = Kit.Label("PageTitleText", top);
			// This localizer is set by hand without GI_AutoSet, and so is the content localizer
			// below. ItemText gets no localizer at all.
			TextLocalizer loc = title.gameObject.AddComponent<TextLocalizer>();
			loc.GI_Category = "PURCHASE";
			loc.GI_Item = "TITLE";
			Text content = man.GI_ContentText = Kit.Label("ContentText", top);
			loc = content.gameObject.AddComponent<TextLocalizer>();
			loc.GI_Category = "PURCHASE";
			loc.GI_Item = "CONTENT";
			man.GI_ItemText = Kit.Label("ItemText", top);

			man.GI_HomeButton = Kit.Btn("HomeButton", bottom, "HOME");
			man.GI_TransactionsButton = LocBtn("TransactionsButton", bottom, "INFO", "TRANSACTIONS");
			// p1 and p2 are each the parent of their own buy button and parental button.
			GameObject p1 = man.GI_PurchasePanel1 = Kit.Img("PurchasePanel1", bottom).gameObject;
			GameObject p2 = man.GI_PurchasePanel2 = Kit.Img("PurchasePanel2", bottom).gameObject;
			man.GI_PurchaseButton1 = Kit.Btn("PurchaseButton1", p1, "BUY");
			man.GI_ParentalButton1 = Kit.Btn("ParentalButton1", p1);
			man.GI_PurchaseButton2 = Kit.Btn("PurchaseButton2", p2, "BUY");
			man.GI_ParentalButton2 = Kit.Btn("ParentalButton2", p2);

			// TransactCanvas gets null because the purchase screen has no info menu. The manager
			// stores the canvas's GameObject rather than the Canvas.
			man.GI_TransactionsCanvas = TransactCanvas(null).gameObject;
			// This builds a separate ParentalCanvas prefab for this scene, with the same layout
			// the title's info menu gets.
			man.GI_ParentalCanvasPrefab = Prefabs.ParentalCanvas();
		}
	}
}
