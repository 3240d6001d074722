/*
 * Base for scene scripts. initSceneCommon gets the PlayerPrefsManager component from the assigned
 * object and loads the saved settings. It then passes the SE on/off state and volume to
 * SoundPlayer, and sets a 60 fps target, landscape-only rotation and single touch. Subclasses
 * should call it before reading GL_PlayerPrefsMan.
 */
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the Inspector and carry a PlayerPrefsManager, or initSceneCommon fails
	/// on its first call.
	/// </summary>
	public GameObject		GI_PlayerPrefsManager;

	public PlayerPrefsManager GL_PlayerPrefsMan;		// PlayerPrefsのインスタンス格納用
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	//============================================================================
	// 初期化メソッド
	//============================================================================
	public void initSceneCommon()
	{
		//============================================================
		// PlayerPrefs読込
		//============================================================
		GL_PlayerPrefsMan = GI_PlayerPrefsManager.GetComponent<PlayerPrefsManager>();
		// init must run before the SE check below, because it is what fills GL_AudioSeVolume.
		GL_PlayerPrefsMan.init();
		
		//============================================================
		// SE設定のMUTED状態に応じ、処理分岐
		//============================================================
		if (GL_PlayerPrefsMan.GL_AudioSeVolume == 0) {
			// SE: OFF
			SoundPlayer.setSEEnabled(false);
			// Volume 0 means SE is off, the same rule setPrefsSeSetting uses when storing the
			// switch.
			SoundPlayer.setSEVolume(0);
		} else {
			// SE: ON
			SoundPlayer.setSEEnabled(true);
			SoundPlayer.setSEVolume(GL_PlayerPrefsMan.GL_AudioSeVolume);
		}

		//============================================================
		// （共通処理）画面解像度等の設定
		//============================================================
		Application.targetFrameRate = 60;
		// Portrait rotations are turned off, so only the two landscape orientations can be reached
		// by autorotation.
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		// ★Note:Androidでは強制的にマルチタッチが有効になってしまうため無効化する
		Input.multiTouchEnabled = false;
	}
	
	//============================================================
	// ヒントパネルを閉じる
	//============================================================
	public virtual void closeHintPanel(GameObject panel_instance)
	{
	}
}
