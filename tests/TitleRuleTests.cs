// Rules the title side rests on: the loading scene's choice of stage, the title's stage bounds and locks,
// InfoPanelManager's button gating and home button.
using UnityEngine;
using Xunit;

namespace TryBitRun.Tests {
	/// <summary>
	/// Tests title-side rules through whole scenes driven by Game. The loading scene picks a stage
	/// scene from the saved mode and stage and falls back to the last stage when the index is out
	/// of range. The stage rings stop swipes at the lower of the open and cleared limits, and a
	/// vertical swipe switches the mode. The info panel ignores taps while it fades in, and its
	/// home button either goes back to the menu or closes it.
	/// </summary>
	public class TitleRuleTests {
		/// <summary>
		/// Story indexes are 0-based from Stage0001, so 3 opens Stage0004 and 20 falls back to
		/// Stage0015; run mode counts from Stage1001, so 2 opens Stage1003 and 9 falls back to
		/// Stage1005.
		/// </summary>
		[Theory]
		[InlineData(true, 3, "Stage0004")]
		[InlineData(true, 20, "Stage0015")]
		[InlineData(false, 2, "Stage1003")]
		[InlineData(false, 9, "Stage1005")]
		public void LoadingOpensTheStageOfTheModeAndDefaultsToTheLast(bool story, int stage, string scene)
		{
			using Game g = new Game(m => {
				m.setPrefsCurrentMode(story);
				if (story) m.setPrefsCurrentStage(stage); else m.setPrefsRunModeStage(stage);
			}, "LoadingScene");
			g.Do("wait 1");
			Assert.Equal(scene, Game.Scene);
		}

		// the floor of stage n (1-based) on a ring
		static Transform Floor(int n, string ring = "StageSelectCanvas")
		{
			// A floor is the parent of a StageText mesh reading "STAGE"+n whose grandparent is the
			// named ring; the result is null when no mesh matches.
			foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
				if (t.name == "StageText" && t.text == "STAGE" + n && t.transform.parent.parent.name == ring) return t.transform.parent;
			return null;
		}

		static int Selected() => TitleTests.Selected();

		[Fact]
		public void SwipesStayWithinOpenAndClearedStagesAndSwitchTheMode()
		{
			// With stage 4 current, a left swipe from Stage4 leaves the selection at index 3.
			using (Game last = new Game(m => { m.setPrefsCurrentStage(3); m.setPrefsClearStage(4); })) {
				last.Do("wait 3", "swipe Stage4 -200 0", "wait 0.5");
				Assert.Equal(3, Selected());
			}

			using Game g = new Game(m => { m.setPrefsEnableStage(6); m.setPrefsClearStage(2); });
			g.Do("wait 3");
			// Lock meshes follow only the open count: stage 6 is unlocked and stage 7 is locked,
			// even though only two stages are cleared.
			Assert.False(Floor(6).Find("LockMesh").gameObject.activeSelf);
			Assert.True(Floor(7).Find("LockMesh").gameObject.activeSelf);
			// A right swipe on the first stage keeps index 0.
			g.Do("swipe Stage1 200 0", "wait 0.5");
			Assert.Equal(0, Selected());
			g.Do("swipe Stage1 -200 0", "wait 0.5", "swipe Stage2 -200 0", "wait 0.5");
			Assert.Equal(2, Selected());
			// The selection stops at index 2, one past the two cleared stages, although six stages
			// are open.
			g.Do("swipe Stage3 -200 0", "wait 0.5");
			Assert.Equal(2, Selected());

			// An upward swipe sets CURRENT_MODE to 1 (run); a downward swipe on the run ring sets
			// it back to 0.
			g.Do("swipe Stage3 0 200", "wait 1");
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_CURRENT_MODE));
			g.Do("swipe Run1 0 -200", "wait 1");
			Assert.Equal(0, Game.Pref(PlayerPrefsManager.PREF_CURRENT_MODE));
		}

		[Fact]
		public void InfoPanelIgnoresTapsWhileFadingInAndHomeReturnsOrCloses()
		{
			using Game g = new Game(m => { });
			// The license tap 0.1 s after opening the menu lands during the fade-in and is
			// dropped; the same tap after the fade opens the page and hides the menu.
			g.Do("wait 3", "tap InfoButton", "wait 0.1", "tap LisenceButton", "wait 1");
			Assert.False(Game.Shown("LicInfoCanvas"));
			g.Do("tap LisenceButton", "wait 1");
			Assert.True(Game.Shown("LicInfoCanvas"));
			Assert.False(Game.Shown("InfoCanvas"));

			g.Do("tap LicInfoCanvas/Panel/HomeButton", "wait 1");
			Assert.False(Game.Shown("LicInfoCanvas"));
			Assert.True(Game.Shown("InfoCanvas"));
			// back to the menu while it is still fading out: it stays
			g.Do("tap PrivacyButton", "wait 0.5", "tap PrivacyCanvas/Panel/HomeButton", "wait 1.5");
			Assert.True(Game.Shown("InfoCanvas"));
			// Home on the annotation page closes both the page and the menu, unlike the other
			// subpages.
			g.Do("tap AnnotationButton", "wait 1", "tap AnnotationCanvas/Panel/HomeButton", "wait 1");
			Assert.False(Game.Shown("AnnotationCanvas"));
			Assert.False(Game.Shown("InfoCanvas"));
			g.Do("tap InfoButton", "wait 1", "tap InfoCanvas/Panel/HomeButton", "wait 1");
			Assert.False(Game.Shown("InfoCanvas"));
		}
	}
}
