// The Unity Player's part: builds the stage scenes (Stage0001..Stage0015, Stage1001..Stage1005) that Unity would load
// from scene files: the course from one table, the robot, the camera, the music and the play UI with its prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TryBitRun.Example {
	public static class StageScenes {
		// One row per stage. items: run order (STAR HEART COIN RING GEM; "STAR*" = TutorialItem "STAR": tutorial STAGE001/STAR).
		// events: BALL = warn floor before the BitBall, TURN = warn floor tagged WARN-ROTATE, LOOP = floor after the turn.
		// computer: floor with program SRC-00N-1 (BRANCH event, SourceSubID 1). move: a MOVE-FLOOR. end: GOAL or LAP line.
		// Course along the run (floors 20 apart, toward -x; after a computer floor toward +z, the way a right answer turns):
		//   StartFloor, [RoundLine], ItemFloor, [BallWarnFloor], BallFloor, [MoveFloor], [TurnWarnFloor],
		//   [ComputerFloor + CameraVert], [LoopFloor], [GoalFloor], DeadZone (under it all).
		// Names to type (unique in a scene; the Player drops "(Clone)" and takes a path suffix):
		//   items   StarSpot1/Star .. StarSpot3/Star, HeartSpot1/Heart, CoinSpot1/Coin, RingSpot1/Ring, GemSpot1/Gem
		//           (clones the ItemController "Items" puts on its spots)
		//   ball    BitBall (the clone on BallFloor/Balls/BallSpot)
		//   events  BallWarnFloor, TurnWarnFloor, BranchTarget (the computer floor's turning part), CameraVert, LoopFloor,
		//           GoalTarget, RoundLine, DeadZone
		//   buttons TutorialButton, MenuButton, HintButton, CodeButton, CodeCloseButton, ExecButton, StepButton, TermButton,
		//           GoalHomeButton, NextButton, RunEndHomeButton, RunEndReloadButton, GameOverHomeButton, ContinueButton,
		//           PauseHomeButton, PauseReloadButton, PauseCloseButton, SubmitButton + slider NumSlider (argument input),
		//           RatePanel: RateButton, ParentalButton, CloseButton; HintPanel: BackButton, NextButton, CloseButton
		class Row {
			public int Stage;
			public string[] Items, Events;
			public bool Computer, Move, Goal;
			public Row(int stage, string items, string events, bool computer, bool move, string end)
			{
				Stage = stage;
				Items = items.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Events = events.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Computer = computer;
				Move = move;
				Goal = end == "GOAL";
			}
		}

		static readonly Row[] Table = {
			//      stage items               events            computer move   end
			new Row(1,    "STAR STAR* STAR",  "BALL TURN LOOP", true,    false, "GOAL"),
			new Row(2,    "HEART HEART STAR", "BALL TURN",      true,    false, "GOAL"),
			new Row(3,    "GEM STAR STAR",    "BALL TURN",      true,    false, "GOAL"),
			new Row(4,    "STAR STAR HEART",  "BALL TURN",      true,    true,  "GOAL"),
			new Row(5,    "COIN RING STAR",   "BALL TURN",      true,    true,  "GOAL"),
			new Row(6,    "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(7,    "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(8,    "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(9,    "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(10,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(11,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(12,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(13,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(14,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(15,   "STAR STAR HEART",  "BALL",           false,   true,  "GOAL"),
			new Row(1001, "STAR STAR STAR",   "",               false,   false, "LAP"),
			new Row(1002, "STAR STAR STAR",   "",               false,   true,  "LAP"),
			new Row(1003, "STAR STAR STAR",   "",               false,   true,  "LAP"),
			new Row(1004, "STAR STAR STAR",   "",               false,   true,  "LAP"),
			new Row(1005, "STAR STAR STAR",   "",               false,   true,  "LAP"),
		};

		const float DEF_FLOOR_STEP = 20f;

		// story stage N has build index 2+N (3..17), run stage 100M has 17+M (18..22)
		public static void Register()
		{
			foreach (Row row in Table) {
				Row r = row;
				int index = r.Stage < 1000 ? 2 + r.Stage : 17 + (r.Stage - 1000);
				SceneManager.RegisterScene("Stage" + r.Stage.ToString("D4"), index, () => Build(r));
			}
		}

		static void Build(Row row)
		{
			GameManager gm = Kit.Manager<GameManager>("GameManager");
			gm.GI_FloorMaterial = new Material { name = "FloorMaterial" };
			gm.GI_GoalStarEffect = Kit.Prefab("GoalStarEffect");
			gm.GI_GoalRayEffect = Kit.Prefab("GoalRayEffect");

			GameObject cam = Kit.Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraController>();

			// the robot stands on the start floor facing the camera; GameManager turns it to y=-90 (toward -x)
			GameObject robo = Kit.Obj("BitRobo3D");
			robo.transform.position = new Vector3(0f, 1f, 0f);
			robo.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			robo.AddComponent<CharacterController>();
			robo.AddComponent<BoxCollider>().isTrigger = true;
			robo.AddComponent<Animator>();
			robo.AddComponent<BitRoboController>().GI_SpeedNormal = 40f;
			Kit.Obj("Model", robo);

			BuildAudio();
			BuildUI();
			List<GameEvent> events = BuildCourse(row);
			for (int i = 0; i < 12; i++) {
				GameEvent ev = i < events.Count ? events[i] : new GameEvent { Item_1 = "", Item_2 = "" };
				typeof(GameManager).GetField("GI_Event" + (i + 1).ToString("D2")).SetValue(gm, ev);
			}
		}

		//============================================================
		// the course
		//============================================================
		static List<GameEvent> BuildCourse(Row row)
		{
			var events = new List<GameEvent>();
			Vector3 pos = Vector3.zero, dir = Vector3.left;
			ItemPrefabs prefabs = new ItemPrefabs();
			bool Has(string ev) => Array.IndexOf(row.Events, ev) >= 0;
			void Event(EVENT_TYPE type, GameObject target, string item1, string item2, int sub = 0)
				=> events.Add(new GameEvent { Enable = true, Type = type, Target = target, Item_1 = item1, Item_2 = item2, SourceSubID = sub });
			GameObject Marker(string name, string tag, Vector3 at)
			{
				GameObject go = Kit.Obj(name);
				go.tag = tag;
				go.transform.position = at;
				Hit(go, new Vector3(2f, 6f, 12f));
				return go;
			}
			// a floor block at the cursor (FloorBlockController, its GI_Floor child), cursor moves on
			GameObject Floor(string name, string block = "Floor", bool move = false)
			{
				GameObject f = Kit.Obj(name);
				f.transform.position = pos;
				pos += dir * DEF_FLOOR_STEP;
				FloorBlockController fc = f.AddComponent<FloorBlockController>();
				GameObject b = Kit.Obj(block, f);
				if (move) {
					b.tag = "MOVE-FLOOR";
					fc.Move_Time = 2f;
					fc.Move_Distance = 3f;
				}
				fc.GI_Floor = b;
				return f;
			}

			Floor("StartFloor");
			if (!row.Goal) Marker("RoundLine", "ROUND-LINE", pos - dir * (DEF_FLOOR_STEP / 2));

			// items on spots "<Type>Spot<n>" under the ItemController "Items"
			GameObject itemFloor = Floor("ItemFloor");
			ItemController items = Kit.Add<ItemController>("Items", itemFloor);
			prefabs.Fill(items);
			var counts = new Dictionary<string, int>();
			var data = new List<ItemEvent>();
			foreach (string word in row.Items) {
				string type = word.TrimEnd('*');
				int n = counts[type] = (counts.TryGetValue(type, out int c) ? c : 0) + 1;
				GameObject spot = Kit.Obj(type.Substring(0, 1) + type.Substring(1).ToLowerInvariant() + "Spot" + n, items.gameObject);
				spot.transform.localPosition = new Vector3(6f - 6f * data.Count, 2f, 0f);
				data.Add(new ItemEvent { Target = spot, Type = Enum.Parse<ITEM_TYPE>(type), CreateMethod = ITEM_CREATE.PREFAB, TutorialItem = word.EndsWith("*") ? "STAR" : "" });
			}
			SetItems(items, data);

			if (Has("BALL")) {
				GameObject warn = Floor("BallWarnFloor");
				Hit(warn, new Vector3(2f, 6f, 12f));
				Event(EVENT_TYPE.HIT_FLOOR, warn, "BALL", "");
			}
			// the BitBall rolls toward the robot (+x) from its spot
			GameObject ballFloor = Floor("BallFloor");
			ItemController balls = Kit.Add<ItemController>("Balls", ballFloor);
			prefabs.Fill(balls);
			GameObject ballSpot = Kit.Obj("BallSpot", balls.gameObject);
			ballSpot.transform.localPosition = new Vector3(0f, 1f, 0f);
			SetItems(balls, new List<ItemEvent> { new ItemEvent { Target = ballSpot, Type = ITEM_TYPE.BITBALL, CreateMethod = ITEM_CREATE.PREFAB, TutorialItem = "" } });

			if (row.Move) Floor("MoveFloor", "Floor", true);
			if (Has("TURN")) {
				GameObject turn = Floor("TurnWarnFloor");
				turn.tag = "WARN-ROTATE";
				Hit(turn, new Vector3(2f, 6f, 12f));
				Event(EVENT_TYPE.HIT_FLOOR, turn, "TURN", "");
			}
			if (row.Computer) {
				// BranchTarget turns (the robot rides it); wings and the source text turn with it
				GameObject comp = Floor("ComputerFloor", "BranchTarget");
				FloorBlockController fc = comp.GetComponent<FloorBlockController>();
				GameObject branch = fc.GI_Floor;
				Hit(branch, new Vector3(16f, 2f, 16f));
				fc.GI_Wing01 = Kit.Obj("Wing1", branch);
				fc.GI_Wing02 = Kit.Obj("Wing2", branch);
				fc.GI_Wing03 = Kit.Obj("Wing3", branch);
				fc.GI_Wing04 = Kit.Obj("Wing4", branch);
				fc.GI_Wing01.transform.localPosition = new Vector3(-8f, 0f, 8f);
				fc.GI_Wing02.transform.localPosition = new Vector3(8f, 0f, 8f);
				fc.GI_Wing03.transform.localPosition = new Vector3(-8f, 0f, -8f);
				fc.GI_Wing04.transform.localPosition = new Vector3(8f, 0f, -8f);
				fc.GI_Source = Kit.Add<TextMesh>("SourceText", branch);
				fc.GI_Source.transform.localPosition = new Vector3(0f, 0.1f, 0f);
				fc.GI_Source.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
				fc.GI_Source.gameObject.SetActive(false);
				Event(EVENT_TYPE.BRANCH, branch, "COMPUTER", "COMPUTER", 1);
				dir = Vector3.forward;
				pos = comp.transform.position + dir * DEF_FLOOR_STEP;
				Marker("CameraVert", "CAMERA-VERT", comp.transform.position + dir * (DEF_FLOOR_STEP / 2));
			}
			if (Has("LOOP")) {
				GameObject loop = Floor("LoopFloor");
				Hit(loop, new Vector3(12f, 6f, 2f));
				Event(EVENT_TYPE.HIT_FLOOR, loop, "LOOP", "");
			}
			if (row.Goal) {
				GameObject goal = Kit.Obj("GoalTarget", Floor("GoalFloor"));
				goal.transform.localPosition = new Vector3(0f, 1f, 0f);
				Hit(goal, new Vector3(6f, 6f, 6f));
				Event(EVENT_TYPE.GOAL, goal, "GOAL", "");
			}
			GameObject dead = Kit.Obj("DeadZone");
			dead.tag = "DEAD-ZONE";
			dead.transform.position = new Vector3(pos.x / 2f, -30f, pos.z / 2f);
			Hit(dead, new Vector3(600f, 1f, 600f));
			return events;
		}

		static void Hit(GameObject go, Vector3 size)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
		}

		static void SetItems(ItemController ic, List<ItemEvent> data)
		{
			for (int i = 0; i < 8; i++) {
				ItemEvent ev = i < data.Count ? data[i] : new ItemEvent { TutorialItem = "" };
				typeof(ItemController).GetField("GI_ItemData0" + (i + 1)).SetValue(ic, ev);
			}
		}

		// the prefabs an ItemController creates from: items with a trigger box, the BitBall, the get effects (no art)
		class ItemPrefabs {
			GameObject ball, star, heart, coin, ring, gem, starFx, heartFx, coinFx, ringFx, gemFx;

			public ItemPrefabs()
			{
				star = Item("Star");
				heart = Item("Heart");
				coin = Item("Coin");
				ring = Item("Ring");
				gem = Item("Gem");
				starFx = Kit.Prefab("GetStarEffect");
				heartFx = Kit.Prefab("GetHeartEffect");
				coinFx = Kit.Prefab("GetCoinEffect");
				ringFx = Kit.Prefab("GetRingEffect");
				gemFx = Kit.Prefab("GetGemEffect");
				ball = Kit.Prefab("BitBall");
				ball.AddComponent<CharacterController>();
				ball.AddComponent<SphereCollider>().isTrigger = true;
				BitBallController bb = ball.AddComponent<BitBallController>();
				bb.GI_SpeedNormal = 6f;
				bb.GI_RotateSpeed = -90f;
				bb.GI_JumpSpeed = 5f;
				bb.GI_Gravity = 20f;
				bb.GI_AttackEffect = Kit.Prefab("BallAttackEffect");
			}

			static GameObject Item(string name)
			{
				GameObject p = Kit.Prefab(name);
				Hit(p, new Vector3(2f, 2f, 2f));
				return p;
			}

			public void Fill(ItemController ic)
			{
				ic.GI_BitBallPrefab = ball;
				ic.GI_StarPrefab = star;
				ic.GI_HeartPrefab = heart;
				ic.GI_CoinPrefab = coin;
				ic.GI_RingPrefab = ring;
				ic.GI_GemPrefab = gem;
				ic.GI_GetStarEffect = starFx;
				ic.GI_GetHeartEffect = heartFx;
				ic.GI_GetCoinEffect = coinFx;
				ic.GI_GetRingEffect = ringFx;
				ic.GI_GetGemEffect = gemFx;
			}
		}

		//============================================================
		// music: MusicManager plays its clips on a looping AudioSource
		//============================================================
		static void BuildAudio()
		{
			GameObject go = Kit.Obj("AudioManager");
			go.AddComponent<AudioSource>().loop = true;
			MusicManager mm = go.AddComponent<MusicManager>();
			mm.GI_MusicTutorial = new AudioClip { name = "MusicTutorial" };
			mm.GI_MusicGameNormal = new AudioClip { name = "MusicGameNormal" };
			mm.GI_MusicGameSad = new AudioClip { name = "MusicGameSad" };
			mm.GI_MusicGameChase = new AudioClip { name = "MusicGameChase" };
		}

		//============================================================
		// the play UI: UIManager + CodeController on "UICanvas"
		//============================================================
		static void BuildUI()
		{
			GameObject canvas = Kit.Obj("UICanvas");
			canvas.AddComponent<Canvas>();
			UIManager ui = canvas.AddComponent<UIManager>();
			CodeController code = canvas.AddComponent<CodeController>();

			ui.GI_VariablePanel = Kit.Img("VariablePanel", canvas);
			ui.GI_VariablePanel.transform.localPosition = new Vector3(0f, 400f, 0f);
			ui.GI_ScorePanel = Kit.Img("ScorePanel", canvas);
			GameObject score = ui.GI_ScorePanel.gameObject;
			ui.GI_ScoreStar = Kit.Img("ScoreStar", score);
			ui.GI_ScoreText = Kit.Label("ScoreText", score, "0");

			// menu, hint and code buttons (hidden with their panel during tutorials)
			ui.GI_ButtonPanel = Kit.Img("ButtonPanel", canvas);
			GameObject buttons = ui.GI_ButtonPanel.gameObject;
			ui.GI_MenuButton = Kit.Btn("MenuButton", buttons, "MENU");
			ui.GI_HintButton = Kit.Btn("HintButton", buttons, "HINT");
			ui.GI_CodeButton = Kit.Btn("CodeButton", buttons, "CODE");

			ui.GI_ItemGetPanel = Kit.Img("ItemGetPanel", canvas);
			ui.GI_ItemGetText = Kit.Label("ItemGetText", ui.GI_ItemGetPanel.gameObject);
			ui.GI_ItemAnimePanel = Kit.Img("ItemAnimePanel", canvas);

			// computer: the source panel (tokens are laid out in its size), the step bar and the program buttons
			ui.GI_ComputerPanel = Kit.Img("ComputerPanel", canvas);
			GameObject computer = ui.GI_ComputerPanel.gameObject;
			ui.GI_SourcePanel = code.GI_SourcePanel = Kit.Img("SourcePanel", computer);
			code.GI_SourcePanel.rectTransform.sizeDelta = new Vector2(1400f, 700f);
			code.GI_StepImage = Kit.Img("StepImage", code.GI_SourcePanel.gameObject);
			code.GI_StepImage.rectTransform.sizeDelta = new Vector2(1400f, 72f);
			code.GI_ExecButton = Kit.Btn("ExecButton", computer, "RUN");
			code.GI_StepButton = Kit.Btn("StepButton", computer, "STEP");
			code.GI_TermButton = Kit.Btn("TermButton", computer, "END");
			code.GI_CodeTextPrefab = Token("CodeToken");
			code.GI_ProcTextPrefab = Token("ProcToken");
			code.GI_ValuePrefab = Token("ValueToken");

			// tutorial: a whole-panel button pages the text
			ui.GI_TutorialPanel = Kit.Img("TutorialPanel", canvas);
			GameObject tutorial = ui.GI_TutorialPanel.gameObject;
			ui.GI_TextBack = Kit.Img("TextBack", tutorial);
			ui.GI_TutorText = Kit.Label("TutorText", tutorial);
			ui.GI_TutorialButton = Kit.Btn("TutorialButton", tutorial);

			ui.GI_StageText = Kit.Label("StageText", canvas, "STAGE");
			ui.GI_StartText = Kit.Label("StartText", canvas, "START");
			ui.GI_GoalText = Kit.Label("GoalText", canvas, "GOAL");
			ui.GI_GameOverText = Kit.Label("GameOverText", canvas, "GAME OVER");
			ui.GI_GameOverText.gameObject.SetActive(false);
			ui.GI_SpeedUpText = Kit.Label("SpeedUpText", canvas, "SPEED UP");

			ui.GI_GoalPanel = Kit.Img("GoalPanel", canvas);
			GameObject goal = ui.GI_GoalPanel.gameObject;
			ui.GI_HomeButton = Kit.Btn("GoalHomeButton", goal, "HOME");
			ui.GI_HomeButton.transform.localPosition = new Vector3(-200f, -200f, 0f);
			ui.GI_NextButton = Kit.Btn("NextButton", goal, "NEXT");
			ui.GI_NextButton.transform.localPosition = new Vector3(200f, -200f, 0f);

			ui.GI_RunEndPanel = Kit.Img("RunEndPanel", canvas);
			GameObject runEnd = ui.GI_RunEndPanel.gameObject;
			ui.GI_RunEndResult = Kit.Label("RunEndResult", runEnd, "0");
			ui.GI_HighScoreText = Kit.Label("HighScoreText", runEnd, "HIGH SCORE!");
			ui.GI_HighScoreText.gameObject.SetActive(false);
			ui.GI_RunEndHome = Kit.Btn("RunEndHomeButton", runEnd, "HOME");
			ui.GI_RunEndReload = Kit.Btn("RunEndReloadButton", runEnd, "RETRY");

			ui.GI_GameOverPanel = Kit.Img("GameOverPanel", canvas);
			GameObject over = ui.GI_GameOverPanel.gameObject;
			ui.GI_GameOverHome = Kit.Btn("GameOverHomeButton", over, "HOME");
			ui.GI_GameOverReload = Kit.Btn("ContinueButton", over, "CONTINUE");

			ui.GI_PausePanel = Kit.Img("PausePanel", canvas);
			GameObject pause = ui.GI_PausePanel.gameObject;
			ui.GI_PauseStoryMode = Kit.Label("PauseStoryMode", pause, "STORY");
			ui.GI_PauseRunMode = Kit.Label("PauseRunMode", pause, "RUN");
			ui.GI_PauseStageText = Kit.Label("PauseStageText", pause);
			ui.GI_PauseHome = Kit.Btn("PauseHomeButton", pause, "HOME");
			ui.GI_PauseReload = Kit.Btn("PauseReloadButton", pause, "RELOAD");
			ui.GI_PauseClose = Kit.Btn("PauseCloseButton", pause, "x");

			ui.GI_CodePanel = Kit.Img("CodePanel", canvas);
			ui.GI_CodeText = Kit.Label("CodeText", ui.GI_CodePanel.gameObject);
			ui.GI_CodeCloseButton = Kit.Btn("CodeCloseButton", ui.GI_CodePanel.gameObject, "x");

			// prefabs
			GameObject varStar = VarPrefab("VarStar"), varHeart = VarPrefab("VarHeart"), varCoin = VarPrefab("VarCoin");
			GameObject varRing = VarPrefab("VarRing"), varGem = VarPrefab("VarGem");
			ui.GI_VarStarPrefab = varStar;
			ui.GI_VarHeartPrefab = varHeart;
			ui.GI_VarCoinPrefab = varCoin;
			ui.GI_VarRingPrefab = varRing;
			ui.GI_VarGemPrefab = varGem;
			ui.GI_VarOtherPrefab = VarPrefab("VarOther");
			ui.GI_GetTextPrefab = GetTextPrefab();
			ui.GI_WarningBallPrefab = Kit.Prefab("WarningBall");
			ui.GI_WarningBallPrefab.AddComponent<Image>();
			ui.GI_WarningTurnPrefab = Kit.Prefab("WarningTurn");
			ui.GI_WarningTurnPrefab.AddComponent<Image>();
			ui.GI_FirstGetPrefab = FirstGetPrefab(varStar, varHeart, varCoin, varRing, varGem);
			ui.GI_HintPanelPrefab = Prefabs.HintPanel();
			ui.GI_RatePanelPrefab = RatePanelPrefab();
			ui.GI_ParentalPrefab = Prefabs.ParentalCanvas();
			ui.GI_NumInputPrefab = NumInputPrefab();
		}

		// a program token: an Image sized to its child "Text"
		static GameObject Token(string name)
		{
			GameObject p = Kit.Prefab(name);
			p.AddComponent<Image>();
			Kit.Label("Text", p);
			return p;
		}

		// a variable box: "Variable : int" over "STAR = 0", with a flash image
		static GameObject VarPrefab(string name)
		{
			GameObject p = Kit.Prefab(name);
			p.AddComponent<Image>();
			VariableController v = p.AddComponent<VariableController>();
			v.GI_VarType = VAR_TYPE.INT;
			v.GI_TitleText = Kit.Label("TitleText", p);
			v.GI_ValueText = Kit.Label("ValueText", p);
			v.GI_Effect = Kit.Img("Effect", p);
			return p;
		}

		// "STAR = STAR + 1" rising over a collected item
		static GameObject GetTextPrefab()
		{
			GameObject p = Kit.Prefab("GetText");
			p.AddComponent<Image>();
			p.AddComponent<ItemGetTextController>().GI_GetText = Kit.Label("Text", p);
			return p;
		}

		// the first-item animation panel: icon, the variable box it goes into, names and "STAR = STAR + 1"
		static GameObject FirstGetPrefab(GameObject star, GameObject heart, GameObject coin, GameObject ring, GameObject gem)
		{
			GameObject p = Kit.Prefab("FirstGetPanel");
			p.AddComponent<Image>();
			ItemGetPanelController c = p.AddComponent<ItemGetPanelController>();
			c.GI_ItemImage = Kit.Img("ItemImage", p);
			c.GI_VarImage = Kit.Img("VarImage", p);
			c.GI_ItemText = Kit.Label("ItemText", p);
			c.GI_ItemText2 = Kit.Label("ItemText2", p);
			c.GI_ItemPlusText = Kit.Label("ItemPlusText", p);
			c.GI_VarStarPrefab = star;
			c.GI_VarHeartPrefab = heart;
			c.GI_VarCoinPrefab = coin;
			c.GI_VarRingPrefab = ring;
			c.GI_VarGemPrefab = gem;
			c.GI_StarSprite = new Sprite { name = "StarSprite" };
			c.GI_HeartSprite = new Sprite { name = "HeartSprite" };
			c.GI_CoinSprite = new Sprite { name = "CoinSprite" };
			c.GI_RingSprite = new Sprite { name = "RingSprite" };
			c.GI_GemSprite = new Sprite { name = "GemSprite" };
			return p;
		}

		static GameObject RatePanelPrefab()
		{
			GameObject p = Kit.Prefab("RatePanel");
			p.AddComponent<Image>();
			Kit.Label("RateText", p, "Do you like TryBit Run? Please rate it!");
			Kit.Btn("RateButton", p, "RATE");
			Kit.Btn("ParentalButton", p, "ASK A PARENT");
			Kit.Btn("CloseButton", p, "LATER");
			return p;
		}

		// argument input: a 0..10 slider, the number, a submit button and blinking arrows
		static GameObject NumInputPrefab()
		{
			GameObject p = Kit.Prefab("NumInputPanel");
			p.AddComponent<Image>();
			InputNumController n = p.AddComponent<InputNumController>();
			n.GI_NumberText = Kit.Label("NumberText", p, "0");
			n.GI_Slider = Kit.Add<Slider>("NumSlider", p);
			n.GI_Slider.minValue = 0f;
			n.GI_Slider.maxValue = 10f;
			n.GI_Slider.wholeNumbers = true;
			n.GI_SubmitButton = Kit.Btn("SubmitButton", p, "OK");
			n.GI_ArrowLeft = Kit.Img("ArrowLeft", p);
			n.GI_ArrowRight = Kit.Img("ArrowRight", p);
			return p;
		}
	}
}
