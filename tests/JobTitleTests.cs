// Jobs 1-4: launch, first launch, choosing a stage and mode, play.
using UnityEngine;
using Xunit;

namespace TryBitRun.Tests {
	public class JobTitleTests {
		[Fact]
		public void LaunchLoadsTextAndSoundsThenOpensTheTitle()
		{
			using Game g = new Game();
			g.Do("wait 1");
			Assert.Equal("TitleScene", Game.Scene);
			Assert.True(SoundPlayer.playSE(SoundType.SystemClick));
			Assert.NotEqual("★★★Text not found.★★★", CommonLocalizer.getText("TITLE", "PLAY"));
		}

		[Fact]
		public void FirstLaunchShowsNotesThenTheTitle()
		{
			using Game g = new Game();
			g.Do("wait 2");
			Assert.True(Game.Tappable("OKButton"));
			Assert.Equal(0, GameObject.Find("StageSelectCanvas").transform.childCount);
			Assert.Equal(1, Game.Pref(PlayerPrefsManager.PREF_FIRST_EXEC));
			g.Do("tap OKButton", "wait 3");
			Assert.False(Game.Shown("OKButton"));
			Assert.True(Game.Tappable("PlayButton"));
			Assert.True(GameObject.Find("StageSelectCanvas").transform.childCount >= 15);
			Assert.Equal(4, Game.Pref(PlayerPrefsManager.PREF_STAGE_ENABLE));
		}
	}
}
