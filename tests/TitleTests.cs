// The title side, played through the example's title scenes: launch, first launch, choosing a stage and mode,
// play, hints, settings, info menu, purchase screen, exit, Game Center, language and fonts, debug build, parental gate.
using System.Globalization;
using System.Text.RegularExpressions;
using TryBitRun.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TryBitRun.Tests {
	/// <summary>
	/// Plays the title side through its scenes with Game, which runs scripted taps, swipes, slider
	/// moves, key presses and waits, then reads scene names, saved prefs, UI text and the log. The
	/// tests cover launch and the first-launch notes, stage and mode choice, play, hints, settings,
	/// the info menu and store links, purchases, exit, Social sign-in, localized text and fonts,
	/// debug presets and the parental gate. Selected turns ring rotation into a stage index, and
	/// Gate is shared by the parental-gate test.
	/// </summary>
	public class TitleTests {
		// the story stage (0-based) in front of the camera: the title's ring turns 13 degrees a stage
		internal static int Selected(string ring = "StageSelectCanvas") => (int)System.Math.Round(GameObject.Find(ring).transform.localEulerAngles.y / 13f);

		[Fact]
		public void LaunchLoadsTextAndSoundsThenOpensTheTitle()
		{
			using Game g = new Game();
			g.Do("wait 1");
			Assert.Equal("TitleScene", Game.Scene);
			// playSE returning true shows that the sounds are loaded and can play.
			Assert.True(SoundPlayer.playSE(SoundType.SystemClick));
			Assert.NotEqual("★★★Text not found.★★★", CommonLocalizer.getText("TITLE", "PLAY"));
		}

		[Fact]
		public void FirstLaunchShowsNotesThenTheTitle()
		{
			using Game g = new Game();
			g.Do("wait 2");
			Assert.True(Game.Tappable("OKButton"));
			// On first launch the stage ring is still empty and FIRST_EXEC stays 1 until OK is
			// tapped.
			Assert.Equal(0, GameObject.Find("StageSelectCanvas").transform.childCount);
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_FIRST_EXEC));
			g.Do("tap OKButton", "wait 3");
			Assert.False(Game.Shown("OKButton"));
			Assert.True(Game.Tappable("PlayButton"));
			// Closing the notes builds the ring with at least 15 floors and saves four open
			// stages.
			Assert.True(GameObject.Find("StageSelectCanvas").transform.childCount >= 15);
			Assert.Equal(4, Game.Pref(PlayerPrefsManager.PREF_STAGE_ENABLE));
		}

		[Fact]
		public void ChooseStageWithButtonsAndSwipesLockedStageBouncesAndModeSwitches()
		{
			using Game g = new Game(m => m.setPrefsClearStage(3));
			g.Do("wait 3", "tap BackStageButton", "wait 0.5");   // stage 1 is the first
			Assert.Equal(0, Selected());
			g.Do("tap NextStageButton", "wait 0.5");
			Assert.Equal(1, Selected());
			g.Do("swipe Stage2 -200 0", "wait 0.5");
			Assert.Equal(2, Selected());
			// Back then Next twice from index 2 ends at index 3, so both buttons move one stage at
			// a time.
			g.Do("tap BackStageButton", "wait 0.5", "tap NextStageButton", "wait 0.5", "tap NextStageButton", "wait 0.5");
			Assert.Equal(3, Selected());
			g.Do("tap NextStageButton", "wait 0.5");   // stage 5 is locked
			Assert.Equal(3, Selected());
			Assert.True(Game.Tappable("PlayButton"));

			// Run mode sets CURRENT_MODE to 1, lowers the story ring to y -20 and brings the run
			// ring to y 0; Back on the run ring's first stage keeps index 0.
			g.Do("tap RunModeButton", "wait 1");
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_CURRENT_MODE));
			g.Do("tap BackStageButton", "wait 0.5");
			Assert.Equal(0, Selected("RunStageSelectCanvas"));
			Assert.Equal(-20f, GameObject.Find("StageSelectCanvas").transform.localPosition.y, 1);
			Assert.Equal(0f, GameObject.Find("RunStageSelectCanvas").transform.localPosition.y, 1);
			Assert.True(Game.Tappable("StoryModeButton"));
			g.Do("tap StoryModeButton", "wait 1");
			Assert.Equal(0, Game.Pref(PlayerPrefsManager.PREF_CURRENT_MODE));
			Assert.Equal(0f, GameObject.Find("StageSelectCanvas").transform.localPosition.y, 1);
		}

		[Fact]
		public void PlaySavesTheChosenStageAndLoadsIt()
		{
			using Game g = new Game(m => { m.setPrefsClearStage(3); m.setPrefsRunModeStage(0); });
			// Two Next taps select index 2; Play saves it as STAGE_CURRENT without touching
			// RUNMODE_CURRENT, and the loading scene then opens Stage0003.
			g.Do("wait 3", "tap NextStageButton", "wait 0.5", "tap NextStageButton", "wait 0.5", "tap PlayButton", "wait 0.8");
			Assert.Equal("LoadingScene", Game.Scene);
			Assert.Equal(2, Game.Pref(PlayerPrefsManager.PREF_STAGE_CURRENT));
			Assert.Equal(0, Game.Pref(PlayerPrefsManager.PREF_RUNMODE_CURRENT));
			g.Do("wait 1");
			Assert.Equal("Stage0003", Game.Scene);
		}

		[Fact]
		public void HintsOpenAtTheSelectedStageAndPageThroughClearedStages()
		{
			using Game g = new Game(m => { m.setPrefsCurrentStage(1); m.setPrefsClearStage(3); });
			// With stage index 1 current and three stages cleared, hints open on page "2 / 3";
			// each page shows HINT/PAGE text at the index equal to its page number.
			g.Do("wait 3", "tap HintButton", "wait 0.6");
			Assert.Equal("2 / 3", Game.Text("PageText"));
			Assert.Equal(CommonLocalizer.getText("HINT", "PAGE", 2), Game.Text("HintText"));
			g.Do("tap HintPanel/BackButton");
			Assert.Equal("1 / 3", Game.Text("PageText"));
			// Back is hidden on the first page and Next on the last, so paging never leaves the
			// cleared range.
			Assert.False(Game.Shown("HintPanel/BackButton"));
			g.Do("tap HintPanel/NextButton", "tap HintPanel/NextButton");
			Assert.Equal(CommonLocalizer.getText("HINT", "PAGE", 3), Game.Text("HintText"));
			Assert.False(Game.Shown("HintPanel/NextButton"));
			g.Do("tap HintPanel/CloseButton", "wait 1.2");
			Assert.False(Game.Shown("HintCanvas"));
			Assert.False(Game.Shown("HintPanel"));

			// Escape closes the open hint panel without opening the exit prompt.
			g.Do("tap HintButton", "wait 0.6", "key escape", "wait 1.2");
			Assert.False(Game.Shown("HintCanvas"));
			Assert.False(Game.Shown("ExitCanvas"));
		}

		[Fact]
		public void SettingsSlidersAreSavedAndApplied()
		{
			using Game g = new Game(m => { });
			// An SE volume of 0 makes playSE return false, and moving it back to 1 restores sound.
			g.Do("wait 3", "tap SettingButton", "wait 0.6", "slide BgmSlider 0.3", "slide SeSlider 0");
			Assert.False(SoundPlayer.playSE(SoundType.SystemClick));
			// A separate manager, set up by init, reads the stored volumes, so the sliders saved
			// them: BGM 0.3 with its switch still on, SE 0.
			PlayerPrefsManager man = new GameObject("Prefs").AddComponent<PlayerPrefsManager>();
			man.init();
			Assert.Equal(0.3f, man.GL_AudioBgmVolume, 3);
			Assert.True(man.GL_AudioBgmSwitch);
			Assert.Equal(0f, man.GL_AudioSeVolume);
			g.Do("slide SeSlider 1");
			Assert.True(SoundPlayer.playSE(SoundType.SystemClick));
			g.Do("key escape", "wait 1");
			Assert.False(Game.Shown("SettingCanvas"));
		}

		[Fact]
		public void InfoMenuShowsItsPagesAndStoreLinks()
		{
			using Game g = new Game(m => { });
			g.Do("wait 3", "tap InfoButton", "wait 0.6");
			// Each subpage shows its INFO item text, and its home button returns to the menu
			// before the next button is tapped.
			foreach ((string button, string canvas, string item) in new[] { ("LisenceButton", "LicInfoCanvas", "LICENSE"),
					("PrivacyButton", "PrivacyCanvas", "PRIVACY"), ("CopyrightButton", "CopyrightCanvas", "COPYRIGHT") }) {
				g.Do("tap " + button, "wait 1");
				Assert.Equal(CommonLocalizer.getText("INFO", item), Game.Text(canvas + "/Panel/Text"));
				g.Do("tap " + canvas + "/Panel/HomeButton", "wait 1");
			}
			g.Do("tap TransactionsButton", "wait 1");
			Assert.StartsWith("Transactions / ", Game.Text("TransactText"));
			Assert.Contains("Restore /", Game.Text("TransactText"));
			// The three store buttons each log an OpenURL call.
			g.Do("tap TransactCanvas/Panel/HomeButton", "wait 1", "tap TrybitButton", "tap TrybitLogicButton", "tap RateButton");
			// The first check includes the newline, with carriage returns removed, so the shorter
			// id cannot pass by matching as a prefix of the two longer ones.
			Assert.Contains("OpenURL: market://details?id=jp.syvoto.smartapp.trybit\n", g.Log.ToString().Replace("\r", ""));
			Assert.Contains("OpenURL: market://details?id=jp.syvoto.smartapp.trybitlogic", g.Log.ToString());
			Assert.Contains("OpenURL: market://details?id=jp.syvoto.smartapp.trybitrun", g.Log.ToString());
			g.Do("tap AnnotationButton", "wait 0.6");
			Assert.Equal(CommonLocalizer.getText("INFO", "ANNOTATION"), Game.Text("AnnotationCanvas/Panel/Text"));
		}

		[Fact]
		public void PurchaseScreenByStateAndStorePurchaseUnlocksStages()
		{
			using Game g = new Game(m => { });
			g.Do("wait 3", "tap PurchaseButton", "wait 1");
			Assert.Equal("PurchaseScene", Game.Scene);
			Assert.Equal(CommonLocalizer.getText("PURCHASE", "TITLE", 0), Game.Text("PageTitleText"));
			Assert.Equal(CommonLocalizer.getText("PURCHASE", "CONTENT", 0), Game.Text("ContentText"));
			// With nothing bought, only the first purchase option is tappable and the page shows
			// title and content page 0.
			Assert.True(Game.Tappable("PurchaseButton1"));
			Assert.False(Game.Tappable("PurchaseButton2"));
			g.Do("tap TransactionsButton", "wait 0.6");
			Assert.StartsWith("Transactions / ", Game.Text("TransactText"));
			g.Do("tap TransactCanvas/Panel/HomeButton", "wait 1", "tap BottomPanel/HomeButton", "wait 1.5");
			Assert.Equal("TitleScene", Game.Scene);

			g.Do("wait 2", "tap PurchaseButton", "wait 1");
			// Calling purchaseStage1 directly saves purchase target 1, ten open story stages and
			// three open run stages, then the scene returns to the title.
			Game.Find<PurchaseManager>("PurchaseManager").purchaseStage1();
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_PURCHASE_TARGET));
			Assert.Equal(10, Game.Pref(PlayerPrefsManager.PREF_STAGE_ENABLE));
			Assert.Equal(3, Game.Pref(PlayerPrefsManager.PREF_RUNMODE_ENABLE));
			g.Do("wait 1.5");
			Assert.Equal("TitleScene", Game.Scene);
		}

		[Fact]
		public void EscapeOnTheTitleAsksThenQuits()
		{
			using Game g = new Game(m => { });
			g.Do("wait 3", "key escape", "wait 0.6");
			Assert.True(Game.Shown("ExitCanvas"));
			g.Do("tap ExitNoButton", "wait 0.6");
			Assert.False(Game.Shown("ExitCanvas"));
			// A second escape closes the prompt the first one opened, and no quit is requested.
			g.Do("key escape", "wait 0.6", "key escape", "wait 0.6");
			Assert.False(Game.Shown("ExitCanvas"));
			Assert.False(Application.isQuitRequested);
			// Yes loads ExitScene, and the quit request follows half a second later.
			g.Do("key escape", "wait 0.6", "tap ExitYesButton");
			Assert.Equal("ExitScene", Game.Scene);
			g.Do("wait 0.5");
			Assert.True(Application.isQuitRequested);
		}

		[Fact]
		public void GameCenterSignsInAtTheTitleAndShowsAchievements()
		{
			using Game g = new Game(m => { });
			// Sign-in has not happened 0.2 s into launch but has after the title opens.
			g.Do("wait 0.2");
			Assert.DoesNotContain("Social: local user signed in", g.Log.ToString());
			g.Do("wait 3");
			Assert.Contains("Social: local user signed in", g.Log.ToString());
			g.Do("tap GameCenterButton");
			Assert.Contains("Social: ShowAchievementsUI", g.Log.ToString());
		}

		[Fact]
		public void TextAndFontFollowTheSystemLanguage()
		{
			// Two distinct fonts let Assert.Same tell which one TextLocalizer applied for each
			// language.
			Font jpn = new Font { name = "jpn" }, eng = new Font { name = "eng" };
			foreach ((string culture, Font font, int size) in new[] { ("ja-JP", jpn, 30), ("en-US", eng, 24) }) {
				CultureInfo old = CultureInfo.CurrentUICulture;
				// The culture is set before Game starts so the localizer loads that language; the
				// finally block restores it and re-runs localizeCountryName for later tests.
				CultureInfo.CurrentUICulture = new CultureInfo(culture);
				try {
					using Game g = new Game();
					Text text = Kit.Label("Label", null);
					TextLocalizer loc = text.gameObject.AddComponent<TextLocalizer>();
					loc.GI_AutoSet = true;
					loc.GI_Category = "TITLE";
					loc.GI_Item = "PLAY";
					loc.GI_FontFile_JPN = jpn;
					loc.GI_FontSize_JPN = 30;
					loc.GI_FontFile_ENG = eng;
					loc.GI_FontSize_ENG = 24;
					// With GI_AutoSet on, one short wait is enough for the text, font and size to
					// be applied.
					g.Do("wait 0.05");
					Assert.Same(font, text.font);
					Assert.Equal(size, text.fontSize);
					Assert.Equal(culture == "ja-JP" ? "あそぶ" : "Play", text.text);
				} finally {
					CultureInfo.CurrentUICulture = old;
					CommonLocalizer.localizeCountryName();
				}
			}
		}

		[Fact]
		public void DebugBuildButtonsSetPresetsAndClearProgress()
		{
			using (Game plain = new Game(m => { })) {
				plain.Do("wait 3");
				// A normal build hides the debug buttons.
				Assert.False(Game.Shown("DebugPref01"));
				Assert.False(Game.Shown("DebugPrefClear"));
			}
			using Game g = new Game(m => { }, debug: true);
			// DebugPref01 saves 10 open, 9 cleared and purchase 1; DebugPref02 saves 15 open, 5
			// run stages and purchase 2.
			g.Do("wait 3", "tap DebugPref01");
			Assert.Equal(10, Game.Pref(PlayerPrefsManager.PREF_STAGE_ENABLE));
			Assert.Equal(9, Game.Pref(PlayerPrefsManager.PREF_STAGE_CLEAR));
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_PURCHASE_TARGET));
			g.Do("tap DebugPref02");
			Assert.Equal(15, Game.Pref(PlayerPrefsManager.PREF_STAGE_ENABLE));
			Assert.Equal(5, Game.Pref(PlayerPrefsManager.PREF_RUNMODE_ENABLE));
			Assert.Equal(2, Game.Pref(PlayerPrefsManager.PREF_PURCHASE_TARGET));
			g.Do("tap DebugPrefClear");
			// After DebugPrefClear, loading the launch scene shows the first-launch OK button
			// again, so progress was cleared.
			SceneManager.LoadScene("TitleLoadingScene");   // the next launch
			g.Do("wait 1.5");
			Assert.True(Game.Tappable("OKButton"));
		}

		// a gate on target; returns the number of the right answer button
		static int Gate(Button target)
		{
			// The gate is opened for target with TYPE.RATE; the question must hold exactly two
			// numbers, and the right answer is their product.
			GameObject gate = Object.Instantiate(Prefabs.ParentalCanvas());
			gate.GetComponent<ParentalManager>().showPopup(target, TYPE.RATE);
			MatchCollection n = Regex.Matches(Game.Text("QuestionText"), @"\d+");
			Assert.Equal(2, n.Count);
			string answer = (int.Parse(n[0].Value) * int.Parse(n[1].Value)).ToString();
			// Worked case: 3 and 4 give "12", which is looked for on answer buttons 1 to 3; the
			// test fails if no button shows it.
			for (int i = 1; i <= 3; i++) if (Game.Text("AnswerButton" + i + "/Text") == answer) return i;
			Assert.Fail("no right answer among the buttons");
			return 0;
		}

		[Fact]
		public void ParentalGateOpensOnlyOnTheRightAnswer()
		{
			using Game g = new Game(m => { });
			g.Do("wait 3");
			Button target = Kit.Btn("ParentalRateButton", null);
			// Gate(...) % 3 + 1 always picks a wrong button (right 3 gives 1, 1 gives 2, 2 gives
			// 3); a wrong answer closes the gate and leaves the target shown.
			g.Do("tap AnswerButton" + (Gate(target) % 3 + 1));
			Assert.False(Game.Shown("ParentalCanvas"));
			Assert.True(Game.Shown("ParentalRateButton"));
			Gate(target);
			g.Do("tap ParentalCanvas/CloseButton");
			Assert.False(Game.Shown("ParentalCanvas"));
			Assert.True(Game.Shown("ParentalRateButton"));
			// Only the right answer closes the gate and also leaves the target no longer shown.
			g.Do("tap AnswerButton" + Gate(target));
			Assert.False(Game.Shown("ParentalCanvas"));
			Assert.False(Game.Shown("ParentalRateButton"));
		}
	}
}
