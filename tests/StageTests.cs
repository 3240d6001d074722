// The stages, played through the example's stage scenes with typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TryBitRun.Tests {
	/// <summary>
	/// Each test boots a Game in a scene, drives it with typed commands (wait, tap, hit, slide,
	/// key, touch) and checks the scene, texts, prefs and the robot's position.
	/// </summary>
	public class StageTests {
		// pages through the START tutorial (if the stage has one) until the robot runs
		internal static Game Run(Game g)
		{
			// 2 s lets the tutorial come up; each page gets 4 s to type out before its tap; the
			// last 2.5 s lets the robot start running.
			g.Do("wait 2");
			while (Game.Tappable("TutorialButton")) g.Do("wait 4", "tap TutorialButton");
			return g.Do("wait 2.5");
		}

		internal static Vector3 Pos => Game.Robot.transform.position;
		/// <summary>
		/// Expected texts come from the game's localized data, so asserts follow the data instead
		/// of literal strings.
		/// </summary>
		internal static string Txt(string category, string item, int page = 0) => CommonLocalizer.getText(category, item, page);
		/// <summary>
		/// The yaw of the computer floor's BranchTarget: 90 after a true result, 270 after a false
		/// one.
		/// </summary>
		static float BranchYaw => GameObject.Find("ComputerFloor").transform.Find("BranchTarget").localEulerAngles.y;
		static string[] Texts => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

		// steps a loaded program to its end and terminates it
		static void Steps(Game g)
		{
			// ExecButton starts the program and StepButton advances it until TermButton becomes
			// tappable at END; the waits let each step's text appear before the next tap.
			g.Do("wait 4", "tap ExecButton");
			while (!Game.Tappable("TermButton")) g.Do("wait 3", "tap StepButton");
			g.Do("wait 3", "tap TermButton", "wait 1");
		}

		[Fact]
		public void StoryStageTutorialRunItemsFloorEventGoalNextStage()
		{
			using Game g = new Game();
			// A first launch: the OKButton panel, then PlayButton, with 8 s to pass the loading
			// scene into Stage0001.
			g.Do("wait 1", "tap OKButton", "wait 3", "tap PlayButton", "wait 8");
			Assert.Equal("Stage0001", Game.Scene);
			Assert.Equal(Txt("STAGE001", "START"), Game.Text("TutorText"));
			// START is tapped once without a wait, then three more pages follow before the robot
			// runs.
			g.Do("tap TutorialButton").Pages(3).Do("wait 2.5");
			float x = Pos.x;
			g.Do("wait 1");
			// The robot faces -x in this stage, so x falls as it runs, here by more than 5 in 1 s.
			Assert.True(Pos.x < x - 5, "runs along its facing (-x)");

			g.Do("hit StarSpot1/Star", "wait 0.1");
			Assert.True(Game.Shown("FirstGetPanel"));
			g.Do("wait 4");
			Assert.Equal(Txt("FIRSTVAR", "STAR"), Game.Text("TutorText"));
			g.Pages(2);
			Assert.Contains("STAR = 1", Texts);

			// BallWarnFloor raises the BALL tutorial; once its two pages are tapped the robot
			// keeps moving along -x.
			g.Do("wait 0.5", "hit BallWarnFloor", "wait 4");
			Assert.Equal(Txt("STAGE001", "BALL"), Game.Text("TutorText"));
			x = Pos.x;
			g.Pages(2);
			Assert.True(Pos.x < x, "runs on after the floor event");

			g.Do("hit GoalTarget");
			// Stage 1's first clear stores ClearStage 1 and logs the stage's progress report at
			// 100.
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_STAGE_CLEAR));
			Assert.Contains("Social: ReportProgress jp.syvoto.trybitrun.stage01 100.0", g.Log.ToString());
			g.Pages(2).Do("wait 1");
			Assert.True(Game.Shown("GoalPanel") && Game.Shown("HintPanel"));
			// NEXT goes through LoadingScene and reaches Stage0002 within 3 s.
			g.Do("tap GoalPanel/NextButton", "wait 0.6");
			Assert.Equal("LoadingScene", Game.Scene);
			g.Do("wait 3");
			Assert.Equal("Stage0002", Game.Scene);
		}

		[Fact]
		public void PurchasedStagesOpenWithTheirStartTutorialThenMenuAndHint()
		{
			using Game g = new Game(m => m.debugPrefsDelete(2));
			g.Do("wait 3", "tap PlayButton", "wait 8");
			Assert.Equal("Stage0015", Game.Scene);
			Assert.Equal(Txt("STAGE015", "START"), Game.Text("TutorText"));
			Assert.False(Game.Shown("MenuButton") || Game.Shown("HintButton"));
			g.Do("tap TutorialButton", "wait 1");
			Assert.True(Game.Shown("MenuButton") && Game.Shown("HintButton"));
		}

		[Fact]
		public void ComputerFloorRightAnswerTurnsTheFloorRightAndTheRobotRunsOn()
		{
			using Game g = Run(new Game(null, "Stage0001"));
			// Two stars meet the branch condition STAR >= 2; the first plays the first-item pages,
			// and the BranchTarget hit loads SRC-001-1 into the floor's SourceText.
			g.Do("hit StarSpot1/Star").Pages(2).Do("hit StarSpot3/Star", "wait 1", "hit BranchTarget", "wait 1");
			Assert.Equal(((TextAsset)Resources.Load("SrcText/SRC-001-1")).text, Game.Find<TextMesh>("SourceText").text);
			g.Pages(2);
			string[] tokens = Game.Find<Image>("SourcePanel").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
			// The source panel holds one Text per token; the if line is found by its first token.
			Assert.Equal(new[] { "if(", "STAR", ">=", "2" }, tokens.SkipWhile(t => t != "if(").Take(4));
			g.Pages(2);
			Steps(g);
			// A true result turns the branch to 90 degrees; the robot then keeps its x and leaves
			// along +z by more than 40 in 5 s.
			Assert.Equal(90f, BranchYaw, 1);
			Assert.False(Game.Shown("CodeButton"));
			Vector3 at = Pos;
			g.Do("wait 5");
			Assert.Equal(at.x, Pos.x, 1);
			Assert.True(Pos.z > at.z + 40, "runs on toward +z, off the floor before it turns back");
		}

		[Fact]
		public void ComputerFloorArgumentInputWrongAnswerTurnsLeftAndShowsTheCode()
		{
			using Game g = Run(new Game(m => { m.setPrefsCurrentStage(3); m.setPrefsClearStage(3); }, "Stage0004"));
			g.Do("hit BranchTarget");
			while (Game.Find<Slider>("NumSlider") == null) g.Do("wait 4", "tap TutorialButton");
			// ExecButton stays untappable until the slider's 4 is submitted, after which A = 4 is
			// shown among the variables.
			g.Do("slide NumSlider 4");
			Assert.Equal("4", Game.Text("NumberText"));
			Assert.False(Game.Tappable("ExecButton"));
			g.Do("tap SubmitButton");
			Assert.True(Game.Tappable("ExecButton"));
			Assert.Contains("A = 4", Texts);
			Steps(g);
			// With A = 4, B is 6 rather than 5, so the program ends false and the branch turns to
			// 270; the code panel then shows the test and holds timeScale at 0 until closed.
			Assert.Equal(270f, BranchYaw, 1);
			g.Do("tap CodeButton");
			Assert.Contains("B == 5", Game.Text("CodeText"));
			Assert.Equal(0f, Time.timeScale);
			g.Do("tap CodeCloseButton");
			Assert.False(Game.Shown("CodePanel"));
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void BallHitOrFallIsGameOverThenContinueOrHome()
		{
			using Game g = Run(new Game(null, "Stage0001"));
			// A ball hit shows GameOverText at once and GameOverPanel after about 2 s.
			g.Do("hit BitBall", "wait 0.1");
			Assert.True(Game.Shown("GameOverText"));
			g.Do("wait 2.1");
			Assert.True(Game.Shown("GameOverPanel"));
			g.Do("tap ContinueButton", "wait 0.6");
			Assert.False(Game.Shown("GameOverPanel"));
			// Continue puts the robot back at (0, 1, 0); 2.5 s later it has run past x = -2.
			Assert.Equal(new Vector3(0f, 1f, 0f), Pos);
			g.Do("wait 2.5");
			Assert.True(Pos.x < -2f, "runs again");
			// DeadZone ends the run in the same way, and the home button returns to the title.
			g.Do("hit DeadZone", "wait 2.2", "tap GameOverHomeButton", "wait 1");
			Assert.Equal("TitleScene", Game.Scene);
		}

		[Fact]
		public void RunModeScoresLapsSpeedUpAndTheHighScoreIsSavedAndReported()
		{
			using Game g = new Game(m => m.setPrefsCurrentMode(false), "Stage1001");
			// Spot 3 is set to ITEM_CREATE.SCENE before Run, so the lap reset makes no prefab copy
			// for it, as checked after the second lap.
			Game.Find<ItemController>("Items").GI_ItemData03.CreateMethod = ITEM_CREATE.SCENE;	// spot 3 is an item placed in the scene
			GameCenterUtility.Auth();	// the title signs in
			Run(g).Do("hit StarSpot1/Star", "hit StarSpot2/Star");
			Assert.Equal("2", Game.Text("ScoreText"));
			BitRoboController robo = Game.Robot.GetComponent<BitRoboController>();
			// The first RoundLine keeps GI_SpeedNormal at 40 and clears the collected stars; the
			// second shows SpeedUpText, sets 36 and brings the stars back.
			g.Do("hit RoundLine");
			Assert.Equal(40f, robo.GI_SpeedNormal);
			Assert.False(Game.Shown("StarSpot1/Star"));
			g.Do("hit RoundLine");
			Assert.True(Game.Shown("SpeedUpText"));
			Assert.Equal(36f, robo.GI_SpeedNormal);
			Assert.True(Game.Shown("StarSpot1/Star") && Game.Shown("StarSpot2/Star"));
			Assert.False(Game.Shown("StarSpot3/Star"), "a placed item gets no prefab copy");
			// A third star then a ball hit ends the run at 3, saved in slot 0 of the run-mode star
			// array and reported as a score.
			g.Do("hit StarSpot1/Star", "hit BitBall", "wait 2.2");
			Assert.True(Game.Shown("RunEndPanel") && Game.Shown("HighScoreText"));
			Assert.Equal("3", Game.Text("RunEndResult"));
			Assert.Equal(3, PlayerPrefsElite.GetIntArray(PlayerPrefsManager.PREF_RUNMODE_STAR)[0]);
			Assert.Contains("Social: ReportScore 3 jp.syvoto.trybitrun.run01", g.Log.ToString());
		}

		[Fact]
		public void PauseEscapeReloadHomeAndTheRatePanelAfterMoreThanFivePlays()
		{
			using Game g = Run(new Game(m => m.setPrefsPlayCount(5), "Stage0001"));
			g.Do("tap MenuButton");
			Assert.True(Game.Shown("PausePanel"));
			// The pause panel sets timeScale to 0, so the robot stays put through a 1 s wait;
			// closing it sets 1, and escape toggles the same panel.
			Assert.Equal(0f, Time.timeScale);
			Vector3 at = Pos;
			g.Do("wait 1");
			Assert.Equal(at, Pos);
			g.Do("tap PauseCloseButton");
			Assert.False(Game.Shown("PausePanel"));
			Assert.Equal(1f, Time.timeScale);
			g.Do("key escape");
			Assert.True(Game.Shown("PausePanel"));
			g.Do("key escape");
			Assert.False(Game.Shown("PausePanel"));

			g.Do("tap MenuButton", "tap PauseReloadButton", "wait 1");
			Assert.Equal("Stage0001", Game.Scene);
			Assert.Equal(new Vector3(0f, 1f, 0f), Pos);
			Assert.Equal(7, Game.Pref(PlayerPrefsManager.PREF_PLAY_COUNT));
			Run(g).Do("tap MenuButton", "tap PauseHomeButton", "wait 1");
			Assert.Equal("TitleScene", Game.Scene);

			// From the title PlayButton opens the stage again; the goal's two pages come before
			// GoalHomeButton.
			Run(g.Do("wait 2", "tap PlayButton", "wait 1")).Do("hit GoalTarget").Pages(2).Do("wait 1", "tap GoalHomeButton");
			Assert.True(Game.Shown("RatePanel"));
			Assert.Equal(0, Game.Pref(PlayerPrefsManager.PREF_PLAY_COUNT));
			g.Do("tap RateButton");
			Assert.Contains("OpenURL", g.Log.ToString());
			g.Do("tap RatePanel/CloseButton", "wait 1");
			Assert.Equal("TitleScene", Game.Scene);
		}

		[Fact]
		public void HintsInPlayAndAfterTheGoalShowOnlyClearedPages()
		{
			// Stage 2 with ClearStage 4: the in-play hint opens on page 2 of 4 and holds timeScale
			// at 0 until closed.
			using (Game play = Run(new Game(m => { m.setPrefsCurrentStage(1); m.setPrefsClearStage(4); }, "Stage0002"))) {
				play.Do("tap HintButton");
				Assert.Equal(0f, Time.timeScale);
				Assert.Equal("2 / 4", Game.Text("PageText"));
				play.Do("tap HintPanel/CloseButton");
				Assert.False(Game.Shown("HintPanel"));
				Assert.Equal(1f, Time.timeScale);
			}

			using Game g = Run(new Game(m => { m.setPrefsCurrentStage(2); m.setPrefsClearStage(2); }, "Stage0003"));
			g.Do("hit GoalTarget").Pages(2).Do("wait 1");
			Assert.Equal("3 / 3", Game.Text("PageText"));
			Assert.Equal(Txt("HINT", "PAGE", 3), Game.Text("HintText"));
			Assert.False(Game.Shown("HintPanel/NextButton"));
			g.Do("tap HintPanel/BackButton", "tap HintPanel/BackButton");
			Assert.Equal("1 / 3", Game.Text("PageText"));
			Assert.False(Game.Shown("HintPanel/BackButton"));
			g.Do("tap HintPanel/NextButton");
			Assert.Equal("2 / 3", Game.Text("PageText"));
			// Escape closes only the hint; the goal panel stays.
			g.Do("key escape");
			Assert.False(Game.Shown("HintPanel"));
			Assert.True(Game.Shown("GoalPanel"));
		}

		[Fact]
		public void FloorsSwingAndMoveAndTheBallRollsDiesAndIsReborn()
		{
			using Game g = new Game(m => m.setPrefsCurrentStage(3), "Stage0004");
			g.Do("wait 2.5");
			Transform wing = Game.Find<Transform>("Wing1"), floor = Game.Find<Transform>("MoveFloor/Floor");
			// DeltaAngle from 0 turns an euler reading such as 330 into -30 before comparing.
			Assert.Equal(-30f, Mathf.DeltaAngle(0f, wing.localEulerAngles.x), 1);
			Assert.Equal(3f, floor.localPosition.y, 1);
			Vector3 ball = Game.Find<Transform>("BitBall").position;
			g.Do("wait 2");
			Assert.Equal(0f, Mathf.DeltaAngle(0f, wing.localEulerAngles.x), 1);
			Assert.Equal(0f, floor.localPosition.y, 1);
			Assert.True(Vector3.Distance(ball, Game.Find<Transform>("BitBall").position) > 1f, "the ball rolls");

			// A hit ball disappears, is still gone 9.5 s later and is back after 10.5 s.
			Run(g).Do("hit BitBall");
			Assert.False(Game.Shown("BitBall"));
			g.Do("wait 9.5");
			Assert.False(Game.Shown("BitBall"));
			g.Do("wait 1");
			Assert.True(Game.Shown("BitBall"));
		}

		[Fact]
		public void MusicFollowsThePlayAndSoundEffectsPlay()
		{
			using Game g = new Game(m => m.setPrefsBgmSetting(1f), "Stage0001");
			AudioSource.PrintPlays = true;
			try {
				AudioSource bgm = Game.Find<AudioSource>("AudioManager");
				g.Do("wait 2");
				Assert.True(bgm.isPlaying);
				Assert.Equal("MusicTutorial", bgm.clip.name);
				while (Game.Tappable("TutorialButton")) g.Do("wait 4", "tap TutorialButton");
				// at 30 frames a second the tutorial music's fade outlasts the wait before the game music
				for (int i = 0; i < 75; i++) EngineLoop.Step(1f / 30f);
				// After the fade the game music plays at volume 1, the BGM setting given at boot.
				Assert.True(bgm.isPlaying);
				Assert.Equal("MusicGameNormal", bgm.clip.name);
				Assert.Equal(1f, bgm.volume);
				// touch plays the UI beep; a ball hit logs the deflect and ending sounds and fades
				// the music, stopped within 1.1 s.
				g.Do("touch");
				Assert.Contains("Sound: ui_menu_button_beep_12", g.Log.ToString());
				g.Do("hit BitBall");
				Assert.Contains("Sound: sci-fi_shield_power_deflect_boom_02", g.Log.ToString());
				Assert.Contains("Sound: EndingStar01", g.Log.ToString());
				g.Do("wait 0.1");
				Assert.True(bgm.isPlaying && bgm.volume < 0.8f, "fades out");
				g.Do("wait 1");
				Assert.False(bgm.isPlaying);
			} finally {
				AudioSource.PrintPlays = false;
			}
		}
	}
}
