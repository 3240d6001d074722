/*
 * Keeps the game's saved settings and progress in public fields and mirrors them to
 * PlayerPrefsElite storage under the key strings declared below. init reads every key into the
 * fields, first calling clearPlayerPrefs to store defaults while the first-run value still reads
 * 0. Each setPrefs method then updates one field and writes it back, so fields and storage stay in
 * step only while callers change values through these setters. The purchase state is a static
 * field shared by every instance and is stored as 0, 1 or 2. debugPrefsDelete overwrites progress
 * with fixed test states.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour {
	
	//============================================================================
	//★ENUM宣言
	//============================================================================
	//★★★ M776のみ獲得アイテム情報 … 起動時1回のみ設定される
	public static PURCHASE_TYPE	GL_PurchaseTarget = PURCHASE_TYPE.NO_PURCHASE;

	//============================================================================
	//★定数宣言
	//============================================================================
	//★★★ ELITE暗号化 パスコード宣言
	public const int	ELITE_KEY_NORMAL	= 0;
	public const int	ELITE_KEY_PLAYSCORE	= 0;
	public const int	ELITE_KEY_PURCHASE	= 0;
	//★★★ PrefsManager用 Key文字列⇒ 予めDEFINE宣言しておくことにする
	public const string PREF_FIRST_EXEC			= "FIRST_EXEC";
	/// <summary>
	/// These strings are the names values are saved under; changing one leaves values saved under
	/// the old name unread.
	/// </summary>
	public const string PREF_STAGE_CURRENT 		= "STAGE_CURRENT";
	public const string PREF_STAGE_ENABLE		= "STAGE_ENABLEPAGE";	// 到達最大ステージ(Runモード無関係)
	public const string PREF_STAGE_CLEAR		= "STAGE_CLEAR";		// ゲームセットを宣言したステージ
	public const string PREF_AUDIO_BGM_SWITCH	= "AUDIO_BGM_SWITCH";
	public const string PREF_AUDIO_SE_SWITCH	= "AUDIO_SE_SWITCH";
	public const string PREF_AUDIO_BGM_VOLUME	= "AUDIO_BGM_VOLUME";
	public const string PREF_AUDIO_SE_VOLUME	= "AUDIO_SE_VOLUME";
	// 以下、通常モード以外の設定を追加
	public const string PREF_CURRENT_MODE		= "CURRENT_MODE";
	public const string PREF_RUNMODE_CURRENT	= "RUNMODE_CURRENT";	// Runモード戦闘ステージ
	public const string PREF_RUNMODE_ENABLE		= "RUNMODE_ENABLEPAGE";	// Runモード到達最大ステージ
	public const string PREF_PLAY_COUNT			= "PLAY_COUNT";			// プレイゲーム回数
	/// <summary>
	/// Saved as one int array holding one best star count per Run mode stage.
	/// </summary>
	public const string PREF_RUNMODE_STAR		= "RUNMODE_STARCOUNT";	// ★★★MOD20141103 Runモード各ステージ別スコア
	public const string PREF_PURCHASE_TARGET	= "PURCHASE_TARGET";	// ★★★M776のみ獲得アイテム情報

	//============================================================================
	//★公開変数宣言
	//============================================================================
	public bool		GL_IsFirst;				// 初回プレイ検出 true = 初回起動
	public int		GL_CurrentStage;		// 進行中ステージ
	public int		GL_EnableStage;			// 攻略可能ステージ
	public int		GL_ClearStage;			// ゲーム終了到達ステージ
	public bool		GL_AudioBgmSwitch;
	public bool		GL_AudioSeSwitch;
	public float	GL_AudioBgmVolume;
	public float	GL_AudioSeVolume;
	// 以下、通常モード以外の宣言を追加
	public bool		GL_IsStoryMode	= true;	// true=通常ゲーム false=Runモード
	public int		GL_RunModeStage;		// Runモード進行中ステージ
	public int		GL_RunModeEnable;		// Runモード到達可能ステージ
	public int		GL_PlayCount;			// プレイゲーム回数
	// ★★★MOD20141103 Runモード各ステージ別 獲得スターの最大記録保持
	public int[]	GL_ArrRunModeStar;		// Runモード各ステージ別 獲得スターの最大記録保持


	//============================================================================
	//★初期処理
	//============================================================================
	//------------------------------------------------------------
	// ♦初期化処理
	//------------------------------------------------------------
	public void init()
	{
		int		is_first;

		// ★初回起動判定を行う
		// ★★★ePlayerPrefs.HasKey(KEY)は常に偽のため、値で判定する
		is_first = PlayerPrefsElite.GetInt(PREF_FIRST_EXEC);
		// A value of 0 means setPrefsLisenceAgree has never stored 1. clearPlayerPrefs does not
		// store PREF_FIRST_EXEC itself, so this reset runs on every init until
		// setPrefsLisenceAgree is called. The reads that follow then pick up the defaults it just
		// wrote.
		if (is_first == 0) {
			clearPlayerPrefs();
		}

		// ★各PREFの読込
		GL_CurrentStage = PlayerPrefsElite.GetInt(PREF_STAGE_CURRENT);
		GL_EnableStage  = PlayerPrefsElite.GetInt(PREF_STAGE_ENABLE);
		GL_ClearStage   = PlayerPrefsElite.GetInt(PREF_STAGE_CLEAR);
		// ★★★通常モード以外の設定値を取得
		GL_RunModeStage = PlayerPrefsElite.GetInt(PREF_RUNMODE_CURRENT);
		GL_RunModeEnable= PlayerPrefsElite.GetInt(PREF_RUNMODE_ENABLE);
		GL_PlayCount	= PlayerPrefsElite.GetInt(PREF_PLAY_COUNT);
		int is_mode		= PlayerPrefsElite.GetInt(PREF_CURRENT_MODE);
		// Saved 0 means story mode and any other value means Run mode, matching
		// setPrefsCurrentMode, which writes 1 for Run mode.
		if (is_mode == 0) {
			GL_IsStoryMode = true;
		} else {
			GL_IsStoryMode = false;
		}
		
		// 音設定をGL変数から取得
		int is_sw;
		is_sw = PlayerPrefsElite.GetInt(PREF_AUDIO_BGM_SWITCH);
		// The switch is only ever set to true here; a saved 0 leaves the field at its current
		// value rather than setting it to false.
		if (is_sw != 0) {
			GL_AudioBgmSwitch = true;	// ここではBGMを再生しない
		}
		is_sw = PlayerPrefsElite.GetInt(PREF_AUDIO_SE_SWITCH);
		if (is_sw != 0) {
			GL_AudioSeSwitch = true;
		}
		GL_AudioBgmVolume = PlayerPrefsElite.GetFloat(PREF_AUDIO_BGM_VOLUME);
		GL_AudioSeVolume  = PlayerPrefsElite.GetFloat(PREF_AUDIO_SE_VOLUME);

		// ★★★ MOD20141103 Runモード各ステージ別クリアスター記録
		GL_ArrRunModeStar = new int[5];
		GL_ArrRunModeStar = PlayerPrefsElite.GetIntArray(PREF_RUNMODE_STAR);
		// Maps the saved int back to the enum. Any saved value other than 0, 1 or 2 leaves the
		// static field as it was. setPrefsPurchaseTarget writes only storage, so a new purchase
		// shows up here only on the next init.
		switch (PlayerPrefsElite.GetInt(PREF_PURCHASE_TARGET)) {
		    case 0: // NO_PURCHASE
				GL_PurchaseTarget = PURCHASE_TYPE.NO_PURCHASE;
				break;
		    case 1: // NORITARU ITEM
				GL_PurchaseTarget = PURCHASE_TYPE.ITEM_STAGE1;
				break;
		    case 2: // IMORITARU ITEM
			    GL_PurchaseTarget = PURCHASE_TYPE.ITEM_STAGE2;
				break;
		}
	}
	
	//------------------------------------------------------------
	//PlayerPrefs データクリア(消去)処理
	//------------------------------------------------------------
	public void clearPlayerPrefs() 
	{
		// Local変数を再設定
		GL_IsFirst			= true;
		// Defaults: four story stages open, none cleared (-1 means no game-set stage), and one Run
		// mode stage open.
		GL_EnableStage		= 4;
		GL_CurrentStage		= 0;
		GL_ClearStage		= -1;
		GL_AudioBgmSwitch	= true;	// ここではBGMを再生しない
		GL_AudioSeSwitch	= true;
		GL_AudioBgmVolume	= 0.8f;
		GL_AudioSeVolume	= 1.0f;
		GL_IsStoryMode		= true;
		GL_RunModeStage		= 0;
		GL_RunModeEnable	= 1;
		GL_PlayCount		= 0;
		// ★★★ MOD20141103 RunMODEスター記録
		GL_ArrRunModeStar = new int[5];
		for(int ii = 0; ii < 5; ii++) {
			GL_ArrRunModeStar[ii] = 0;
		}
		
		// 上記をPlayerPrefsへ書込む…そもそもPlayerPrefsは消してあるから不要なのだが念のため
		setPrefsEnableStage(GL_EnableStage);
		setPrefsCurrentStage(GL_CurrentStage);
		setPrefsClearStage(GL_ClearStage);
		// Passing 0.8 makes setPrefsBgmSetting store switch 1 and volume 0.8.
		setPrefsBgmSetting(GL_AudioBgmVolume);	// ★★★ Volumeで判別させるようにMODIFY
		setPrefsSeSetting(GL_AudioSeVolume);
		setPrefsCurrentMode(GL_IsStoryMode);
		setPrefsRunModeEnable(GL_RunModeEnable);
		setPrefsRunModeStage(GL_RunModeStage);
		// setPrefsRunStarCount stores the whole array, so this one call saves all five zero
		// entries.
		setPrefsRunStarCount(0, 0);
		setPrefsPurchaseTarget(PURCHASE_TYPE.NO_PURCHASE);
	}
	
	//------------------------------------------------------------
	// ♦デバッグメニュー用PlayerPrefsリセットボタン
	//------------------------------------------------------------
	//引数：mode … 0:ファクトリーリセット(=起動できなくなる)
	//          … 1:NORITARU-EMBLEM / ORITARU-PAPER / STAR-2
	//          … 2:IMORITARU-EMBLEM / ORITARU-PAPER / STAR-2
	//------------------------------------------------------------
	public void debugPrefsDelete(int mode)
	{
		// Resets the in-memory values to the same defaults as clearPlayerPrefs; play count and the
		// star array are left as they are.
		GL_EnableStage		= 4;
		GL_CurrentStage		= 0;
		GL_ClearStage		= -1;
		GL_AudioBgmSwitch	= true;	// ここではBGMを再生しない
		GL_AudioSeSwitch	= true;
		GL_AudioBgmVolume	= 0.8f;
		GL_AudioSeVolume	= 1.0f;
		GL_IsStoryMode		= true;
		GL_RunModeStage		= 0;
		GL_RunModeEnable	= 1;

		// Mode 0 calls Unity's PlayerPrefs.DeleteAll, then still reaches the shared writes below
		// with the defaults set above. It does not store PREF_FIRST_EXEC.
		switch (mode) {
		    case 0:
				// PlayerPrefs全てを削除する
				PlayerPrefs.DeleteAll();
				break;
			
			// Mode 1 marks the first run done and sets story progress to stage 9 of 10, Run mode
			// to stage 2 of 3, and stores the stage 1 purchase item.
			case 1:
				// EMBLEM / ORITARU をGET + 進行中データをセット
				setPrefsLisenceAgree();
				GL_IsFirst			= false;
				GL_EnableStage		= 10;	// 最終ステージでないとEMBLEM GET処理が動かないため指定
				GL_CurrentStage		= 9;
				GL_ClearStage		= 9;
				GL_RunModeStage		= 2;
				GL_RunModeEnable	= 3;	// 3ステージ獲得状態、STAGE4はSTARノルマ未達成
				// NORITARU ITEM
				setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE1);
				break;
			
			// Mode 2 follows the same pattern with story stage 14 of 15, Run mode stage 4 of 5 and
			// the stage 2 item. Any mode other than 0, 1 or 2 skips the switch and stores only the
			// defaults.
			case 2:
				// EMBLEM / ORITARU をGET + 進行中データをセット
				setPrefsLisenceAgree();
				GL_IsFirst			= false;
				GL_EnableStage		= 15;	// 最終ステージでないとEMBLEM GET処理が動かないため指定
				GL_CurrentStage		= 14;
				GL_ClearStage		= 14;
				GL_RunModeStage		= 4;
				GL_RunModeEnable	= 5;	// 5ステージ獲得状態、STAGE6はSTARノルマ未達成
				// IMORITARU ITEM
				setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE2);
				break;
		}
		// 上記データをGLOBALに格納
		setPrefsEnableStage(GL_EnableStage);
		setPrefsCurrentStage(GL_CurrentStage);
		setPrefsClearStage(GL_ClearStage);
		setPrefsBgmSetting(GL_AudioBgmVolume);	// ★★★ Volumeで判別させるようにMODIFY
		setPrefsSeSetting(GL_AudioSeVolume);
		setPrefsCurrentMode(GL_IsStoryMode);
		setPrefsRunModeEnable(GL_RunModeEnable);
		setPrefsRunModeStage(GL_RunModeStage);
	}
	
	//------------------------------------------------------------
	//ユーザーのリスニング許諾
	//------------------------------------------------------------
	public void setPrefsLisenceAgree()
	{
		// The only place that stores 1 under PREF_FIRST_EXEC, which stops init from resetting
		// progress on later launches.
		GL_IsFirst = false;
		PlayerPrefsElite.SetInt(PREF_FIRST_EXEC, 1);
	}


	//============================================================================
	//★通常時処理
	//============================================================================
	//------------------------------------------------------------
	// 攻略可能ステージ数を書込む
	//------------------------------------------------------------
	public void setPrefsEnableStage(int page)
	{
		Debug.Log("EnableStage UPDATE = [" + page + "]");
		GL_EnableStage = page;
		// Saves the field just set, so the stored value and GL_EnableStage match.
		PlayerPrefsElite.SetInt(PREF_STAGE_ENABLE, GL_EnableStage, 0);
	}

	//------------------------------------------------------------
	// 攻略中のステージを記録
	//------------------------------------------------------------
	public void setPrefsCurrentStage(int stage)
	{
		GL_CurrentStage = stage;
		PlayerPrefsElite.SetInt(PREF_STAGE_CURRENT, GL_CurrentStage, 0);
	}

	//------------------------------------------------------------
	// ゲームセットを宣言したステージを記録
	//------------------------------------------------------------
	public void setPrefsClearStage(int stage)
	{
		GL_ClearStage = stage;
		PlayerPrefsElite.SetInt(PREF_STAGE_CLEAR, GL_ClearStage, 0);
	}

	//------------------------------------------------------------
	// BGM ON / OFF スイッチを記録（常にVolumeを更新させるよう仕様変更）
	//------------------------------------------------------------
	public void setPrefsBgmSetting(float vol)
	{
		// The switch is derived from the volume with an exact comparison. For example, 0.5 stores
		// switch 1 and volume 0.5, while 0.0 stores switch 0 and volume 0.
		int		sw = 0;
		//■OPTION CHANGED 20140512
		//ユーザーが次回のタイトル画面アクセスから起動したい可能性が高いため、
		//現在の稼働状態に関わらずElement_Bgmを更新しておくこととする
		//（＝CommonObject.ElementControll_Bgm()を使用しない）
		//
		
		if (vol == 0.0f) {
			GL_AudioBgmSwitch = false;
		} else {
			GL_AudioBgmSwitch = true;
			sw =  1;
		}
		GL_AudioBgmVolume = vol;
		PlayerPrefsElite.SetInt(PREF_AUDIO_BGM_SWITCH, sw);
		PlayerPrefsElite.SetFloat(PREF_AUDIO_BGM_VOLUME, GL_AudioBgmVolume);
	}
	
	/// <summary>
	/// SEの書き込み
	/// </summary>
	/// <param name="vol">Vol.</param>
	/// <remarks> 
	/// ボリュームスライダーのバーを左にずらせば0になる挙動のため、 volが0か違う値かのみで判定する。 
	/// </remarks>

	public void setPrefsSeSetting(float vol)
	{
		// Uses the same rule as the BGM setter: the stored switch is 1 for any nonzero volume, and
		// both the field and storage get the volume.
		int		sw = 0;

		// 変更後の最終状態をGLOBAL→PrefsManagerに記録
		if (vol == 0.0f) {
			GL_AudioSeSwitch = false;
		} else {
			GL_AudioSeSwitch = true;
			sw =  1;
		}
		GL_AudioSeVolume = vol;
		PlayerPrefsElite.SetInt(PREF_AUDIO_SE_SWITCH, sw);
		PlayerPrefsElite.SetFloat(PREF_AUDIO_SE_VOLUME, GL_AudioSeVolume);
	}
	
	//------------------------------------------------------------
	// （M776のみで）ゲーム外アイテム獲得状態を記録 ★★★
	//------------------------------------------------------------
	public void setPrefsPurchaseTarget(PURCHASE_TYPE type)
	{
		// Uses the same 0/1/2 mapping that init reads back. An enum value not listed here writes
		// nothing.
		switch (type) {
		    case PURCHASE_TYPE.NO_PURCHASE:
				PlayerPrefsElite.SetInt(PREF_PURCHASE_TARGET, 0, 0);
				break;
		    
		    case PURCHASE_TYPE.ITEM_STAGE1:
				PlayerPrefsElite.SetInt(PREF_PURCHASE_TARGET, 1, 0);
		        break;
		    
		    case PURCHASE_TYPE.ITEM_STAGE2:
				PlayerPrefsElite.SetInt(PREF_PURCHASE_TARGET, 2, 0);
		        break;
		}
	}



	//============================================================================
	//★特殊モード用処理
	//============================================================================
	//------------------------------------------------------------
	// ★RunMode ゲームモードON / OFF スイッチを記録
	//------------------------------------------------------------
	public void setPrefsCurrentMode(bool sw)
	{
		// The stored flag is inverted: story mode (true) is saved as 0 and Run mode (false) as 1.
		int		iSw = 0;

		// 変更後の最終状態をGLOBAL → PrefsManagerに記録
		if (sw == false) {	// RunMode
			iSw = 1;
		}
		GL_IsStoryMode = sw;
		PlayerPrefsElite.SetInt(PREF_CURRENT_MODE, iSw);
	}
	
	//------------------------------------------------------------
	// ★RunMode最大到達可能ステージを記録
	//------------------------------------------------------------
	public void setPrefsRunModeEnable(int runstage)
	{
		// Stores the highest Run mode stage the player can reach.
		GL_RunModeEnable = runstage;
		PlayerPrefsElite.SetInt(PREF_RUNMODE_ENABLE, GL_RunModeEnable, 0);
	}

	//------------------------------------------------------------
	// ★RunMode現在進行中ステージを記録
	//------------------------------------------------------------
	public void setPrefsRunModeStage(int stage)
	{
		GL_RunModeStage = stage;
		PlayerPrefsElite.SetInt(PREF_RUNMODE_CURRENT, GL_RunModeStage, 0);
	}
	
	//------------------------------------------------------------
	// ★プレイ回数を記録（Storyrunは遊んだ回数、Runmodeは攻略回数を加算） ★★★ 
	//------------------------------------------------------------
	public void setPrefsPlayCount(int count)
	{
		// init reads this count, but neither clearPlayerPrefs nor debugPrefsDelete writes it.
		GL_PlayCount = count;
		PlayerPrefsElite.SetInt(PREF_PLAY_COUNT, GL_PlayCount);
	}

	//------------------------------------------------------------
	// ★★★Runステージスター獲得数を記録
	//------------------------------------------------------------
	public void setPrefsRunStarCount(int stage, int star) {
		// The stage index must fit the array, which is 0–4 for five entries; any other index
		// throws IndexOutOfRangeException. The whole array is saved on each call.
		GL_ArrRunModeStar[stage] = star;
		PlayerPrefsElite.SetIntArray(PREF_RUNMODE_STAR, GL_ArrRunModeStar);
	}
	
	//★★★★★★★★★
	// Let's Runのハイスコア判別
	// ※ 高い場合のみ、trueを返す
	//★★★★★★★★★
	public bool compareRunHighScore(int stage, int star)
	{
		// Only a strictly higher count is saved. For example, with 2 stored, 3 saves and returns
		// true, while 2 returns false and writes nothing.
		if (GL_ArrRunModeStar[stage] < star) {
			Debug.Log("★★★ハイスコア！！★★★ [" + star + "]");
			setPrefsRunStarCount(stage, star);
			return true;
		}
		return false;
	}
}
