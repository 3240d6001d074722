// Stage rules: the first item of a stage, the clear-stage bookkeeping at the goal, the music and sound switches.
using UnityEngine;
using Xunit;

namespace TryBitRun.Tests {
	public class StageRuleTests {
		/// <summary>
		/// Numbers above 1000 are run-mode scenes, so story mode is switched off; otherwise
		/// CurrentStage becomes stage - 1, e.g. 5 gives CurrentStage 4 and scene Stage0005. The
		/// extra setup runs on the same manager, and StageTests.Run pages through any START
		/// tutorial.
		/// </summary>
		static Game Stage(int stage, System.Action<PlayerPrefsManager> more = null)
			=> StageTests.Run(new Game(m => {
				if (stage > 1000) m.setPrefsCurrentMode(false); else m.setPrefsCurrentStage(stage - 1);
				more?.Invoke(m);
			}, "Stage" + stage.ToString("D4")));

		// the stage's own first item plays the animation and the FIRSTVAR tutorial; any other item counts at once
		[Theory]
		[InlineData(1, "StarSpot1/Star", "STAR", true)]
		[InlineData(2, "HeartSpot1/Heart", "HEART", true)]
		[InlineData(2, "StarSpot1/Star", "STAR", false)]
		[InlineData(3, "GemSpot1/Gem", "GEM", true)]
		[InlineData(5, "CoinSpot1/Coin", "COIN", true)]
		[InlineData(5, "RingSpot1/Ring", "RING", true)]
		[InlineData(1001, "StarSpot1/Star", "STAR", false)]
		public void OnlyTheFirstItemOfItsStageAnimates(int stage, string item, string name, bool animates)
		{
			using Game g = Stage(stage);
			g.Do("hit " + item);
			Assert.Equal(animates, Game.Shown("FirstGetPanel"));
			// An item that does not animate shows its count line at once, e.g. STAR = STAR + 1;
			// while FirstGetPanel is up there is no GetText, so Text returns null.
			Assert.Equal(animates ? null : name + " = " + name + " + 1", Game.Text("GetText/Text"));
			if (animates) {
				g.Do("wait 4");
				Assert.Equal(StageTests.Txt("FIRSTVAR", name), Game.Text("TutorText"));
			} else if (stage > 1000) {
				Assert.Equal("1", Game.Text("ScoreText"));
			} else {
				Assert.Equal("STAR = 1", Game.Find<VariableController>("VarStar").GI_ValueText.text);
			}
		}

		// ClearStage: stage 1's first clear sets 1 quietly; a new stage sets CurrentStage+1 and reports it; a replay
		// changes nothing. NEXT is hidden while the next stage is locked (EnableStage 4: after stage 4)
		[Theory]
		[InlineData(0, 0, 1, null, true)]
		[InlineData(3, 3, 4, "jp.syvoto.trybitrun.stage04", false)]
		[InlineData(0, 3, 3, null, true)]
		public void GoalSavesTheClearStageAndReportsOnlyANewOne(int current, int clear, int saved, string report, bool next)
		{
			using Game g = Stage(current + 1, m => m.setPrefsClearStage(clear));
			// This game starts in the stage rather than the title, so the sign-in is done here
			// before the goal; the report asserted below comes after it.
			GameCenterUtility.Auth();	// the title signs in
			g.Do("hit GoalTarget");
			// Second row: CurrentStage 3 and ClearStage 3, playing Stage0004, stores 4 and reports
			// it; third row replays stage 1 with ClearStage 3, which stays 3 with no report.
			Assert.Equal(saved, Game.Pref(PlayerPrefsManager.PREF_STAGE_CLEAR));
			if (report == null) Assert.DoesNotContain("ReportProgress", g.Log.ToString());
			else Assert.Contains("Social: ReportProgress " + report + " 100.0", g.Log.ToString());
			// Two tutorial pages follow the goal before GoalPanel shows.
			g.Pages(2).Do("wait 1");
			Assert.True(Game.Shown("GoalPanel"));
			Assert.Equal(next, Game.Tappable("GoalPanel/NextButton"));
		}

		[Fact]
		public void MusicPlaysOnlyWithBgmOnOnceAndFadesOutOnStop()
		{
			// With the BGM setting at 0 the AudioManager source is not playing 2 s in.
			using (Game off = new Game(m => m.setPrefsBgmSetting(0f), "Stage0001")) {
				off.Do("wait 2");
				Assert.False(Game.Find<AudioSource>("AudioManager").isPlaying);
			}
			using Game g = new Game(null, "Stage0001");
			g.Do("wait 2");
			AudioSource bgm = Game.Find<AudioSource>("AudioManager");
			MusicManager music = Game.Find<MusicManager>("AudioManager");
			// PrintPlays writes each play to the log as "Sound: name"; finally turns it off so
			// later tests do not print.
			AudioSource.PrintPlays = true;
			try {
				// Asking again for the tutorial music adds no play to the log.
				music.playMusic(MUSIC_TYPE.TUTORIAL);
				Assert.DoesNotContain("Sound: MusicTutorial", g.Log.ToString());
			} finally {
				AudioSource.PrintPlays = false;
			}
			// stopMusic(true) fades: 0.1 s later the volume is between 0 and 0.8, and by 0.6 s the
			// source has stopped at volume 0.
			music.stopMusic(true);
			g.Do("wait 0.1");
			Assert.True(bgm.isPlaying && bgm.volume < 0.8f && bgm.volume > 0f);
			g.Do("wait 0.5");
			Assert.False(bgm.isPlaying);
			Assert.Equal(0f, bgm.volume);
		}

		[Fact]
		public void SoundEffectsPlayOnlyWhileEnabled()
		{
			using Game g = new Game(null, "Stage0001");
			g.Do("wait 1");
			AudioSource.PrintPlays = true;
			try {
				SoundPlayer.playRareSound(RareSoundType.GameClear);
				Assert.Contains("Sound: MAGIC_SPELL_Morphing_Synth_Harp_Scales_stereo", g.Log.ToString());
				// every effect has its clip
				foreach (SoundType type in System.Enum.GetValues(typeof(SoundType))) Assert.True(SoundPlayer.playSE(type));
				// One rare sound plus one play for each SoundType; the count holds while the enum
				// has 13 members.
				Assert.Equal(1 + 13, g.Log.ToString().Split("Sound: ").Length - 1);
				// mark splits the log so that only what is written after disabling is checked.
				int mark = g.Log.ToString().Length;
				SoundPlayer.setSEEnabled(false);
				Assert.False(SoundPlayer.playSE(SoundType.GetItem));
				SoundPlayer.playRareSound(RareSoundType.GameLose);
				Assert.DoesNotContain("Sound: ", g.Log.ToString().Substring(mark));
			} finally {
				SoundPlayer.setSEEnabled(true);
				AudioSource.PrintPlays = false;
			}
			// With effects enabled again in finally, playSE returns true once more.
			Assert.True(SoundPlayer.playSE(SoundType.GetItem));
		}
	}
}
