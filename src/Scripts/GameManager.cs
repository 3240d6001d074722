/*
 * Runs one stage. Start finds the camera, robot, UI and audio objects, saves the robot's starting
 * pose, and collects the twelve inspector events into a list. It also works out the stage number
 * and ID, resets the collected variables, tints the floor by mode, and schedules openStage.
 * openStage starts either the tutorial or startGame, and the robot then runs until floor triggers
 * call triggerEventCheck or pickups call triggerItemEvent. Those calls stop the robot and open a
 * tutorial. Play resumes through finishTutorial, or through terminateComputer after a branch.
 * PV_EventTarget carries the object being handled from the trigger to that resolution, and
 * PV_DoneEvents records triggers that have already fired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms.Impl;

public class GameManager : SceneBase {
	//デバッグ用フラグ
	public bool   GI_RunMode;
	/// <summary>
	/// Only read in debug builds: when true, GI_StageNumber replaces the saved current stage; it is
	/// zero-based like the saved value and is incremented in Start.
	/// </summary>
	public bool   GI_TEST;
	public int    GI_StageNumber;

	public GameObject GI_GoalStarEffect;
	public GameObject GI_GoalRayEffect;
	public Material   GI_FloorMaterial;

	/// <summary>
	/// Start adds these in this order to PV_ArrEvents, which triggerEventCheck searches front to
	/// back.
	/// </summary>
	public GameEvent GI_Event01;
	public GameEvent GI_Event02;
	public GameEvent GI_Event03;
	public GameEvent GI_Event04;
	public GameEvent GI_Event05;
	public GameEvent GI_Event06;
	public GameEvent GI_Event07;
	public GameEvent GI_Event08;
	public GameEvent GI_Event09;
	public GameEvent GI_Event10;
	public GameEvent GI_Event11;
	public GameEvent GI_Event12;

	/// <summary>
	/// The player's program variables: star is a counter and also the endless-mode score, heart is
	/// a counter, and coin, ring and gem become true once collected.
	/// </summary>
	public stVarData  GL_VarData;
	/// <summary>
	/// Cleared-stage count as it was when the stage opened, before goalSequence can raise it.
	/// </summary>
	public int        GL_InitClearStage;
	//----------------------------------------------
	private GameObject      PV_Camera;
	private GameObject      PV_BitRobo3D;
	private GameObject      PV_UICanvas;
	private GameObject      PV_AudioManager;

	private CameraController    PV_CameraController;
	private BitRoboController   PV_BR_Controller;
	private UIManager           PV_UIManager;
	private MusicManager        PV_MusicManager;

	/// <summary>
	/// DEF_CATEGORY_STAGE followed by the one-based stage number as three digits; it keys the
	/// tutorial text lookups.
	/// </summary>
	private string				PV_StageID;
	/// <summary>
	/// One-based, so the story-mode item introductions in triggerItemEvent compare it against 1, 2,
	/// 3 and 5.
	/// </summary>
	private int                 PV_StageNumber;

	private List<GameEvent>     PV_ArrEvents;
	/// <summary>
	/// Trigger objects already handled; both triggerEventCheck and triggerItemEvent add to it, so a
	/// repeat hit uses Item_2 or is ignored.
	/// </summary>
	private List<GameObject>    PV_DoneEvents;
	/// <summary>
	/// Endless-mode item controllers collected during the current lap; roundUp revives and clears
	/// them.
	/// </summary>
	private List<ItemController> PV_ArrDoneItems;

	/// <summary>
	/// Object whose tutorial is open; finishTutorial destroys it, and terminateComputer reads its
	/// parent's FloorBlockController before clearing it.
	/// </summary>
	private GameObject          PV_EventTarget;

	/// <summary>
	/// 0 before the first roundUp, 1 after it, then one higher per lap; rotateFloor derives its
	/// rotation time from it.
	/// </summary>
	private int                 PV_RoundCount;

	private bool                PV_IsGoal;

	/// <summary>
	/// Captured in Start before any movement so continueGame can put the robot back.
	/// </summary>
	private Vector3             PV_StartBR_Position;
	private Vector3             PV_StartBR_LocalPosition;
	private Quaternion          PV_StartBR_Rotate;

	/// <summary>
	/// Set by the first terminateComputer; until then a "LOOP" floor event on story stage index 0
	/// is suppressed.
	/// </summary>
	private bool                PV_ComputerDone;
	/// <summary>
	/// True until startGame reaches startMove, which makes the first finishTutorial start the game
	/// rather than resume it.
	/// </summary>
	private bool                PV_TutorFirst = true;
	/// <summary>
	/// Chooses the axis rotateFloor aligns next: true snaps z, false snaps x; it flips on every
	/// rotation and continueGame resets it.
	/// </summary>
	private bool PV_BitRoboVector = true;

	// Use this for initialization
	void Start () {
		Debug.Log( "GameManager start" );
		initSceneCommon();
		CommonLocalizer.init();
		SoundPlayer.init();

		// Done before any mode-dependent code reads GL_PlayerPrefsMan, so a debug build can force
		// the mode from the inspector.
		if ( Debug.isDebugBuild ) {
			if ( GI_RunMode ) {
				GL_PlayerPrefsMan.setPrefsCurrentMode( false );
			}
		}
		// Exact scene names; the GetComponent calls below dereference these results, so each
		// object must exist.
		PV_Camera = GameObject.Find( "Main Camera" );
		PV_BitRobo3D = GameObject.Find( "BitRobo3D" );
		PV_UICanvas = GameObject.Find( "UICanvas" );
		PV_AudioManager = GameObject.Find( "AudioManager" );

		PV_CameraController = PV_Camera.GetComponent<CameraController>();
		PV_BR_Controller = PV_BitRobo3D.GetComponent<BitRoboController>();
		PV_UIManager = PV_UICanvas.GetComponent<UIManager>();
		PV_MusicManager = PV_AudioManager.GetComponent<MusicManager>();

		PV_StartBR_Position = PV_BitRobo3D.transform.position;
		PV_StartBR_LocalPosition = PV_BitRobo3D.transform.localPosition;
		PV_StartBR_Rotate = PV_BitRobo3D.transform.rotation;

		PV_ArrEvents = new List<GameEvent>();

		PV_ArrEvents.Add( GI_Event01 );
		PV_ArrEvents.Add( GI_Event02 );
		PV_ArrEvents.Add( GI_Event03 );
		PV_ArrEvents.Add( GI_Event04 );
		PV_ArrEvents.Add( GI_Event05 );
		PV_ArrEvents.Add( GI_Event06 );
		PV_ArrEvents.Add( GI_Event07 );
		PV_ArrEvents.Add( GI_Event08 );
		PV_ArrEvents.Add( GI_Event09 );
		PV_ArrEvents.Add( GI_Event10 );
		PV_ArrEvents.Add( GI_Event11 );
		PV_ArrEvents.Add( GI_Event12 );

		PV_EventTarget = null;

		PV_DoneEvents = new List<GameObject>();
		PV_ArrDoneItems = new List<ItemController>();

		// Release builds always take the saved stage; GI_TEST only applies in debug builds.
		if ( Debug.isDebugBuild ) {
			if ( GI_TEST == true ) {
				PV_StageNumber = GI_StageNumber;	
			} else {
				PV_StageNumber = GL_PlayerPrefsMan.GL_CurrentStage;
			}
		} else {
			PV_StageNumber = GL_PlayerPrefsMan.GL_CurrentStage;
		}

		GL_InitClearStage = GL_PlayerPrefsMan.GL_ClearStage;
		// Saved stages are zero-based. For example, saved 4 becomes stage 5, giving an ID ending
		// "005".
		PV_StageNumber++;
		PV_StageID = CommonLocalizer.DEF_CATEGORY_STAGE + PV_StageNumber.ToString( "D3" );
		Debug.Log( "STAGE ID = [" + PV_StageID + "]" );

		// Every variable starts empty each time the stage loads, including after a scene reload.
		GL_VarData = default(stVarData);
		GL_VarData.star = 0;
		GL_VarData.heart = 0;

		GL_VarData.coin = false;
		GL_VarData.ring = false;
		GL_VarData.gem = false;
		GL_VarData.value = 0;

		GL_VarData.a = 0;
		GL_VarData.b = 0;
		GL_VarData.c = 0;
		GL_VarData.d = 0;

		if ( GL_PlayerPrefsMan.GL_IsStoryMode ) {
			GI_FloorMaterial.color = new Color( 1.0f, 0, 0 );
		} else {
			GI_FloorMaterial.color = new Color( 0, 0f, 1.0f );
		}

		PV_MusicManager.init( GL_PlayerPrefsMan );
		PV_CameraController.init( GL_PlayerPrefsMan );
		PV_UIManager.initUIPanel( GL_PlayerPrefsMan, PV_BR_Controller );

		// openStage runs 0.1 s later rather than inside Start.
		Invoke( "openStage", 0.1f );
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void openStage() {
		PV_UIManager.showStageText();

		// Increments the persisted play count once per stage opening.
		GL_PlayerPrefsMan.setPrefsPlayCount( GL_PlayerPrefsMan.GL_PlayCount + 1 );
		if ( GL_PlayerPrefsMan.GL_IsStoryMode ) {
			// Analytics reports the stage one-based, matching PV_StageNumber.
			Analytics.CustomEvent("PlayCount", new Dictionary<string, object>{
				{ "StoryCount", (GL_PlayerPrefsMan.GL_CurrentStage + 1).ToString() }
			});

			// Story stages with intro tutorial entries show them first; the first finishTutorial
			// then calls startGame because PV_TutorFirst is still true.
			int tutorCount = CommonLocalizer.getCategoryItemCount( PV_StageID, CommonLocalizer.DEF_STAGETUTORIAL );
			if ( tutorCount > 0 ) {
				StartCoroutine( "startTutorial" );
			} else {
				StartCoroutine( "startGame" );
			}
		} else {
			Analytics.CustomEvent("PlayCount", new Dictionary<string, object>{
				{ "EndlessCount", (GL_PlayerPrefsMan.GL_RunModeStage +1 ).ToString() }
			});
			StartCoroutine( "startGame" );
		}
	}

	private IEnumerator startTutorial() {
		// The wait matches the 1.5 s camera move, so music and text start after the camera
		// arrives.
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TUTORIAL, true, 1.5f );
		yield return new WaitForSeconds(1.5f);

		PV_MusicManager.playMusic( MUSIC_TYPE.TUTORIAL );

		PV_UIManager.startTutorial( PV_StageID, CommonLocalizer.DEF_STAGETUTORIAL, PV_BR_Controller, false, 0, 0 );
	}

	/// <summary>
	/// There are three outcomes: the first call starts the game, a later call before the goal
	/// removes the event object and resumes running, and a call after the goal shows the goal
	/// panel.
	/// </summary>
	public void finishTutorial() {
		if ( PV_TutorFirst == true ) {
			StartCoroutine( "startGame" );
		} else if ( PV_IsGoal == false ) {
			if ( PV_EventTarget != null ) {
				GameObject.Destroy( PV_EventTarget );
				PV_EventTarget = null;
			}
			PV_CameraController.setPosition( CAMERA_POSITION.POS_GAME_HORZ, true, 1.0f );

			PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, true );
			PV_BR_Controller.startMove();
		} else {
			PV_UIManager.appearGoalPanel();
		}
	}

	/// <summary>
	/// The robot may still be parented to a rotated floor, so it is unparented before its saved
	/// pose is restored and the axis toggle is reset.
	/// </summary>
	public void continueGame() {
		PV_BitRobo3D.SetActive( true );
		PV_BitRobo3D.transform.parent = null;

		PV_BR_Controller.stopMove( false );
		PV_BitRobo3D.transform.position = PV_StartBR_Position;
		PV_BitRobo3D.transform.localPosition = PV_StartBR_LocalPosition;
		PV_BitRobo3D.transform.rotation = PV_StartBR_Rotate;
		PV_BitRoboVector = true;

		// Snaps the camera with no transition, so startGame's own camera move begins from the
		// tutorial view.
		PV_CameraController.setPosition( CAMERA_POSITION.POS_TUTORIAL, false, 0 );
		StartCoroutine( "startGame" );
	}

	/// <summary>
	/// About 2.05 s passes from entry to startMove (0.4 + 0.15 + 1.4 + 0.1 s), covering the
	/// greeting pose, a turn to y = -90, the camera move and the start text.
	/// </summary>
	private IEnumerator startGame() {
		//チュートリアル音楽停止
		PV_MusicManager.stopMusic( true );
		yield return new WaitForSeconds(0.4f);

		PV_BR_Controller.triggerPoseAction( BR_POSE_TYPE.POSE_HELLO );
		iTween.RotateTo( PV_BitRobo3D, iTween.Hash( "y", -90.0f, 
		                                       "delay", 0.01f, 
		                                       "time", 0.1f, "easetype", iTween.EaseType.easeInQuad ) );
		yield return new WaitForSeconds(0.15f);

		PV_CameraController.setPosition( CAMERA_POSITION.POS_GAME_HORZ, true, 1.5f );
		PV_UIManager.showStartText();

		PV_MusicManager.playMusic( MUSIC_TYPE.GAME_NORMAL );

		yield return new WaitForSeconds(1.4f);
		PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, true );
		yield return new WaitForSeconds(0.1f);

		PV_BR_Controller.startMove();
		PV_TutorFirst = false;
	}

	/// <summary>
	/// Both panels appear 2.1 s later, leaving the game-over text on screen first.
	/// </summary>
	public void gameFailed() {
		PV_MusicManager.stopMusic( true );
		SoundPlayer.playRareSound( RareSoundType.GameLose );

		PV_UIManager.showGameOverText();
		if ( GL_PlayerPrefsMan.GL_IsStoryMode == true ) {
			Analytics.CustomEvent("GameOver", new Dictionary<string, object>{
				{ "StoryGameOver", (GL_PlayerPrefsMan.GL_CurrentStage + 1).ToString()}
			});

			Invoke( "appearGameOverPanel", 2.1f );
		} else {
			Analytics.CustomEvent("GameOver", new Dictionary<string, object>{
				{ "EndlessGameOver", (GL_PlayerPrefsMan.GL_RunModeStage +1 ).ToString()}
			});

			Invoke( "appearRunEndPanel", 2.1f );
		}
	}

	//ランモード終了パネル表示
	private void appearRunEndPanel() {
		// compareRunHighScore decides whether the run's star count beats the stored best; only
		// then is it sent to Game Center.
		bool highScore = false;
		Debug.Log ( "COMPARE : STAGE=[" + GL_PlayerPrefsMan.GL_RunModeStage + "]" );
		highScore = GL_PlayerPrefsMan.compareRunHighScore( GL_PlayerPrefsMan.GL_RunModeStage, GL_VarData.star );

		if ( highScore == true ) {
			GameCenterUtility.ReportHighScore( GL_PlayerPrefsMan.GL_RunModeStage, GL_VarData.star );
		}

		PV_UIManager.appearRunEndPanel( GL_VarData.star, highScore );
	}

	private void appearGameOverPanel() {
		PV_UIManager.appearGameOverPanel();
	}
		
	public void triggerItemEvent( ItemEvent itm, string tutoritem, ItemController par ) {
		//ストーリーモードの最初は、GETテキストを非表示
		string createName = CommonConsts.getItemNameOfType( itm.Type );
		// For an item name N, the pop-up text reads "N = N + 1".
		string createText = createName + " = " + createName + " + 1";

		switch ( itm.Type ) {
		case ITEM_TYPE.BITBALL:
			break;

		case ITEM_TYPE.STAR:
			// The first pickup of each item type in its introductory story stage (star on 1, heart
			// on 2, gem on 3, coin and ring on 5) plays an animation instead. It changes no
			// variable and returns before any done-item or tutorial handling.
			if ( GL_PlayerPrefsMan.GL_IsStoryMode == true && GL_VarData.star == 0 && PV_StageNumber == 1 ) {
				GameObject.Destroy( itm.Target );
				PV_UIManager.showItemGetAnimation( ITEM_TYPE.STAR );
				return;
			} else {
				SoundPlayer.playSE( SoundType.GetItem );
				GL_VarData.star ++;

				PV_UIManager.createGetText( itm.Target, createText );
				PV_UIManager.updateVariableInt( createName, GL_VarData.star );
				PV_UIManager.updateScore( GL_VarData.star );
			}
			break;
		case ITEM_TYPE.HEART:
			if ( GL_PlayerPrefsMan.GL_IsStoryMode == true && GL_VarData.heart == 0 && PV_StageNumber == 2 ) {
				GameObject.Destroy( itm.Target );
				PV_UIManager.showItemGetAnimation( ITEM_TYPE.HEART );
				return;
			} else {
				SoundPlayer.playSE( SoundType.GetItem );
				GL_VarData.heart ++;

				PV_UIManager.createGetText( itm.Target, createText );
				PV_UIManager.updateVariableInt( createName, GL_VarData.heart );
			}
			break;

		case ITEM_TYPE.COIN:
			if ( GL_PlayerPrefsMan.GL_IsStoryMode == true && GL_VarData.coin == false && PV_StageNumber == 5 ) {
				GameObject.Destroy( itm.Target );
				PV_UIManager.showItemGetAnimation( ITEM_TYPE.COIN );
				return;
			} else {
				SoundPlayer.playSE( SoundType.GetItem );
				GL_VarData.coin = true;

				PV_UIManager.createGetText( itm.Target, createText );
				PV_UIManager.updateVariableBool( createName, GL_VarData.coin );
			}
			break;

		case ITEM_TYPE.RING:
			if ( GL_PlayerPrefsMan.GL_IsStoryMode == true && GL_VarData.ring == false && PV_StageNumber == 5 ) {
				GameObject.Destroy( itm.Target );
				PV_UIManager.showItemGetAnimation( ITEM_TYPE.RING );
				return;
			} else {
				SoundPlayer.playSE( SoundType.GetItem );
				GL_VarData.ring = true;

				PV_UIManager.createGetText( itm.Target, createText );
				PV_UIManager.updateVariableBool( createName, GL_VarData.ring );
			}
			break;

		case ITEM_TYPE.GEM:
			if ( GL_PlayerPrefsMan.GL_IsStoryMode == true && GL_VarData.gem == false && PV_StageNumber == 3 ) {
				GameObject.Destroy( itm.Target );
				PV_UIManager.showItemGetAnimation( ITEM_TYPE.GEM );
				return;
			} else {
				SoundPlayer.playSE( SoundType.GetItem );
				GL_VarData.gem = true;

				PV_UIManager.createGetText( itm.Target, createText );
				PV_UIManager.updateVariableBool( createName, GL_VarData.gem );
			}
			break;
		}

		// Endless mode records each controller once, so roundUp can bring the item back next lap.
		if ( !GL_PlayerPrefsMan.GL_IsStoryMode ) {
			bool result = PV_ArrDoneItems.Contains( par );
			if ( result == false ) {
				PV_ArrDoneItems.Add( par );
			}
		}

		// Items without a tutorial simply disappear. Items with one stay as PV_EventTarget until
		// finishTutorial destroys them, and the tutorial shown comes from the tutoritem argument.
		if ( itm.TutorialItem.Equals( string.Empty ) ) {
			GameObject.Destroy( itm.Target );
		} else {
			//すでに実行済みならば了
			bool done = PV_DoneEvents.Contains( itm.Target );
			if ( done == true ) {
				return;
			}
			PV_DoneEvents.Add( itm.Target );
			PV_EventTarget = itm.Target;
			PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, false );
			PV_BR_Controller.stopMove( false );
			PV_UIManager.startTutorial( PV_StageID, tutoritem, PV_BR_Controller, false, 0, 0 );
		}
	}


	/// <summary>
	/// Only the first enabled event whose Target is this object is handled, because the return
	/// after the switch ends the loop.
	/// </summary>
	public void triggerEventCheck( GameObject target ) {
		foreach( GameEvent ev in PV_ArrEvents ) {
			if ( !ev.Enable ) {
				continue;
			}
			if ( ev.Target != target ) {
				continue;
			}
			// The first hit uses Item_1 and records the target; every later hit uses Item_2, and
			// an empty item makes floor and branch events do nothing.
			string item = "";
			bool done = PV_DoneEvents.Contains( target );
			if ( done == false ) {
				item = ev.Item_1;
				PV_DoneEvents.Add( target );
			} else {
				item = ev.Item_2;
			}
			switch ( ev.Type ) {
			case EVENT_TYPE.HIT_FLOOR:
				{
					if ( item.Equals( string.Empty ) ) {
						return;
					}
					Debug.Log( "EVENT CHECK TAG=[" + target.tag + "] item=[" + item + "]" );

					if ( GL_PlayerPrefsMan.GL_IsStoryMode == true ) {
						// The target is already recorded as done here, so once suppressed, its
						// next hit goes to Item_2.
						if ( GL_PlayerPrefsMan.GL_CurrentStage == 0 && item.Equals( "LOOP" ) && PV_ComputerDone == false ) {
							return;
						}
					}

					PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, false );
					PV_BR_Controller.stopMove( false );

					if ( target.tag.Equals( "WARN-ROTATE" ) ) {
						PV_CameraController.setPosition( CAMERA_POSITION.POS_WARN_ROTATE, true, 1.0f );
					}

					PV_UIManager.startTutorial( PV_StageID, item, PV_BR_Controller, false, 0, 0 );
				}
				break;
			case EVENT_TYPE.GOAL:
				// PV_IsGoal is set as well, so the finishTutorial that follows the goal tutorial
				// shows the goal panel.
				StartCoroutine( "goalSequence" );
				PV_IsGoal = true;
				break;

			case EVENT_TYPE.BRANCH:
				if ( item.Equals( string.Empty ) ) {
					return;
				}
				// Puts the program source on the trigger's parent floor block and opens the
				// tutorial with the stage and sub ID; terminateComputer completes the branch.
				FloorBlockController fc = target.transform.parent.GetComponent<FloorBlockController>();
				fc.putSource( PV_StageNumber, ev.SourceSubID );
				PV_CameraController.setPosition( CAMERA_POSITION.POS_BRANCH, true, 1.0f );

				PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, false );
				PV_BR_Controller.stopMove( false );
				PV_EventTarget = target;
				PV_UIManager.startTutorial( PV_StageID, item, PV_BR_Controller, true, PV_StageNumber, ev.SourceSubID );
				break;
			}
			return;
		}
	}

	/// <summary>
	/// Reports the clear in analytics. It then saves progress: a first clear of stage index 0
	/// stores 1, and otherwise reaching or passing the cleared count stores current + 1 and reports
	/// progress. For example, current 3 with cleared 3 stores 4, while replaying an earlier stage
	/// changes nothing.
	/// </summary>
	private IEnumerator goalSequence() {
		//到達したステージを記録
		Analytics.CustomEvent("GameClear", new Dictionary<string, object>{
			{"StoryClear", (GL_PlayerPrefsMan.GL_CurrentStage + 1).ToString()}
		});

		if ( GL_PlayerPrefsMan.GL_CurrentStage == 0 && GL_PlayerPrefsMan.GL_ClearStage == 0 ) {
			GL_PlayerPrefsMan.setPrefsClearStage( 1 );
		} else if ( GL_PlayerPrefsMan.GL_CurrentStage >= GL_PlayerPrefsMan.GL_ClearStage ) {
			GL_PlayerPrefsMan.setPrefsClearStage( GL_PlayerPrefsMan.GL_CurrentStage +1 );
			GameCenterUtility.ReportProgress( GL_PlayerPrefsMan.GL_CurrentStage + 1 );
		}

		PV_MusicManager.stopMusic( true );
		PV_UIManager.removeAllVariable();

		PV_CameraController.setPosition( CAMERA_POSITION.POS_GOAL1, true, 0.3f, CAMERA_EASETYPE.TYPE_EASEIN );

		SoundPlayer.playRareSound( RareSoundType.GameClear );
		PV_UIManager.showGoalText();

		PV_BR_Controller.setJumpAnime( false );
		PV_BR_Controller.stopMove( false );

		// Waits one frame between stopping the robot and starting the turn and effects.
		yield return null;

		PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, false );
		iTween.RotateAdd( PV_BitRobo3D, iTween.Hash( "y", 180, "isLocal", true, 
		                                        "delay", 0.3f, 
		                                        "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad ) );
		yield return new WaitForSeconds(0.3f);

		// Both effects are placed relative to the robot's position after its 180-degree turn has
		// begun.
		GameObject goalStarEffect = (GameObject)GameObject.Instantiate( GI_GoalStarEffect );
		goalStarEffect.transform.position = PV_BitRobo3D.transform.position + new Vector3( 0, 22.0f, -5.0f );
		goalStarEffect.transform.localEulerAngles = new Vector3(-90.0f, 0, 0);

		GameObject goalRayEffect = (GameObject)GameObject.Instantiate( GI_GoalRayEffect );
		goalRayEffect.transform.position = PV_BitRobo3D.transform.position + new Vector3( 0, 25.0f, 0 );
		goalRayEffect.transform.localEulerAngles = new Vector3(-270.0f, -90.0f, 90.0f);

		PV_CameraController.setPosition( CAMERA_POSITION.POS_GOAL2, true, 1.0f, CAMERA_EASETYPE.TYPE_EASEOUT );
		PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_SKIP, true );
		yield return new WaitForSeconds( 0.2f );

		PV_UIManager.startTutorial( PV_StageID, CommonLocalizer.DEF_STAGEGOAL, PV_BR_Controller, false, 0 ,0 );
	}

	/// <summary>
	/// Relies on PV_EventTarget being set by a BRANCH event. Success rotates that floor +90 degrees
	/// and failure -90, jumping is blocked for 0.5 s, and the robot resumes running.
	/// </summary>
	public void terminateComputer( bool result ) {
		PV_CameraController.setPosition( CAMERA_POSITION.POS_GAME_HORZ, true, 1.0f );

		FloorBlockController fc = PV_EventTarget.transform.parent.GetComponent<FloorBlockController>();
		fc.fadeoutSource();

		PV_BR_Controller.disableBitroboJump();
		Invoke( "enableBitroboJump", 0.5f );

		if ( result == true ) {
			SoundPlayer.playSE( SoundType.ProgramOK );
			rotateFloor( PV_EventTarget, 90.0f );
		} else {
			SoundPlayer.playSE( SoundType.ProgramNG );
			rotateFloor( PV_EventTarget, -90.0f );
		}
		PV_EventTarget = null;

		PV_ComputerDone = true;
		PV_BR_Controller.setRunAnimeStatus( BR_RUN_TYPE.RUN_NORMAL, true );
		PV_BR_Controller.startMove();
	}

	private void enableBitroboJump() {
		PV_BR_Controller.enableBitroboJump();
	}

	public void rotateFloor( GameObject target, float euler ) {
		//回転する前にビットロボの位置を正面に合わせる
		if ( PV_BitRoboVector == true ) {
			// Snaps the robot onto the floor's centre line along the axis it is currently
			// travelling, so it stays centred as the floor turns.
			Vector3 bitPos = PV_BitRobo3D.transform.position;
			bitPos.z = target.transform.position.z;
			PV_BitRobo3D.transform.position = bitPos;
			PV_BitRoboVector = false;
		} else {
			Vector3 bitPos = PV_BitRobo3D.transform.position;
			bitPos.x = target.transform.position.x;
			PV_BitRobo3D.transform.position = bitPos;
			PV_BitRoboVector = true;
		}

		SoundPlayer.playSE( SoundType.FloorRotate );
		// Keeping world position while parenting makes the robot turn with the floor instead of
		// jumping to the floor's local origin.
		PV_BitRobo3D.transform.SetParent( target.transform, true );

		//回転数が増すごとに高速になる
		float moveTime = 0.85f;
		// Rounds 0 to 1 use 0.85 s. Each later round is 0.1 s faster, so round 2 takes 0.75 s and
		// round 7 takes 0.25 s, and from round 8 the time is clamped at 0.2 s.
		if ( PV_RoundCount >= 2 ) {
			moveTime = 0.85f - ((PV_RoundCount-1) * 0.1f);
			if ( moveTime < 0.2f ) {
				moveTime = 0.2f;
			}
		}

		// When this tween ends, rotateCompleted runs on this manager and detaches the robot. A
		// second tween undoes the same rotation 4 s later over 1 s.
		iTween.RotateAdd( target, iTween.Hash( "y", euler, "isLocal", true, 
		                                 "delay", 0.01f, 
		                                 "time", moveTime, "easetype", iTween.EaseType.easeOutQuad, 
		                                 "oncomplete", "rotateCompleted", 
		                                 "oncompletetarget", base.gameObject ) );

		//ビットロボの暴走用に、反対側へも逆回転をかけておく
		iTween.RotateAdd( target, iTween.Hash( "y", euler * -1.0f, "isLocal", true, 
		                                 "delay", 4.0f, 
		                                 "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad ) );

	}

	/// <summary>
	/// Unparenting here lets the robot keep moving in world space after the turn.
	/// </summary>
	private void rotateCompleted() {
		PV_BitRobo3D.transform.parent = null;
		Quaternion q = PV_BitRobo3D.transform.localRotation;
		Debug.Log ( "Bitrobo Angle : " + q );
	}

	//ステージ回転
	public void roundUp() {
		// The first call only marks lap one as started. Each later call revives the collected
		// items, shows the speed-up text, lowers GI_SpeedNormal by 4 and raises the round count,
		// which also shortens floor rotations.
		if ( PV_RoundCount == 0 ) {
			PV_RoundCount = 1;
		} else {
			foreach ( ItemController item in PV_ArrDoneItems ) {
				item.rebirthItem();
			}
			PV_ArrDoneItems.Clear();
			System.GC.Collect();
			PV_UIManager.showSpeedUpText();
			PV_BR_Controller.GI_SpeedNormal -= 4f;
			PV_RoundCount ++;
		}
	}

	/// <summary>
	/// Moves the camera to the vertical game view over 2 s.
	/// </summary>
	public void cameraVerticalPos() {
		PV_CameraController.setPosition( CAMERA_POSITION.POS_GAME_VERT, true, 2.0f, CAMERA_EASETYPE.TYPE_EASEOUT );
	}


	//ダイアログ終了時のイベント
	public override void closeHintPanel( GameObject panel_instance ) {
		// Sets the time scale back to normal, so any scale in force while the panel was open, such
		// as 0 for a pause, ends here.
		Time.timeScale = 1.0f;
		GameObject.Destroy( panel_instance );
	}
}
