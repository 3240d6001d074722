/*
 * Plays short sound effects through a single AudioSource that is created on first use. init loads
 * thirteen clips from Resources once and stores them under the decimal text of their SoundType.
 * playSE looks up a clip by that key and passes it to playSound, which sets the shared volume and
 * plays the clip one-shot. The enabled flag and the volume are static state read at play time, so
 * playSE needs init to have run first. playRareSound skips the cache and loads its clip on each
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SoundPlayer
{
	private const string DEF_SOUND_SYSTEMCLICK     = "Sound/UI_Animate_Clean_Beeps_Disappear_stereo";       //システムボタンクリック
	private const string DEF_SOUND_TUTORPAGE		= "Sound/UI_Beep_Double_Quick_Smooth_stereo";    		    //チュートリアルページ遷移
	private const string DEF_SOUND_BITROBOJUMP		= "Sound/ui_menu_button_beep_12";						//ビットロボジャンプ開始
	private const string DEF_SOUND_GETVARIABLE		= "Sound/collect_item_02"; 								//変数取得
	private const string DEF_SOUND_GETITEM			= "Sound/collect_coin_03";	    						//アイテム取得
	private const string DEF_SOUND_PROGRAMSTEP		= "Sound/UI_Beep_Double_Quick_Smooth_stereo";			//動作プログラム入力
	private const string DEF_SOUND_PROGRAMVALUE		= "Sound/bubble_effect_04";								//数値プログラム入力
	private const string DEF_SOUND_PROGRAMOK		= "Sound/MAGIC_SPELL_Morphing_Synth_Harp_Scales_stereo";//停止時判定成功（正しいゴール達成,プログラム終了時停止）
	private const string DEF_SOUND_PROGRAMNG		= "Sound/sci-fi_power_down_01"; 							//停止時判定失敗（ダメージを受けた停止）
	private const string DEF_SOUND_FLOORROTATE		= "Sound/collect_item_22";	 							//床回転
	private const string DEF_SOUND_BITROBODAMAGE	= "Sound/sci-fi_shield_power_deflect_boom_02";			//ビットロボダメージ
	private const string DEF_SOUND_GETFIRSTITEM		= "Sound/ui_menu_scan_02";								//初回取得演出
	private const string DEF_SOUND_HEADEFFECT		= "Sound/8BIT_RETRO_Hit_Bump_Distorted_Tap_mono";		//頭上変数演出

	private const string DEF_RARE_GAMECLEAR			= "Sound/MAGIC_SPELL_Morphing_Synth_Harp_Scales_stereo";//ゲームクリア（タイトルラストデモ）
	private const string DEF_RARE_GAMELOSE			= "Sound/EndingStar01";									//ゲームオーバー（タイトルラストデモ）
	
	/// <summary>
	/// Keys are the enum's numeric value as text: a SoundType member whose value is 4 is stored
	/// under "4", and playSE rebuilds the same key.
	/// </summary>
	private static Dictionary<string, AudioClipInfo> PV_AudioClips = null;
	private static GameObject PV_SoundPlayerObj = null;
	private static AudioSource PV_AudioSource = null;
	/// <summary>
	/// Set on the first call, so later calls return early instead of adding the same keys again,
	/// which Dictionary.Add would reject.
	/// </summary>
	private static bool PV_IsInit = false;

	private static bool PV_IsPlayEnabled = true;
	private static float PV_Volume = 1.0f;

	private class AudioClipInfo{
		public string resourceName;
		public string name;
		public AudioClip clip;
		
		public AudioClipInfo(string resourceName, string name, AudioClip resource) {
			this.resourceName = resourceName;
			this.name = name;
			this.clip = resource;
		}
	}


	public static void init() {
		//効果音読込
		if ( PV_IsInit ) {
			return;
		} else {
			PV_IsInit = true;
		}

		PV_AudioClips = new Dictionary<string, AudioClipInfo> ();
		// Each i from 0 to 12 must match a case below; an unmatched i keeps the SystemClick
		// defaults, and Add then throws on that duplicate key.
		for (int i=0; i<13; i++) {
			AudioClipInfo info;
			string path = DEF_SOUND_SYSTEMCLICK;
			SoundType stype = SoundType.SystemClick;

			switch(i) {
				case (int)SoundType.SystemClick:
					stype = SoundType.SystemClick;
					path = DEF_SOUND_SYSTEMCLICK;
					break;
				case (int)SoundType.TutorPage:
					stype = SoundType.TutorPage;
					path = DEF_SOUND_TUTORPAGE;
					break;
				case (int)SoundType.BitRoboJump:
					stype = SoundType.BitRoboJump;
					path = DEF_SOUND_BITROBOJUMP;
					break;
				case (int)SoundType.GetVariable:
					stype = SoundType.GetVariable;
					path = DEF_SOUND_GETVARIABLE;
					break;
				case (int)SoundType.GetItem:
					stype = SoundType.GetItem;
					path = DEF_SOUND_GETITEM;
					break;
				case (int)SoundType.ProgramStep:
					stype = SoundType.ProgramStep;
					path = DEF_SOUND_PROGRAMSTEP;
					break;
				case (int)SoundType.ProgramValue:
					stype = SoundType.ProgramValue;
					path = DEF_SOUND_PROGRAMVALUE;
					break;
				case (int)SoundType.ProgramOK:
					stype = SoundType.ProgramOK;
					path = DEF_SOUND_PROGRAMOK;
					break;
				case (int)SoundType.ProgramNG:
					stype = SoundType.ProgramNG;
					path = DEF_SOUND_PROGRAMNG;
					break;
				case (int)SoundType.FloorRotate:
					stype = SoundType.FloorRotate;
					path = DEF_SOUND_FLOORROTATE;
					break;
				case (int)SoundType.BitRoboDamage:
					stype = SoundType.BitRoboDamage;
					path = DEF_SOUND_BITROBODAMAGE;
					break;
				case (int)SoundType.GetFirstItem:
					stype = SoundType.GetFirstItem;
					path = DEF_SOUND_GETFIRSTITEM;
					break;
				case (int)SoundType.HeadEffect:
					stype = SoundType.HeadEffect;
					path = DEF_SOUND_HEADEFFECT;
					break;
			}

			info = loadSound(stype, path);
			PV_AudioClips.Add(stype.ToString("d"), info);
		}
	}

	private static AudioClipInfo loadSound(SoundType stype, string name) {
		// The cast gives null when nothing loads at this path or the asset is not an AudioClip,
		// and that null is still stored in the entry.
		AudioClip resource = Resources.Load (name) as AudioClip;

		AudioClipInfo info = new AudioClipInfo (name, stype.ToString("d"), resource);
		return info;
	}

	/// <summary>
	/// Read at every play, so disabling stops new sounds but leaves loaded clips in place.
	/// </summary>
	public static void setSEEnabled(bool flag) {
		PV_IsPlayEnabled = flag;
	}

	/// <summary>
	/// Stored unchecked and applied only when the next sound starts.
	/// </summary>
	public static void setSEVolume(float value) {
		PV_Volume = value;
	}

	public static bool playSE(SoundType seType) {
		// A disabled player returns false before touching the dictionary.
		if ( PV_IsPlayEnabled == false ) {
			return false;
		}

		string str = seType.ToString("d");

		// A type not loaded by init returns false rather than throwing.
		if ( PV_AudioClips.ContainsKey(str) == false ) {
			return false;
		}

		AudioClipInfo clip = PV_AudioClips [str];
		playSound (clip.clip);

		return true;
	}

	private static void playSound(AudioClip ac) {
		// Checked again here because playRareSound also reaches this method.
		if ( PV_IsPlayEnabled == false ) {
			return;
		}

		// Unity's null check is also true for a destroyed object, so a destroyed player object is
		// rebuilt on the next play.
		if ( PV_SoundPlayerObj == null ) {
			PV_SoundPlayerObj = new GameObject("SoundPlayer");
			PV_AudioSource = PV_SoundPlayerObj.AddComponent ( typeof( AudioSource ) ) as AudioSource;
		}

		// Set before every play so a volume change applies to the next sound; PlayOneShot lets
		// sounds overlap on one source.
		PV_AudioSource.volume = PV_Volume;
		PV_AudioSource.PlayOneShot(ac);
	}

	public static void playRareSound( RareSoundType seType ) {
		if ( PV_IsPlayEnabled == false ) {
			return;
		}

		// Unlisted types hit the default branch and return silently with nothing played.
		string clipres = string.Empty;
		switch( seType ) {
		case RareSoundType.GameClear:
			clipres = DEF_RARE_GAMECLEAR;
			break;
		case RareSoundType.GameLose:
			clipres = DEF_RARE_GAMELOSE;
			break;
		default:
			return;
		}

		// Loaded on every call, not cached, so each play pays the Resources lookup.
		AudioClip clip = Resources.Load(clipres) as AudioClip;
		playSound (clip);
	}
}
