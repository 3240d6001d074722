/*
 * Drives the title screen: on start it restores the saved story and run selections from
 * GL_PlayerPrefsMan, wires every button, and, either straight away or after the first-launch
 * annotation panel, builds two rings of stage floors and slides the UI in. Stage changes rotate
 * the ring of the current mode around its centre while each floor turns the opposite way, so the
 * ring angle stays equal to the selected index times DEF_ONE_ANGLE. Each animation first calls
 * setButtonEnabled(false) and calls setButtonEnabled(true) when it ends. The swipe handlers test
 * the play button's interactable flag to ignore input while an animation runs. Leaving the screen
 * saves the selections, shrinks the scene objects and loads another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TitleManager : SceneBase {
	/// <summary>
	/// Angle in degrees between neighbouring floors on a ring, and the amount the ring turns for
	/// one stage step; a half swipe turns it by a fifth of this, 2.6 degrees.
	/// </summary>
	private const float		DEF_ONE_ANGLE	  = 13;
	/// <summary>
	/// Ring radius: floor i sits at (R·sin(i·13°), 7.8, −R·cos(i·13°)), so floor 0 is at z = −100
	/// and floor 1 at about (22.5, 7.8, −97.4).
	/// </summary>
	private const float		DEF_STAGE_RADIUS  = 100;

	public GameObject		GI_Camera;
	public GameObject		GI_BitRobo3D;
	public GameObject		GI_FloorStoryPrefab;
	public GameObject		GI_FloorRunPrefab;
	public Image			GI_TopPanel;
	public Image			GI_BottomPanel;
	public Button			GI_StoryModeButton;
	public Button			GI_RunModeButton;
	public GameObject		GI_NextStageEffectPrefab;
	public GameObject		GI_ClearRayEffectPrefab;
	public GameObject		GI_ClearAuraEffectPrefab;
	public GameObject		GI_TapDownEffectStory;
	public GameObject		GI_TapDownEffectRun;
	public GameObject		GI_HintPanelPrefab;
	public Button			GI_PlayButton;
	public Button			GI_InfoButton;
	public Button			GI_SettingButton;
	public Button			GI_GameCenterButton;
	public Button			GI_PurchaseButton;
	public Button			GI_HintButton;
	public Button			GI_NextStageButton;
	public Button			GI_BackStageButton;
	public Canvas			GI_SettingCanvas;
	public Canvas			GI_InfoCanvas;
	public Canvas			GI_LisenceCanvas;
	public Button			GI_LisenceAgreeButton;
	public Canvas			GI_AnnotationCanvas;
	public Canvas			GI_HintCanvas;
	public Canvas			GI_LicInfoCanvas;
	public Canvas			GI_PrivacyCanvas;
	public Canvas			GI_CopyrightCanvas;
	public Canvas			GI_TransactCanvas;
	public Canvas			GI_ExitCanvas;
	public Button			GI_ExitYesButton;
	public Button			GI_ExitNoButton;

	//	developの時のみ
	public Button			GI_DebugPrefClear;
	public Button			GI_DebugPref01;
	public Button			GI_DebugPref02;


	/// <summary>
	/// Floor arrays are null until createStageFloor runs from appearUIPanel, so the handlers that
	/// walk them depend on the floors having been built.
	/// </summary>
	private		CameraController		PV_CameraController;
	private		BitRoboController		PV_BR_Controller;
	private		Canvas					PV_StageSelectCanvas;
	private		Canvas					PV_RunStageCanvas; 
	private		GameObject[]			PV_ArrStoryStage;
	private		GameObject[]			PV_ArrRunStage;
	/// <summary>
	/// Clear and next-stage particle objects; hideObject destroys them outright instead of scaling
	/// them.
	/// </summary>
	private		List<GameObject>		PV_ArrStageEffect;
	/// <summary>
	/// True for a step toward a higher stage index, false for a lower one; read by moveStage and
	/// moveStageHalf when they start.
	/// </summary>
	private		bool					PV_MoveStageDir;
	/// <summary>
	/// Zero-based selected index on each ring; story ranges 0–14 and run 0–4 within the built
	/// arrays.
	/// </summary>
	private		int						PV_SelectedStory;
	private		int						PV_SelectedRun;
	/// <summary>
	/// True when switching to story mode; changeMode uses it to pick which canvas rises to y = 0
	/// and which drops to y = −20.
	/// </summary>
	private		bool					PV_ChangeModeDir;


	//------------------------------------------------------------------------------
	void Awake() {
	}

	//------------------------------------------------------------------------------
	void Start() {
		// Shared scene setup, localisation and sound go first because later steps in Start and the
		// coroutines play sounds and read GL_PlayerPrefsMan.
		initSceneCommon();

		CommonLocalizer.init();

		SoundPlayer.init();

		//	ゲームセンター初期化
		GameCenterUtility.Auth();

		//	デフォルトのゲームモード
		PV_SelectedStory = GL_PlayerPrefsMan.GL_CurrentStage;
		PV_SelectedRun   = GL_PlayerPrefsMan.GL_RunModeStage;
		// The button of the saved mode is made non-interactable with black text and the other is
		// greyed, so only a switch to the other mode can be tapped.
		if (GL_PlayerPrefsMan.GL_IsStoryMode == true) {
			GI_StoryModeButton.interactable = false;
			GI_RunModeButton.interactable   = true;
			GI_StoryModeButton.GetComponentInChildren<Text>().color = Color.black;
			GI_RunModeButton  .GetComponentInChildren<Text>().color = Color.gray;
		} else {
			GI_StoryModeButton.interactable = true;
			GI_RunModeButton.interactable   = false;
			GI_StoryModeButton.GetComponentInChildren<Text>().color = Color.gray;
			GI_RunModeButton  .GetComponentInChildren<Text>().color = Color.black;
		}

		PV_CameraController = GI_Camera.GetComponent<CameraController>();
		PV_BR_Controller    = GI_BitRobo3D.GetComponent<BitRoboController>();

		// Both stage canvases are looked up by scene object name, so renaming either object in the
		// scene breaks this lookup.
		PV_StageSelectCanvas = GameObject.Find("StageSelectCanvas").GetComponent<Canvas>();
		PV_RunStageCanvas    = GameObject.Find("RunStageSelectCanvas").GetComponent<Canvas>();

		// プレイボタン
		GI_PlayButton    .onClick.AddListener( tapPlayButton );
		GI_InfoButton    .onClick.AddListener( tapInfoButton );
		GI_SettingButton .onClick.AddListener( tapSettingButton );
		GI_PurchaseButton.onClick.AddListener( tapPurchaseButton );
		GI_LisenceAgreeButton.onClick.AddListener( tapAgreeButton );

		//	ステージ送りボタン
		GI_NextStageButton.onClick.AddListener( tapNextStageButton );
		GI_BackStageButton.onClick.AddListener( tapBackStageButton );
		GI_StoryModeButton.onClick.AddListener( tapStoryModeButton );
		GI_RunModeButton  .onClick.AddListener( tapRunModeButton );

		//	ヒントボタン設定
		GI_HintButton.onClick.AddListener( tapHintButton );

		//	ゲームセンターボタン設定
		GI_GameCenterButton.onClick.AddListener( tapGameCenterButton );

		//	終了
		GI_ExitYesButton  .onClick.AddListener( tapExitYesButton );
		GI_ExitNoButton   .onClick.AddListener( tapExitNoButton );

		// The hint button appears only once at least one story stage is cleared.
		if (GL_PlayerPrefsMan.GL_ClearStage > 0) {
			GI_HintButton.gameObject.SetActive( true );
		} else {
			GI_HintButton.gameObject.SetActive( false );
		}

		if (PlayerPrefsManager.GL_PurchaseTarget == PURCHASE_TYPE.ITEM_STAGE2) {
			GI_PurchaseButton.gameObject.SetActive( false );
		} else {
			GI_PurchaseButton.gameObject.SetActive( true );
		}

		//	テスト用
		if(!Debug.isDebugBuild ){
			// Release builds hide the debug buttons; only debug builds wire them to
			// debugPrefsDelete with indices 0, 1 and 2.
			GI_DebugPrefClear.gameObject.SetActive(false);
			GI_DebugPref01.gameObject.SetActive(false);
			GI_DebugPref02.gameObject.SetActive(false);
		} else {
			GI_DebugPrefClear .onClick.AddListener( tapDebugPrefsClearButton );
			GI_DebugPref01.onClick.AddListener( tapDebugPrefs01 );
			GI_DebugPref02.onClick.AddListener( tapDebugPrefs02 );
		}

		//	UIパネルの位置を移動
		Vector3 pos = GI_TopPanel.transform.localPosition;
		// The panels start off screen (top at y 580, bottom at y −700) so setCameraFixed can slide
		// them in to y 0.
		pos.y = 580;
		GI_TopPanel.transform.localPosition = pos;

		Vector3 pos2 = GI_BottomPanel.transform.localPosition;
		pos2.y = -700;
		GI_BottomPanel.transform.localPosition = pos2;

		//	カメラの位置を設定
		PV_CameraController.init(GL_PlayerPrefsMan);
		// The camera is placed at the start position with no easing, and the robot stays hidden
		// until appearUIPanel shows it with the floors.
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TITLE_START, false, 0.0f, CAMERA_EASETYPE.TYPE_LINEAR );

		//	ビットロボが見えないようにする
		GI_BitRobo3D.gameObject.SetActive( false );

		//	「使い方」の表示
		if (GL_PlayerPrefsMan.GL_IsFirst) {
			Debug.Log("FIRST OPEN");
			// First launch records the agreement and shows the annotation panel with only its OK
			// button; tapOkButton then hides it and calls appearUIPanel, which the normal path
			// below calls directly after 0.1 s.
			GL_PlayerPrefsMan.setPrefsLisenceAgree();

			//　説明コメントの準備
			Transform tmpHomeButton = GI_AnnotationCanvas.transform.Find("Panel/HomeButton");
			tmpHomeButton.gameObject.SetActive( false );
			Transform tmpOkButton = GI_AnnotationCanvas.transform.Find("Panel/OKButton");
			tmpOkButton.gameObject.SetActive( true );
			Button tmpOkButtonObj = tmpOkButton.GetComponent<Button>();
			tmpOkButtonObj.onClick.AddListener( tapOkButton );
			StartCoroutine(appearPanel(GI_AnnotationCanvas));
			
		} else {
			Invoke("appearUIPanel",0.1f);
		}
	}

	//------------------------------------------------------------------------------
	void Update() {
		// The back key closes the frontmost open overlay in this fixed priority order. When none
		// is open it asks to exit, and while the exit dialog is open a second press cancels it.
		if( Input.GetKeyDown( KeyCode.Escape ) ) { /* 戻るボタンが押された?    */
			if (GI_HintCanvas.gameObject.activeSelf == true) {
				// The hint canvas is expected to hold the HintPanelController instance as its
				// first child, as tapHintButton places it there.
				HintPanelController tmpHint = GI_HintCanvas.transform.GetChild(0).GetComponent<HintPanelController>();
				tmpHint.tapCloseButton();
			} else if (GI_AnnotationCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_AnnotationCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_TransactCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_TransactCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_LicInfoCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_LicInfoCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_PrivacyCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_PrivacyCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_CopyrightCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_CopyrightCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_InfoCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_InfoCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_SettingCanvas.gameObject.activeSelf == true) {
				InfoPanelManager tmpCanvas = GI_SettingCanvas.GetComponent<InfoPanelManager>();
				tmpCanvas.tapHomeButton();
			} else if (GI_ExitCanvas.gameObject.activeSelf == true) {
				tapExitNoButton();
			}else {
				Debug.Log ("quit");
				showExitCanvas();
			}
		}
	}

	///	終了画面表示
	private	void	showExitCanvas() {
		StartCoroutine("appearExitCanvas");
	}
	
	///	OKボタン押下
	private	void	tapExitYesButton() {
		Debug.Log ("application exit");
		SceneManager.LoadScene("ExitScene");
	}

	///	キャンセルボタン押下
	private	void	tapExitNoButton() {
		StartCoroutine("hideExitCanvas");
	}
	
	private	IEnumerator appearExitCanvas() {
		// The canvas is activated before the fade so the CanvasGroup alpha takes effect on visible
		// content.
		GI_ExitCanvas.gameObject.SetActive( true );
		
		//  UI表示開始
		CanvasGroup cg = GI_ExitCanvas.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 0.01f;
		// Each 0.04 step waits at least 0.01 s, and WaitForSeconds resumes no sooner than the next
		// frame, so the fade takes about 26 frames. The alpha is then forced to 1 because float
		// accumulation can stop just short of it.
		for(float i = 0.0f; i<=1.0; i+=0.04f) {
			cg.alpha = i;
			yield return new WaitForSeconds(0.01f);
		}
		cg.alpha = 1.0f;
	}
	
	private	IEnumerator hideExitCanvas() {
		//  UI表示開始
		CanvasGroup cg = GI_ExitCanvas.gameObject.GetComponent<CanvasGroup>();
		// Fades from 1 toward 0 in 0.04 steps; the object is deactivated only after alpha is
		// forced to exactly 0, so the dialog never vanishes mid-fade.
		cg.alpha = 1.0f;
		for(float i = 1.0f; i>0.0f; i-=0.04f) {
			cg.alpha = i;
			yield return new WaitForSeconds(0.01f);
		}
		cg.alpha = 0.0f;

		GI_ExitCanvas.gameObject.SetActive( false );
	}

	//	***************************************************
	//	デバッグ用プリファレンス、クリア
	//	***************************************************
	private	void	tapDebugPrefsClearButton() {
		GL_PlayerPrefsMan.debugPrefsDelete( 0 );
		
	}
	
	//	***************************************************
	//	デバッグ用プリファレンス、テスト１
	//	***************************************************
	private	void	tapDebugPrefs01() {
		GL_PlayerPrefsMan.debugPrefsDelete( 1 );
		
	}

	
	//	***************************************************
	//	デバッグ用プリファレンス、テスト２
	//	***************************************************
	private	void	tapDebugPrefs02() {
		GL_PlayerPrefsMan.debugPrefsDelete( 2 );
		
	}

	//	***************************************************
	//	ヒントボタン処理
	//	***************************************************
	private	void	tapHintButton() {
		// Each tap creates a new hint panel instance under the hint canvas; closeHintPanel
		// destroys it again.
		GI_HintCanvas.gameObject.SetActive( true );	

		GameObject tmpPrefab = (GameObject)Instantiate (GI_HintPanelPrefab);
		tmpPrefab.transform.SetParent (GI_HintCanvas.gameObject.transform, false);
		HintPanelController tmpHint = tmpPrefab.GetComponent<HintPanelController>();
		// The hint page is one-based, so selected story index 0 opens page 1; the cleared count is
		// passed alongside.
		tmpHint.setHintPage( PV_SelectedStory + 1,
		                     GL_PlayerPrefsMan.GL_ClearStage, this, false);

		StartCoroutine(appearPanel(GI_HintCanvas));
	}

	public	override void	closeHintPanel( GameObject panel_instance ) {
		// Destroy is delayed by one second so the panel instance stays in place while the canvas
		// fades out.
		StartCoroutine(hidePanel(GI_HintCanvas));
		
		//	インスタンスを削除
		Destroy( panel_instance, 1.0f);
	}

	//	***************************************************
	//	設定ボタン処理
	//	***************************************************
	private	void	tapSettingButton() {
		GI_SettingCanvas.gameObject.SetActive( true );

		// The settings and info canvases share InfoPanelManager; showPopup receives the prefs
		// manager, and back-key handling closes them through its tapHomeButton.
		InfoPanelManager tmpCanvas = GI_SettingCanvas.GetComponent<InfoPanelManager>();
		tmpCanvas.showPopup(GL_PlayerPrefsMan);
	}
	
	//	***************************************************
	//	情報ボタン処理
	//	***************************************************
	private	void	tapInfoButton() {
		GI_InfoCanvas.gameObject.SetActive( true );
		
		InfoPanelManager tmpCanvas = GI_InfoCanvas.GetComponent<InfoPanelManager>();
		tmpCanvas.showPopup(GL_PlayerPrefsMan);
	}

	//	***************************************************
	//	ゲームセンターボタン処理
	//	***************************************************
	private	void	tapGameCenterButton() {
		GameCenterUtility.ShowAchievementsUI();
	}

	//	***************************************************
	//	課金ボタン処理
	//	***************************************************
	private	void	tapPurchaseButton() {
		StartCoroutine("startPurchaseScene");
	}
	
	private	IEnumerator startPurchaseScene() {
		// 0.3 s before the UI leaves, then 0.4 s to match the 0.4 s tweens in hideUIPanel and
		// hideObject before the scene changes.
		yield return new WaitForSeconds(0.3f);

		//	アニメ用
		hideUIPanel();
		hideObject();

		yield return new WaitForSeconds(0.4f);

		SceneManager.LoadScene("PurchaseScene");
	}


	//	***************************************************
	//	ストーリーモードボタン処理
	//	***************************************************
	private	void	tapStoryModeButton() {
		// The new mode is saved before the animation, so moveStage, moveStageHalf and the swipe
		// handlers already read the new GL_IsStoryMode.
		GL_PlayerPrefsMan.setPrefsCurrentMode( true );

		// Disabling also removes the mode-button listeners, and changeMode's final
		// setButtonEnabled(true) adds them back.
		setButtonEnabled( false );
		GI_StoryModeButton.interactable = false;
		GI_RunModeButton  .interactable = true;
		GI_StoryModeButton.GetComponentInChildren<Text>().color = Color.black;
		GI_RunModeButton  .GetComponentInChildren<Text>().color = Color.gray;
		
		PV_ChangeModeDir = true;
		StartCoroutine("changeMode");
	}
	
	//	***************************************************
	//	ランモードボタン処理
	//	***************************************************
	private	void	tapRunModeButton() {
		GL_PlayerPrefsMan.setPrefsCurrentMode( false );
		
		setButtonEnabled( false );
		GI_StoryModeButton.interactable = true;
		GI_RunModeButton  .interactable = false;
		GI_StoryModeButton.GetComponentInChildren<Text>().color = Color.gray;
		GI_RunModeButton  .GetComponentInChildren<Text>().color = Color.black;
		
		PV_ChangeModeDir = false;
		StartCoroutine("changeMode");
	}

	private	IEnumerator changeMode() {
		SoundPlayer.playSE( SoundType.FloorRotate );

		float storyDir;
		float runDir;
		// The incoming mode's canvas goes to y 0 and the other to y −20; both keep z 120 and move
		// together over 0.36 s.
		if (PV_ChangeModeDir) {
			storyDir = 0.0f; runDir=-20.0f;
		} else {
			runDir = 0.0f;	 storyDir=-20.0f;
		}
		// The robot is set to a slow run without a jump, then one frame passes before the jump
		// animation starts.
		PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_SLOW, false );
		yield return null;

		PV_BR_Controller.setJumpAnime(true);
		iTween.MoveTo( PV_StageSelectCanvas.gameObject,iTween.Hash("x",0, "y",storyDir, "z",120, "isLocal",true, "delay",0.01f,"time",0.36f,"easetype",iTween.EaseType.easeOutCirc));
		iTween.MoveTo( PV_RunStageCanvas.gameObject,iTween.Hash("x",0, "y",runDir, "z",120, "isLocal",true, "delay",0.01f,"time",0.36f,"easetype",iTween.EaseType.easeOutCirc));

		Vector3 br_pos = GI_BitRobo3D.transform.localPosition;
		// The robot hops 8 units up over 0.18 s; after a 0.25 s wait it drops back linearly to the
		// position recorded before the hop.
		iTween.MoveTo( GI_BitRobo3D,iTween.Hash("x",br_pos.x, "y",br_pos.y+8, "z",br_pos.z, "isLocal",true, "delay",0.01f,"time",0.18f,"easetype",iTween.EaseType.easeOutCirc));
		yield return new WaitForSeconds(0.25f);
		iTween.MoveTo( GI_BitRobo3D,iTween.Hash("x",br_pos.x, "y",br_pos.y, "z",br_pos.z, "isLocal",true, "delay",0.01f,"time",0.18f,"easetype",iTween.EaseType.linear));

		yield return new WaitForSeconds(0.18f);
		// 0.25 + 0.18 s of waits cover both hop tweens before the jump animation stops and input
		// returns.
		PV_BR_Controller.setJumpAnime(false);
		yield return null;
		setButtonEnabled( true );
	}

	//	***************************************************
	//	ステージ移動ボタン処理
	//	***************************************************
	private	void	tapNextStageButton() {
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			// At the last unlocked floor (EnableStage − 1) the selection stays put. The purchase
			// button is punched and the ring bounces. For example, with EnableStage 5, a tap at
			// index 4 bounces instead of moving.
			if (PV_SelectedStory >= (GL_PlayerPrefsMan.GL_EnableStage-1)) {
				//	「ステージを開放させるためにアイテムを取って来てね！」のアニメ
				iTween.Stop( GI_PurchaseButton.gameObject );
				// Stopping running tweens and resetting the scale first keeps repeated taps from
				// stacking punches on an already enlarged button.
				GI_PurchaseButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				iTween.PunchScale(GI_PurchaseButton.gameObject, 
				                  iTween.Hash("x",1.1f,"y",1.1f, "isLocal",true, "delay",0.01f,"time",1.0f));

				swipeStageHalfNext();
				SoundPlayer.playSE( SoundType.BitRoboJump );
				return;
			}
			// Past the limit check the selection is advanced before moveStage starts, so the
			// coroutine reads the new index.
			PV_SelectedStory ++;


		} else {
			if (PV_SelectedRun >= (GL_PlayerPrefsMan.GL_RunModeEnable-1)) {
				//	「ステージを開放させるためにアイテムを取って来てね！」のアニメ
				iTween.Stop( GI_PurchaseButton.gameObject );
				GI_PurchaseButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				iTween.PunchScale(GI_PurchaseButton.gameObject, 
				                  iTween.Hash("x",1.1f,"y",1.1f, "isLocal",true, "delay",0.01f,"time",1.0f));
				
				swipeStageHalfNext();
				SoundPlayer.playSE( SoundType.BitRoboJump );
				return;
			}
			PV_SelectedRun ++;
		}
		// Buttons are disabled before the coroutine starts; moveStage re-enables them when its
		// animation is done.
		setButtonEnabled( false );

		PV_MoveStageDir = true;
		StartCoroutine("moveStage");
	}

	private	void	tapBackStageButton() {
		// At index 0 of the active mode there is nothing below, so the ring only bounces backward.
		if ((GL_PlayerPrefsMan.GL_IsStoryMode ? PV_SelectedStory : PV_SelectedRun) <= 0) {
			swipeStageHalfBack();
			return;
		}
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			PV_SelectedStory --;
		} else {
			PV_SelectedRun --;
		}

		setButtonEnabled( false );

		PV_MoveStageDir = false;
		StartCoroutine("moveStage");
	}

	/// <summary>
	/// Turns the active ring one step: the canvas by −dir and every floor by +dir, so floors keep
	/// their facing. For a forward step dir is −13, so the canvas gains 13° and stays at selected ×
	/// 13°.
	/// </summary>
	private IEnumerator moveStage() {
		SoundPlayer.playSE( SoundType.GetFirstItem );

		Canvas tmpCanvas;
		GameObject[] tmpArray;
		int tmpSelectedStage;

		// Works on the current mode's canvas, floor array and index; the index was already changed
		// by the caller.
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			tmpCanvas   		= PV_StageSelectCanvas;
			tmpArray    		= PV_ArrStoryStage;
			tmpSelectedStage	= PV_SelectedStory;
			Debug.Log ("STORY MODE : SELECTED STAGE=[" + PV_SelectedStory + "]");

		} else {
			tmpCanvas	  		= PV_RunStageCanvas;
			tmpArray	  		= PV_ArrRunStage;
			tmpSelectedStage	= PV_SelectedRun;
			Debug.Log ("RUN MODE: SELECTED STAGE =[" + PV_SelectedRun + "]");
		}
		float dir = DEF_ONE_ANGLE;
		if (PV_MoveStageDir) {
			dir = -DEF_ONE_ANGLE;
		}
		
		float changeTime = 0.18f;
		iTween.RotateAdd(tmpCanvas.gameObject, iTween.Hash("x", 0, "y", -dir, "z", 0, "isLocal", true, "delay",0.01f,
		                                                "time", changeTime*2, "easetype", iTween.EaseType.easeOutCirc));
		// Every floor is turned and has its text visibility refreshed, not only the neighbours,
		// because the visible window moves with the selection.
		for (int i = 0; i < tmpArray.Length;i ++) {
			iTween.RotateAdd(tmpArray[i], iTween.Hash("x", 0, "y", dir, "z", 0, "isLocal", true, "delay",0.01f,
			                                          "time", changeTime*2, "easetype", iTween.EaseType.easeOutCirc));
			TextMesh tmpStageText = tmpArray[i].transform.FindChild("StageText").GetComponent<TextMesh>();
			TextMesh tmpLockText  = tmpArray[i].transform.FindChild("LockText").GetComponent<TextMesh>();
			Color clr = tmpStageText.color;
			bool tmpStatus = false;
			// A floor is shown when its index is within one of the selection: with selection 4,
			// floors 3, 4 and 5 show text and accept swipes, and all others fade out.
			if (tmpSelectedStage <= (i+1) && tmpSelectedStage >= (i-1)) {
				// The fade starts only when the floor's current alpha differs from the target,
				// which avoids restarting a fade on a floor already shown or hidden.
				if (clr.a != 1.0f) {
					StartCoroutine(appearStageText(tmpStageText));
					StartCoroutine(appearStageText(tmpLockText));
				}
				tmpStatus = true;
			} else {
				if (clr.a != 0.0f) {
					StartCoroutine(hideStageText(tmpStageText));
					StartCoroutine(hideStageText(tmpLockText));
				}
			}

			Button tmpSwipeButton = tmpArray[i].transform.FindChild("SwipeButton").GetComponent<Button>();
			StageSelector tmpSelector = tmpSwipeButton.GetComponent<StageSelector>();
			// Only the three visible floors have their StageSelector enabled, so swipes and taps
			// on hidden floors are ignored.
			tmpSelector.setEnable( tmpStatus );
		}
		
		PV_BR_Controller.setJumpAnime(true);
		Vector3 br_pos = GI_BitRobo3D.transform.localPosition;
		// The robot hops 8 units over 0.18 s and comes down in a second tween that waits 0.18 s,
		// so both halves run back to back from one call.
		iTween.MoveTo(GI_BitRobo3D, iTween.Hash("x", br_pos.x, "y", br_pos.y+8, "z", br_pos.z, "isLocal", true,
		                                        "time", changeTime, "easetype", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(GI_BitRobo3D, iTween.Hash("x", br_pos.x, "y", br_pos.y, "z", br_pos.z, "isLocal", true,"delay",changeTime,
		                                        "time", changeTime, "easetype", iTween.EaseType.linear));
		
		// Waits 0.38 s: both rotation tweens run 0.36 s plus a 0.01 s delay, and the hop totals
		// 0.36 s.
		yield return new WaitForSeconds(changeTime+0.2f);
		
		PV_BR_Controller.setJumpAnime(false);
		yield return null;
		setButtonEnabled( true );
	}


	/// <summary>
	/// The colour is copied once, and only its alpha is changed and written back each step, so RGB
	/// stays as it was when the fade began.
	/// </summary>
	private IEnumerator appearStageText(TextMesh texstr) {
		Color clr = texstr.color;
		yield return null;

		// About 26 steps of at least one frame each, then alpha is set to exactly 1 because the
		// float sum may stop just short.
		for(float t=0.0f; t<=1.0f; t+=0.04f) {
			clr.a = t;
			texstr.color = clr;
			yield return new WaitForSeconds(0.01f);
		}
		clr.a = 1.0f;
		texstr.color = clr;
		
		yield return null;
	}

	private IEnumerator hideStageText(TextMesh texstr) {
		Color clr = texstr.color;
		yield return null;
		
		// Mirrors appearStageText from 1 down to 0, then forces exactly 0 so moveStage's alpha
		// check sees the floor as hidden.
		for(float t=1.0f; t>=0.0f; t-=0.04f) {
			clr.a = t;
			texstr.color = clr;
			yield return new WaitForSeconds(0.01f);
		}
		clr.a = 0.0f;
		texstr.color = clr;
		
		yield return null;
	}

	/// <summary>
	/// Acts as the screen's busy flag. Besides the interactable states it adds or removes the
	/// mode-button listeners. Calls must alternate false then true, because adding twice would
	/// register the listener twice.
	/// </summary>
	private	void	setButtonEnabled( bool status ) {
		GI_InfoButton     .interactable = status;
		GI_SettingButton  .interactable = status;
		GI_GameCenterButton.interactable = status;
		GI_PurchaseButton .interactable = status;
		GI_HintButton     .interactable = status;
		GI_BackStageButton.interactable = status;
		GI_NextStageButton.interactable = status;
		GI_PlayButton     .interactable = status;
		// Start adds the mode listeners once, and every true here follows a false in the same
		// flow, which keeps one listener per button.
		if (status == true) {
			GI_StoryModeButton.onClick.AddListener( tapStoryModeButton );
			GI_RunModeButton  .onClick.AddListener( tapRunModeButton );
		} else {
			GI_StoryModeButton.onClick.RemoveListener( tapStoryModeButton );
			GI_RunModeButton  .onClick.RemoveListener( tapRunModeButton );
		}
	}

	//	***************************************************
	//	ゲームスタートボタン処理
	//	***************************************************
	private	void	tapPlayButton() {
		// Both selections are saved before leaving, so the next scene and the next visit to this
		// screen read them.
		GL_PlayerPrefsMan.setPrefsCurrentStage(PV_SelectedStory);
		GL_PlayerPrefsMan.setPrefsRunModeStage(PV_SelectedRun);

		StartCoroutine("startGameScene");
	}
	
	private	IEnumerator startGameScene() {
		// The sound and the departure animation play before the loading scene replaces this one.
		SoundPlayer.playSE( SoundType.GetVariable );

		yield return new WaitForSeconds(0.3f);	//	音を聞かせるため

		//	アニメ用
		hideUIPanel();
		hideObject();
		
		yield return new WaitForSeconds(0.4f);	//	アニメーションを見せるため

		SceneManager.LoadScene("LoadingScene");
	}

	//	***************************************************
	//	UIパネルを非表示にする
	//	***************************************************
	private	void	hideUIPanel() {
		// The panels move off screen to y 750 and −750 over 0.4 s, the same time the wait in the
		// calling coroutine allows.
		iTween.MoveTo( GI_TopPanel.gameObject,
		               iTween.Hash("x",0, "y",750, "z",0, "isLocal",true, "time",0.4f,"easetype",iTween.EaseType.easeOutCirc));
		iTween.MoveTo( GI_BottomPanel.gameObject,
		               iTween.Hash("x",0, "y",-750, "z",0, "isLocal",true, "time",0.4f,"easetype",iTween.EaseType.easeOutCirc));
	}

	//	***************************************************
	//	オブジェクトをシュリンクさせて隠す
	//	***************************************************
	private	void	hideObject() {
		// The robot and every floor of both rings shrink to zero over 0.4 s.
		iTween.ScaleTo( GI_BitRobo3D, 
		                iTween.Hash("x",0, "y",0, "z",0, "isLocal",true, "time",0.4f,"easetype",iTween.EaseType.easeOutCirc));
		foreach (GameObject tmpObj in PV_ArrStoryStage) {
			iTween.ScaleTo(tmpObj, 
			               iTween.Hash("x",0, "y",0, "z",0, "isLocal",true, "time",0.4f,"easetype",iTween.EaseType.easeOutCirc));
		}
		foreach (GameObject tmpObj in PV_ArrRunStage) {
			iTween.ScaleTo(tmpObj, 
			               iTween.Hash("x",0, "y",0, "z",0, "isLocal",true, "time",0.4f,"easetype",iTween.EaseType.easeOutCirc));
		}
		// Effects are destroyed at once rather than shrunk.
		foreach (GameObject tmpObj in PV_ArrStageEffect) {
			Destroy (tmpObj);
		}
	}

	//	***************************************************
	//	メインキャンバスを表示する
	//	***************************************************
	private	void	appearUIPanel() {
		// Buttons stay disabled while the floors build and the camera moves in; setCameraFixed
		// enables them afterward.
		setButtonEnabled( false );
		
		GI_BitRobo3D.gameObject.SetActive( true );
		
		//	ステージフロアプレハブの作成
		createStageFloor();
		
		// Started by name, so it runs as a coroutine on this component after createStageFloor has
		// filled the floor arrays.
		StartCoroutine("setCameraFixed");
	}

	//	***************************************************
	//	カメラを固定する
	//	***************************************************
	private IEnumerator setCameraFixed() {
		//	パネル移動準備
		Vector3 pos = GI_TopPanel.transform.localPosition;
		// The panels are set off screen again, so this intro works whether it runs after Start or
		// after the annotation path.
		pos.y = 580;
		GI_TopPanel.transform.localPosition = pos;
		
		Vector3 pos2 = GI_BottomPanel.transform.localPosition;
		pos2.y = -700;
		GI_BottomPanel.transform.localPosition = pos2;
		
		//	パネル移動実行
		iTween.MoveTo(GI_TopPanel.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0,"isLocal",true,
		                                                  "delay",1.0f,"time", 1.2f, "easetype", iTween.EaseType.easeOutCirc));
		// Both panels slide in after a 1 s delay over 1.2 s with ease-out.
		iTween.MoveTo(GI_BottomPanel.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0,"isLocal",true, 
		                                                     "delay",1.0f,"time", 1.2f, "easetype", iTween.EaseType.easeOutCirc));
		
		//	カメラ位置設定
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TITLE_START, false, 0.0f, CAMERA_EASETYPE.TYPE_LINEAR );
		// The camera snaps to the start position, waits one frame, and then eases to the front
		// position over 1.2 s.
		yield return null;
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TITLE_FRONT, true, 1.2f, CAMERA_EASETYPE.TYPE_EASEINOUT );
		// Waits 1.3 s so the camera move ends before input is enabled; the panel tweens end at 2.2
		// s, after the buttons are already live.
		yield return new WaitForSeconds(1.3f);
		
		setButtonEnabled( true );
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TITLE_FRONT, false, 1.2f, CAMERA_EASETYPE.TYPE_EASEINOUT );

		//	カメラをフルタップ以外で回転不可にする
		PV_CameraController.GL_AnimeCancel = true;
	}


	//	***************************************************
	//	ステージフロアプレハブの作成
	//	***************************************************
	private	void createStageFloor() {
		// The ring holds exactly 15 story floors; moveStageHalf and the clamp below assume this
		// count.
		PV_ArrStoryStage = new GameObject[ 15 ];

		float angle;
		// The canvas is pre-rotated to the saved stage times 13°; stage 3 gives 39°, putting that
		// floor in front.
		angle = GL_PlayerPrefsMan.GL_CurrentStage * DEF_ONE_ANGLE;
		float stageX = 0.0f;
		float stageY = 0.0f;
		float stageZ = 0.0f;
		PV_StageSelectCanvas.gameObject.transform.Rotate( 0, angle, 0 );

		for (int i = 0; i < 15; i ++) {
			GameObject tmpObj = (GameObject)Instantiate (GI_FloorStoryPrefab);

			// Floors below the unlock count lose their lock mesh and lock text: EnableStage 5
			// unlocks indices 0–4.
			if (i < GL_PlayerPrefsMan.GL_EnableStage) {
				GameObject tmpLock = tmpObj.transform.FindChild("LockMesh").gameObject;
				tmpLock.SetActive( false );
				GameObject tmpLockTextObj = tmpObj.transform.FindChild("LockText").gameObject;
				tmpLockTextObj.SetActive( false );
			}
			TextMesh tmpStageText= tmpObj.transform.FindChild("StageText").GetComponent<TextMesh>();
			TextMesh tmpLockText = tmpObj.transform.FindChild("LockText").GetComponent<TextMesh>();
			tmpStageText.text = "STAGE" + (i + 1);
			Color clr = tmpStageText.color;
			bool tmpStatus = false;
			// Same ±1 visibility window as in moveStage, set here at once with no fade: selected 0
			// shows floors 0 and 1.
			if (PV_SelectedStory <= (i+1) && PV_SelectedStory >= (i-1)) {
				clr.a = 1.0f;
				tmpStatus = true;
			} else {
				clr.a = 0.0f;
			}
			tmpStageText.color = clr;
			tmpLockText.color  = clr;

			Button tmpSwipeButton = tmpObj.transform.FindChild("SwipeButton").GetComponent<Button>();
			StageSelector tmpSelector = tmpSwipeButton.GetComponent<StageSelector>();
			// Each floor's StageSelector receives this manager and its index, which come back in
			// the swipe handlers' stage argument.
			tmpSelector.initSelector( this, true, i, tmpStatus );

			// The floor's point on the circle at i × 13°; the position is given as world but
			// becomes local because SetParent below keeps local values.
			stageX = DEF_STAGE_RADIUS * (Mathf.Sin(i * DEF_ONE_ANGLE * Mathf.Deg2Rad));
			stageY = 7.8f;
			stageZ = -DEF_STAGE_RADIUS * (Mathf.Cos(i * DEF_ONE_ANGLE * Mathf.Deg2Rad));

			tmpObj.transform.position = new Vector3( stageX, stageY, stageZ );
			// The counter-rotation of −angle cancels the canvas pre-rotation, so every floor faces
			// the same way in the world.
			tmpObj.transform.Rotate( 0, -angle, 0 );
			tmpObj.transform.SetParent (PV_StageSelectCanvas.gameObject.transform, false);

			PV_ArrStoryStage[ i ] = tmpObj;
		}


		// The run ring follows the same layout with 5 floors, the saved run stage and the run
		// unlock count.
		PV_ArrRunStage = new GameObject[ 5 ];

		angle = GL_PlayerPrefsMan.GL_RunModeStage * DEF_ONE_ANGLE;
		PV_RunStageCanvas.gameObject.transform.Rotate( 0, angle, 0 );

		for (int i = 0; i < 5; i ++) {
			GameObject tmpObj = (GameObject)Instantiate (GI_FloorRunPrefab);

			if (i < GL_PlayerPrefsMan.GL_RunModeEnable) {
				GameObject tmpLock = tmpObj.transform.FindChild("LockMesh").gameObject;
				tmpLock.SetActive( false );
				GameObject tmpLockTextObj = tmpObj.transform.FindChild("LockText").gameObject;
				tmpLockTextObj.SetActive( false );
			}
			TextMesh tmpStageText= tmpObj.transform.FindChild("StageText").GetComponent<TextMesh>();
			TextMesh tmpLockText = tmpObj.transform.FindChild("LockText").GetComponent<TextMesh>();
			tmpStageText.text = "STAGE" + (i + 1);
			Color clr = tmpStageText.color;
			bool tmpStatus = false;
			if (PV_SelectedRun <= (i+1) && PV_SelectedRun >= (i-1)) {
				clr.a = 1.0f;
				tmpStatus = true;
			} else {
				clr.a = 0.0f;
			}
			tmpStageText.color = clr;
			tmpLockText.color  = clr;
			
			Button tmpSwipeButton = tmpObj.transform.FindChild("SwipeButton").GetComponent<Button>();
			StageSelector tmpSelector = tmpSwipeButton.GetComponent<StageSelector>();
			tmpSelector.initSelector( this, true, i, tmpStatus );
			
			stageX = DEF_STAGE_RADIUS * (Mathf.Sin(i * DEF_ONE_ANGLE * Mathf.Deg2Rad));
			stageY = 7.8f;
			stageZ = -DEF_STAGE_RADIUS * (Mathf.Cos(i * DEF_ONE_ANGLE * Mathf.Deg2Rad));
			
			tmpObj.transform.position = new Vector3( stageX, stageY, stageZ );
			tmpObj.transform.Rotate( 0, -angle, 0 );
			tmpObj.transform.SetParent (PV_RunStageCanvas.gameObject.transform, false);
			
			PV_ArrRunStage[ i ] = tmpObj;
		}


		// The inactive mode's canvas is lowered by 20, matching the y −20 that changeMode uses for
		// the hidden ring.
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			PV_RunStageCanvas.transform.position = PV_RunStageCanvas.transform.position + new Vector3(0, -20, 0 );
		} else {
			PV_StageSelectCanvas.transform.position = PV_StageSelectCanvas.transform.position + new Vector3(0, -20, 0 );
		}

		
		//	ステージクリアエフェクトの表示
		PV_ArrStageEffect = new List<GameObject>();
		// One aura per cleared story stage on floors 0 … ClearStage−1, raised 3 units. With
		// ClearStage 3, floors 0, 1 and 2 get one.
		for (int i=0; i<GL_PlayerPrefsMan.GL_ClearStage; i++) {
			Vector3 tmpPos = PV_ArrStoryStage[i].transform.localPosition;
			GameObject tmpParticle = (GameObject)Instantiate (GI_ClearAuraEffectPrefab);
			tmpParticle.transform.SetParent (PV_StageSelectCanvas.gameObject.transform, false);
			tmpParticle.transform.localPosition = tmpPos + new Vector3(0, 3, 0);
			PV_ArrStageEffect.Add( tmpParticle );
		}


		//	現在のステージにも新しいパーティクル
		int tmpCurrentStage = GL_PlayerPrefsMan.GL_ClearStage;
		// The next-stage effect marks the first uncleared floor; the clamp keeps the index in
		// 0–14, so ClearStage 15 marks floor 14.
		if (tmpCurrentStage >=15) { tmpCurrentStage = 14;
		} else if (tmpCurrentStage < 0) { tmpCurrentStage = 0; }

		GameObject tmpParticle2 = (GameObject)Instantiate (GI_NextStageEffectPrefab);
		tmpParticle2.transform.SetParent (PV_StageSelectCanvas.gameObject.transform, false);
		// Placed 1 unit above that floor, in the story canvas's local space, so it turns with the
		// ring.
		tmpParticle2.transform.localPosition = PV_ArrStoryStage[
		                 tmpCurrentStage].transform.localPosition
		                 			+ new Vector3(0, 1, 0);
		PV_ArrStageEffect.Add( tmpParticle2 );
	}



	//	***************************************************
	//	パネル表示、共通関数
	//	***************************************************
	private	IEnumerator appearPanel( Canvas canvas ) {
		// Activated first so the licence scroll lookup and the CanvasGroup fade act on a live
		// object.
		canvas.gameObject.SetActive( true );
		
		//	利用規約をスタートする時、初期をスクロール調整
		if (canvas == GI_LisenceCanvas) {
			// Only the licence canvas gets the scroll handling; a missing Scroll View path skips
			// it and the panel still fades in.
			Transform tmpTransform = canvas.transform.Find("Panel/Scroll View");
			if (tmpTransform != null) {
				ScrollRect tmpScroll = tmpTransform.GetComponent<ScrollRect>();
				// Scroll inertia is stopped and one frame passes before the content size is read
				// and the scroll position set.
				tmpScroll.StopMovement();
				
				yield return null;

				Transform tmpContent = canvas.transform.Find("Panel/Scroll View/Viewport/Content");
				RectTransform iRect = tmpContent as RectTransform;
				tmpScroll.verticalNormalizedPosition = iRect.sizeDelta.y;
			}
		}
		CanvasGroup cg = canvas.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 0.0f;
		// Same 0.04-per-step fade as the exit canvas, starting from 0, with alpha forced to 1 at
		// the end.
		for(float i = 0.0f; i<=1.0; i+=0.04f) {
			cg.alpha = i;
			yield return new WaitForSeconds(0.01f);
		}
		cg.alpha = 1.0f;
	}




	//	***************************************************
	//	アノテーション、同意ボタン
	//	***************************************************
	private	void	tapAgreeButton() {
		SoundPlayer.playSE( SoundType.SystemClick );

		// Agreement is stored first; the licence fades out while the annotation opens with only
		// its OK button.
		GL_PlayerPrefsMan.setPrefsLisenceAgree();
		StartCoroutine(hidePanel(GI_LisenceCanvas));
		Transform tmpHomeButton = GI_AnnotationCanvas.transform.Find("Panel/HomeButton");
		tmpHomeButton.gameObject.SetActive( false );
		Transform tmpReturnButton = GI_AnnotationCanvas.transform.Find("Panel/ReturnButton");
		tmpReturnButton.gameObject.SetActive( false );
		Transform tmpOkButton = GI_AnnotationCanvas.transform.Find("Panel/OKButton");
		tmpOkButton.gameObject.SetActive( true );
		Button tmpOkButtonObj = tmpOkButton.GetComponent<Button>();
		// AddListener runs on every call, so the OK button gains one more listener each time this
		// path runs.
		tmpOkButtonObj.onClick.AddListener( tapOkButton );
		StartCoroutine(appearPanel(GI_AnnotationCanvas));
	}

	//	***************************************************
	//	アノテーション、OKボタン
	//	***************************************************
	private	void	tapOkButton() {
		SoundPlayer.playSE( SoundType.SystemClick );

		// The annotation fades out; after 0.2 s the main UI starts and the OK button is hidden for
		// later openings of this canvas.
		StartCoroutine(hidePanel(GI_AnnotationCanvas));
		Invoke("appearUIPanel",0.2f);
		Invoke("hideOKButton",0.2f);
	}

	//	***************************************************
	//	アノテーション、OKボタンの非表示
	//	***************************************************
	private	void	hideOKButton() {
		Transform tmpOkButton = GI_AnnotationCanvas.transform.Find("Panel/OKButton");
		tmpOkButton.gameObject.SetActive( false );
	}




	//	***************************************************
	//	パネル非表示、共通関数
	//	***************************************************
	private	IEnumerator hidePanel( Canvas canvas ) {
		// Fades from 1 and deactivates the canvas only at the end, which is what the back-key
		// checks of activeSelf read.
		CanvasGroup cg = canvas.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 1.0f;
		for(float i = 1.0f; i>0.0f; i-=0.04f) {
			cg.alpha = i;
			yield return new WaitForSeconds(0.01f);
		}
		cg.alpha = 0.0f;
		canvas.gameObject.SetActive( false );
	}

	


	//	***************************************************
	//	ステージセレクト押下
	//	***************************************************
	public	void	swipePointerDown( int stage ) {
		//	タップエフェクトを表示
		GameObject[] tmpArray;
		GameObject	 tmpEffect;
		int			 tmpSelected;
		// Picks the tap effect, floor array and selection of the current mode.
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			tmpArray    = PV_ArrStoryStage;
			tmpEffect   = GI_TapDownEffectStory;
			tmpSelected = PV_SelectedStory;
		} else {
			tmpArray    = PV_ArrRunStage;
			tmpEffect   = GI_TapDownEffectRun;
			tmpSelected = PV_SelectedRun;
		}
		// Only a press on the selected floor makes an effect; neighbouring visible floors give
		// none.
		if (tmpSelected == stage) {
			GameObject tmpObj = (GameObject)Instantiate (tmpEffect);
			//	ビットロボの位置に配置
			tmpObj.transform.position = GI_BitRobo3D.transform.position;
			// The effect starts at the robot's world position and keeps it when parented to the
			// selected floor, so it moves with the ring.
			tmpObj.transform.SetParent (tmpArray[ tmpSelected ].transform, true );
			Vector3 pos=tmpObj.transform.localPosition;
			// The effect is then pushed 10 units back along the floor's local z.
			pos.z-=10;
			tmpObj.transform.localPosition = pos;
		}
	}

	//	***************************************************
	//	ステージセレクト解除
	//	***************************************************
	public	void	swipeStageSelect( int stage ) {
		// A release on the selected floor starts the game like the play button; a release on a
		// neighbour does nothing here.
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			if (PV_SelectedStory == stage) {
				tapPlayButton();
			}
		} else {
			if (PV_SelectedRun == stage) {
				tapPlayButton();
			}
		}
	}

	//	***************************************************
	//	ステージ移動、左方向
	//	***************************************************
	public	void	swipeMoveLeft( int stage, bool half ) {
		// A non-interactable play button means an animation is running, so swipes during it are
		// dropped.
		if (!GI_PlayButton.IsInteractable()) {
			return;
		}
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			// Checks run in order. On the last floor (14) the ring bounces. At the unlock limit
			// tapNextStageButton punches the purchase button and bounces. Past the cleared count a
			// story swipe also bounces, so ClearStage 2 stops the selection at index 2.
			if (PV_SelectedStory >= 14) {
				swipeStageHalfNext();
				return;
			} else if (PV_SelectedStory >= (GL_PlayerPrefsMan.GL_EnableStage-1)) {
				tapNextStageButton();
				return;
			} else if (PV_SelectedStory >= GL_PlayerPrefsMan.GL_ClearStage) {
				swipeStageHalfNext();
				return;
			}
		} else {
			// Run mode checks only the last floor (4) and the unlock limit; the cleared count
			// plays no part.
			if (PV_SelectedRun >= 4) {
				swipeStageHalfNext();
				return;
			} else if (PV_SelectedRun >= (GL_PlayerPrefsMan.GL_RunModeEnable-1)) {
				tapNextStageButton();
				return;
			}
		}
		
		// Within the limits a half swipe bounces and a full swipe moves one floor forward.
		if (half) {
			swipeStageHalfNext();
		} else {
			tapNextStageButton();
		}
	}

	//	***************************************************
	//	ステージ移動、右方向
	//	***************************************************
	public	void	swipeMoveRight( int stage, bool half ) {
		// The busy check matches swipeMoveLeft; the backward bound is checked here and again in
		// tapBackStageButton.
		if (!GI_PlayButton.IsInteractable()) {
			return;
		}
		if (half) {
			swipeStageHalfBack();
		} else {
			// A full swipe at index 0 bounces instead of moving.
			if (GL_PlayerPrefsMan.GL_IsStoryMode) {
				if (PV_SelectedStory>0) {
					tapBackStageButton();
				} else {
					swipeStageHalfBack();
				}
			}else {
				if (PV_SelectedRun>0) {
					tapBackStageButton();
				} else {
					swipeStageHalfBack();
				}
			}
		}
	}

	//	***************************************************
	//	ステージ移動、上方向
	//	***************************************************
	public	void	swipeMoveUp( int stage, bool half ) {
		// A full vertical swipe toggles the mode, and a half one does nothing; swipeMoveDown
		// behaves the same, so both directions just switch modes.
		if (!GI_PlayButton.IsInteractable()) {
			return;
		}
		if (half) {
		} else {
			if (GL_PlayerPrefsMan.GL_IsStoryMode) {
				tapRunModeButton();
			} else {
				tapStoryModeButton();
			}
		}
	}

	//	***************************************************
	//	ステージ移動、下方向
	//	***************************************************
	public	void	swipeMoveDown( int stage, bool half ) {
		if (!GI_PlayButton.IsInteractable()) {
			return;
		}
		if (half) {
		} else {
			if (GL_PlayerPrefsMan.GL_IsStoryMode) {
				tapRunModeButton();
			} else {
				tapStoryModeButton();
			}
		}
	}

	/// <summary>
	/// The buttons are disabled before the bounce; moveStageHalf re-enables them when it ends.
	/// </summary>
	private	void	swipeStageHalfNext() {
		setButtonEnabled( false );
		
		PV_MoveStageDir = true;
		StartCoroutine("moveStageHalf");
	}
	
	private	void	swipeStageHalfBack() {

		setButtonEnabled( false );
		
		PV_MoveStageDir = false;
		StartCoroutine("moveStageHalf");
	}
	
	/// <summary>
	/// A bounce: the ring turns 2.6° and then returns to its recorded angles, with floors
	/// counter-turning as in moveStage, and the selection does not change.
	/// </summary>
	private	IEnumerator moveStageHalf() {
		
		Canvas tmpCanvas;
		GameObject[] tmpArray;
		float[] arrayAngle;
		if (GL_PlayerPrefsMan.GL_IsStoryMode) {
			tmpCanvas    = PV_StageSelectCanvas;
			tmpArray     = PV_ArrStoryStage;
			// Saved floor angles, sized to the ring: 15 story or 5 run, matching the floor arrays.
			arrayAngle = new float[15];
		} else {
			tmpCanvas    = PV_RunStageCanvas;
			tmpArray     = PV_ArrRunStage;
			arrayAngle = new float[5];
		}
		
		// Forward gives dir −2.6, so the canvas leans +2.6° and each floor −2.6°.
		float dir = DEF_ONE_ANGLE / 5.0f;
		if (PV_MoveStageDir) {
			dir = -DEF_ONE_ANGLE / 5.0f;
		}
		
		float changeTime = 0.15f;
			
		// The starting angles are recorded so the return tweens use RotateTo absolute values and
		// land exactly where they began.
		float canvasAngle = tmpCanvas.transform.localEulerAngles.y;
			
		iTween.RotateTo(tmpCanvas.gameObject, iTween.Hash( "y", canvasAngle-dir, "isLocal", true, "delay",0.01f,
			"time", changeTime, "easetype", iTween.EaseType.easeOutCirc));
		for (int i = 0; i < tmpArray.Length;i ++) {
			arrayAngle[i] = tmpArray[i].transform.localEulerAngles.y;
			iTween.RotateTo(tmpArray[i], iTween.Hash("x", 0, "y", arrayAngle[i]+dir, "z", 0, "isLocal", true, "delay",0.01f,
				"time", changeTime, "easetype", iTween.EaseType.easeOutCirc));
		}
		
		// The return starts 0.03 s after the 0.15 s lean and runs 0.15 s linearly.
		iTween.RotateTo(tmpCanvas.gameObject, iTween.Hash( "y", canvasAngle, "isLocal", true, "delay",changeTime+0.03f,
			"time", changeTime, "easetype", iTween.EaseType.linear));
		for (int i = 0; i < tmpArray.Length;i ++) {
			iTween.RotateTo(tmpArray[i], iTween.Hash("y", arrayAngle[i], "isLocal", true,"delay",changeTime+0.03f,
				"time", changeTime, "easetype", iTween.EaseType.linear));
		}
		
			
		PV_BR_Controller.setJumpAnime(true);
		Vector3 br_pos = GI_BitRobo3D.transform.localPosition;
		// The hop is 2 units, against 8 for a full step, and uses the same 0.15 s timing as the
		// rotation.
		iTween.MoveTo(GI_BitRobo3D, iTween.Hash("x", br_pos.x, "y", br_pos.y+2, "z", br_pos.z, "isLocal", true,
			"time", changeTime, "easetype", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(GI_BitRobo3D, iTween.Hash("x", br_pos.x, "y", br_pos.y, "z", br_pos.z, "isLocal", true,"delay",changeTime+0.03f,
			"time", changeTime, "easetype", iTween.EaseType.linear));
			
		// Waits 0.33 s, the lean plus the gap plus the return, before the jump animation stops and
		// the buttons come back.
		yield return new WaitForSeconds(changeTime*2.0f+0.03f);
			
		PV_BR_Controller.setJumpAnime(false);
		yield return null;
		setButtonEnabled( true );
	}
}
