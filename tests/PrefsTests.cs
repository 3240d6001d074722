// Settings and progress kept through PlayerPrefsManager over PlayerPrefsElite.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TryBitRun.Tests {
	public class PrefsTests {
		/// <summary>
		/// Each call adds a new manager on its own GameObject and runs init, so its fields are read
		/// back from whatever earlier managers stored; the tests use this second instance to check
		/// persistence.
		/// </summary>
		static PlayerPrefsManager Fresh()
		{
			PlayerPrefsManager man = new GameObject("PlayerPrefsManager").AddComponent<PlayerPrefsManager>();
			man.init();
			return man;
		}

		[Fact]
		public void FirstRunValuesPersistAndReadBack()
		{
			// Every test starts with EngineLoop.Reset; the first-run values asserted next, such as
			// GL_IsFirst true and NO_PURCHASE, hold only when nothing from an earlier test is read
			// back.
			EngineLoop.Reset();
			PlayerPrefsManager man = Fresh();
			Assert.True(man.GL_IsFirst);
			Assert.Equal(0, man.GL_CurrentStage);
			Assert.Equal(4, man.GL_EnableStage);
			Assert.Equal(-1, man.GL_ClearStage);
			Assert.Equal(0.8f, man.GL_AudioBgmVolume);
			Assert.Equal(1.0f, man.GL_AudioSeVolume);
			Assert.True(man.GL_IsStoryMode);

			// setPrefsLisenceAgree comes before the other setters; after it a fresh manager reads
			// GL_IsFirst as false.
			man.setPrefsLisenceAgree();
			man.setPrefsCurrentStage(3);
			man.setPrefsClearStage(3);
			// A BGM volume of 0 reads back as GL_AudioBgmSwitch false, and setPrefsRunStarCount(2,
			// 7) puts 7 in slot 2 of GL_ArrRunModeStar.
			man.setPrefsBgmSetting(0f);
			man.setPrefsSeSetting(0.5f);
			man.setPrefsCurrentMode(false);
			man.setPrefsRunStarCount(2, 7);
			Assert.Equal(3, PlayerPrefsElite.GetInt(PlayerPrefsManager.PREF_STAGE_CURRENT));

			PlayerPrefsManager again = Fresh();
			Assert.False(again.GL_IsFirst);
			Assert.Equal(3, again.GL_CurrentStage);
			Assert.Equal(3, again.GL_ClearStage);
			Assert.False(again.GL_AudioBgmSwitch);
			Assert.Equal(0.5f, again.GL_AudioSeVolume);
			Assert.False(again.GL_IsStoryMode);
			Assert.Equal(7, again.GL_ArrRunModeStar[2]);
		}

		[Fact]
		public void HighScoreIsKeptOnlyWhenBeaten()
		{
			EngineLoop.Reset();
			PlayerPrefsManager man = Fresh();
			man.setPrefsLisenceAgree();
			// compareRunHighScore is true only when the score beats the stored one for that slot:
			// 5 beats nothing stored, a second 5 and a 3 do not, 6 does and is what a fresh
			// manager then reads.
			Assert.True(man.compareRunHighScore(1, 5));
			Assert.False(man.compareRunHighScore(1, 5));
			Assert.False(man.compareRunHighScore(1, 3));
			Assert.True(man.compareRunHighScore(1, 6));
			Assert.Equal(6, Fresh().GL_ArrRunModeStar[1]);
		}

		[Fact]
		public void PurchaseTargetMapsBothWays()
		{
			EngineLoop.Reset();
			PlayerPrefsManager man = Fresh();
			// GL_PurchaseTarget is static, so it is read on the class; each Fresh call reloads it
			// from the stored int, here ITEM_STAGE2 stored as 2.
			Assert.Equal(PURCHASE_TYPE.NO_PURCHASE, PlayerPrefsManager.GL_PurchaseTarget);
			man.setPrefsLisenceAgree();
			man.setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE2);
			Assert.Equal(2, PlayerPrefsElite.GetInt(PlayerPrefsManager.PREF_PURCHASE_TARGET));
			Fresh();
			Assert.Equal(PURCHASE_TYPE.ITEM_STAGE2, PlayerPrefsManager.GL_PurchaseTarget);
			man.setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE1);
			Fresh();
			Assert.Equal(PURCHASE_TYPE.ITEM_STAGE1, PlayerPrefsManager.GL_PurchaseTarget);
		}

		[Fact]
		public void DebugPresetsSetProgressAndResetClearsAll()
		{
			EngineLoop.Reset();
			PlayerPrefsManager man = Fresh();
			// Preset 2 stores open stages 15, clear stage 14, run mode 5 and the ITEM_STAGE2
			// target; preset 0 brings back a first run.
			man.debugPrefsDelete(2);
			PlayerPrefsManager read = Fresh();
			Assert.Equal(15, read.GL_EnableStage);
			Assert.Equal(14, read.GL_ClearStage);
			Assert.Equal(5, read.GL_RunModeEnable);
			Assert.Equal(PURCHASE_TYPE.ITEM_STAGE2, PlayerPrefsManager.GL_PurchaseTarget);

			read.debugPrefsDelete(0);
			Assert.True(Fresh().GL_IsFirst);
		}
	}
}
