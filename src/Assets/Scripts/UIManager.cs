/*
 * Runs the in-game UI of a Unity scene. It shows and hides the pause, goal, game-over, run-end,
 * hint, review and code panels, routes their buttons and the Escape key to handlers, and pauses or
 * resumes play through Time.timeScale. It also runs the tutorial dialogue: startTutorial pages
 * through text from CommonLocalizer, showTextLetter types it out one letter at a time, and
 * showTutorialText triggers robot poses and acts on the macro string returned with each page to
 * show warning, item and variable panels. Variable panels created with mode true are kept in a
 * list, so the update and remove methods can find them by name. initUIPanel must run before most
 * public methods, because they read the PlayerPrefsManager and robot controller it stores.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

///
/// ユーザーインターフェースの実装
///
public class UIManager : MonoBehaviour
{
	// 警告表示のマクロ
	private const string DEF_MACRO_WARN_BALL = "WARN_BALL";
	/// <summary>
	/// Each macro value is compared in showTutorialText with the macro that CommonLocalizer.getText
	/// returns for the current page, and each one picks which panel that page shows.
	/// </summary>
	private const string DEF_MACRO_WARN_TURN = "WARN_TURN";
	// 星を取ったとき
	private const string DEF_MACRO_GETSTAR = "STARIMAGE";
	// ハートを取ったとき
	private const string DEF_MACRO_GETHEART = "HEARTIMAGE";
	// コインを取ったとき
	private const string DEF_MACRO_GETCOIN = "COINIMAGE";
	// リングを取ったとき
	private const string DEF_MACRO_GETRING = "RINGIMAGE";
	// ジェムを取ったとき
	private const string DEF_MACRO_GETGEM = "GEMIMAGE";
	// A変数を取ったとき
	private const string DEF_MACRO_GET_A = "A-IMAGE";
	// A変数を取ったとき（ユーザインプット）
	private const string DEF_MACRO_INPUT_A = "INPUT_A";
	// 警告表示のカテゴリ、項目ID
	private const string DEF_WARN_CATEGORY = "WARNING";
	/// <summary>
	/// Category and item passed to CommonLocalizer.getText at page 0 to get the caption shown under
	/// a warning image.
	/// </summary>
	private const string DEF_WARN_ITEM = "TITLE";
	// レビューパネルを表示するプレイ回数
	private const int DEF_RATE_PLAY_COUNT = 5;

	/// <summary>
	/// Stored by initUIPanel and read for the story/run mode checks, stage numbers and the play
	/// count that decides whether the review panel appears.
	/// </summary>
	private PlayerPrefsManager PV_PlayerPrefsMan;	// PlayerPrefsManager
	private GameManager PV_GameManager;				// GameManager
	private CodeController PV_CodeController;		// CodeController
	/// <summary>
	/// Stored by initUIPanel and replaced by startTutorial; used for poses, run animation and
	/// stopMove before a scene change.
	/// </summary>
	private BitRoboController PV_BR_Controller;		// BitRoboController
	//--------- UI Parts:パネル ---------//
	public Image GI_VariablePanel;					// 変数パネル:全体
	public Image GI_ItemGetPanel;					// アイテム移動中のパネル
	public Image GI_ItemAnimePanel;					// アイテムゲット中のパネル
	public Image GI_ButtonPanel;					// ボタン類のパネル
	public Image GI_ComputerPanel;					// パソコン画面のパネル
	public Image GI_SourcePanel;					// ソースプログラム
	public Image GI_TutorialPanel;					// チュートリアルパネル
	public Image GI_ScorePanel;						// スコアパネル
	public Image GI_ScoreStar;						// スコアアニメ用パネル
	public Image GI_TextBack;						// テキスト・パネル下敷き
	//--------- UI Parts:テキスト ---------//
	public Text GI_ItemGetText;						// アイテムゲット時のテキスト
	public Text GI_TutorText;						// チュートリアル時のテキスト
	public Text GI_StageText;						// STAGEテキスト演出
	public Text GI_StartText;						// STARTテキスト演出
	public Text GI_GoalText;						// GOALテキスト演出
	public Text GI_GameOverText;					// GAME OVERテキスト演出
	public Text GI_SpeedUpText;						// SPEED UPテキスト演出
	public Text GI_ScoreText;						// スコアテキスト
	public Text GI_HighScoreText;					// ハイスコア更新テキスト
	//--------- UI Buttons ---------//
	public Button GI_TutorialButton;				// チュートリアル・パネルのボタン
	public Button GI_MenuButton;					// メニューを開くボタン
	public Button GI_HintButton;					// ヒントを開くボタン
	public Button GI_CodeButton;					// コードを開くボタン
	//--------- Prefabs(public) ---------//
	public GameObject GI_GetTextPrefab;				// テキストのPrefab
	public GameObject GI_VarStarPrefab;				// 変数です:STAR Prefab
	public GameObject GI_VarHeartPrefab;			// 変数です:HEART Prefab
	public GameObject GI_VarCoinPrefab;				// 変数です:COIN Prefab
	public GameObject GI_VarRingPrefab;				// 変数です:RING Prefab
	public GameObject GI_VarGemPrefab;				// 変数です:GEM Prefab
	public GameObject GI_VarOtherPrefab;			// 変数です:OTHER Prefab
	public GameObject GI_WarningBallPrefab;			// 警告:ボール
	public GameObject GI_WarningTurnPrefab;			// 警告:曲がる
	public GameObject GI_FirstGetPrefab;			// 最初に取ったアイテム
	public GameObject GI_HintPanelPrefab;			// ヒントパネル
	public GameObject GI_RatePanelPrefab;			// レビューパネル
	public GameObject GI_ParentalPrefab;			// 保護者の認証
	//--------- GoalPanel ---------//
	public Image GI_GoalPanel;						// ゴールパネル
	public Button GI_HomeButton;					// ホームボタン：HOME
	public Button GI_NextButton;					// ネクストボタン:NEXT
	//--------- RunEndPanel ---------//
	public Image GI_RunEndPanel;					// ランモードエンドパネル
	public Text GI_RunEndResult;					// ランモードスコア結果
	public Button GI_RunEndHome;					// ホームボタン：HOME
	public Button GI_RunEndReload;					// リロードボタン:RELOAD
	//--------- GameOverPanel ---------//
	public Image GI_GameOverPanel;					// ゲームオーバーパネル
	public Button GI_GameOverHome;					// ホームボタン：HOME
	public Button GI_GameOverReload;				// リロードボタン:RELOAD（現在：コンティニュー）
	//--------- PausePanel ---------//
	public Image GI_PausePanel;						// ポーズパネル
	public Text GI_PauseStoryMode;					// ストーリーモード
	public Text GI_PauseRunMode;					// ランモード
	public Text GI_PauseStageText;					// ステージ名
	public Button GI_PauseHome;						// ホームボタン
	public Button GI_PauseReload;					// リロードボタン
	public Button GI_PauseClose;					// クローズボタン
	//--------- Code:パネル ---------//
	public Image GI_CodePanel;						// コードモードのプログラム全体
	//--------- Code:テキスト ---------//
	public Text GI_CodeText;						// コードモードのプログラム
	//--------- Code:ボタン ---------//
	public Button GI_CodeCloseButton;				// 閉じるボタン
	//--------- Code:Prefab ---------//
	public GameObject GI_NumInputPrefab;			// 引数入力用のPrefab
	//--------- 以下、進行管理のための変数 ---------//
	public bool GL_GetVarStar;						// 星を取得した
	public bool GL_GetVarHeart;						// ハートを取得した
	public bool GL_GetVarCoin;						// コインを取得した
	public bool GL_GetVarRing;						// リングを取得した
	public bool GL_GetVarGem;						// ジェムを取得した
	public bool GL_GetVarA;							// 変数Aを取得できた
	private GameObject PV_ItemGetImage;				// アイテムゲット時のイメージ
	/// <summary>
	/// Zero-based index of the page being shown; tapTutorButton advances it and compares it with
	/// PV_TutorPageMax.
	/// </summary>
	private int PV_TutorPage;						// チュートリアルのページ目
	private int PV_TutorPageMax;					// チュートリアルのページ数
	/// <summary>
	/// Incremented by terminateComputer when the program result is false and reset to 0 on success;
	/// tapTutorButton uses it to choose GL_TutorID_01 (zero failures) or GL_TutorID_02.
	/// </summary>
	private int PV_TryCount;						// チュートリアルでの試行回数
	private ITEM_TYPE PV_FirstGetItem;				// ステージ毎の最初に取得するアイテム
	/// <summary>
	/// Set to false by showItemGetAnimation so tapTutorButton ignores taps until
	/// startItemGetAnimation finishes its wait and sets it back.
	/// </summary>
	private bool PV_TapTutorEnable = true;			// チュートリアルをタップできるか
	private GameObject PV_FirstGetPanel;			// 最初に取得したアイテムのパネル
	private string PV_TutorCategory = string.Empty;// チュートリアルのカテゴリ
	private string PV_TutorItem = string.Empty;		// チュートリアルのアイテム
	/// <summary>
	/// Copied from startTutorial's comflag; when true, finishing the last page starts the computer
	/// screen instead of closing the tutorial.
	/// </summary>
	private bool PV_ComputerFlag;					// 簡易プログラム画面・ボタンが押されたらTrue
	/// <summary>
	/// Set by startComputer; tapTutorButton uses it to tell the first pass through the pages from
	/// the pass that runs with the program on screen.
	/// </summary>
	private bool PV_ComputerStart;					// 簡易プログラム画面でプログラミングスタート
	private int PV_StageID;							// コードモード：生成ステージ番号
	private int PV_SubID;							// コードモード：生成問題番号
	private string PV_TutorText;					// チュートリアルのテキスト
	/// <summary>
	/// True while showTextLetter is running, so a tap or checkTutorTextShowing can stop the
	/// coroutine and show the full text at once.
	/// </summary>
	private bool PV_IsTutorTextShowing;				// チュートリアルのテキスト表示中に連続で文字表示しない
	/// <summary>
	/// Holds only panels created by showGetVariable with mode true; its count sets the vertical
	/// slot of the next panel.
	/// </summary>
	private List<GameObject> PV_ArrVariable;		// 管理する変数のリスト
	private GameObject PV_NumInputPanel;			// 数値入力パネル
	private GameObject PV_RatePanel;				// レビューパネル
	private GameObject PV_HintPanel;				// ヒントパネル
	/// <summary>
	/// Kept so that Escape on the review panel calls the same handler its close button was given.
	/// </summary>
	private RATE_LATER PV_RateLater;				// レビューパネルのクローズ後の動作
	private string PV_InputVarName = string.Empty;	// 入力された変数の名前
	/// <summary>
	/// These three hold button visibility saved before a panel hides the buttons; gameContinue
	/// restores all three, hidePausePanel only the code button.
	/// </summary>
	private bool PV_MenuBtnActive;					// メニューボタンの状態
	private bool PV_HintBtnActive;					// ヒントボタンの状態
	private bool PV_CodeBtnActive;					// コードボタンの状態

	///
	/// 初期化処理
	///
	void Start ()
	{
		// Object探索
		PV_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// CodeController is looked up on this same GameObject, so both components must sit on it.
		PV_CodeController = this.gameObject.GetComponent<CodeController>();
		// Variable
		PV_ArrVariable = new List<GameObject>();
		// MenuButtonイベント
		GI_MenuButton.onClick.AddListener(tapMenuButton);
		// HintButtonイベント
		GI_HintButton.onClick.AddListener(tapHintButton);
		// CodeButtonイベント
		GI_CodeButton.onClick.AddListener(tapCodeButton);
		// CodeCloseButtonイベント
		GI_CodeCloseButton.onClick.AddListener(tapCodeCloseButton);
	}
	
	///
	/// 各フレームでの処理
	///
	void Update ()
	{
		// KeyCode:ESCAPE(PC版での「戻る」ボタン)
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// チュートリアルが表示されていたら何もしない
			if (GI_TutorialPanel.gameObject.activeSelf) {
				// nop
			} else if (PV_RatePanel != null && PV_RatePanel.gameObject.activeSelf) {
				// Escape on an open review panel does what the close button does, using the action
				// stored by appearRatePanel.
				switch (PV_RateLater) {
				case RATE_LATER.HOME:
					tapHomeButton ();
					break;
				case RATE_LATER.RELOAD:
					tapReloadButton ();
					break;
				case RATE_LATER.NEXT:
					tapNextStageButton ();
					break;
				}
			} else if (GI_CodePanel.gameObject.activeSelf) {
				// コードモードのコード表示ボタン
				tapCodeCloseButton ();
			} else if (PV_HintPanel != null && PV_HintPanel.gameObject.activeSelf) {
				// ヒントパネルを閉じる
				PV_HintPanel.GetComponent<HintPanelController> ().tapCloseButton ();
			} else if (GI_GoalPanel.gameObject.activeSelf) {
				// ゴールパネルからホームボタン
				tapHomeButton ();
			} else if (GI_PausePanel.gameObject.activeSelf) {
				// ポーズパネルのクローズボタン
				tapPauseClose ();
			} else if (GI_GameOverPanel.gameObject.activeSelf) {
				// ゲームオーバーパネルからホームボタン
				tapHomeButton ();
			} else if (GI_RunEndPanel.gameObject.activeSelf) {
				// ランモードパネルからホームボタン
				tapHomeButton ();
			} else {
				// ポーズボタンを押す
				tapMenuButton ();
			}
		}
	}

	///
	/// UIパネルの初期化
	///
	public void initUIPanel (PlayerPrefsManager prefman, BitRoboController bc)
	{
		// The managers passed in are kept for later calls, so this must run before any method that
		// reads them.
		Debug.Log("init UIPanel");
		PV_PlayerPrefsMan = prefman;
		PV_BR_Controller = bc;
		// ボタンの非表示／表示
		if (PV_PlayerPrefsMan.GL_IsStoryMode) {
			// In story mode the hint button appears only after at least one stage is cleared; the
			// button panel starts hidden and hideTutorialPanel or terminateComputer shows it
			// again.
			if (PV_PlayerPrefsMan.GL_ClearStage > 0) {
				GI_HintButton.gameObject.SetActive(true);
			} else {
				GI_HintButton.gameObject.SetActive(false);
			}
			GI_ButtonPanel.gameObject.SetActive (false);
		} else {
			GI_HintButton.gameObject.SetActive(false);
		}
		GI_CodeButton.gameObject.SetActive(false);
		GI_ItemGetPanel.gameObject.SetActive(false);
		GI_TutorialPanel.gameObject.SetActive(false);
		GI_ComputerPanel.gameObject.SetActive(false);
		GI_GoalPanel.gameObject.SetActive(false);
		GI_GameOverPanel.gameObject.SetActive(false);
		GI_RunEndPanel.gameObject.SetActive(false);
		GI_PausePanel.gameObject.SetActive(false);
		GI_StageText.gameObject.SetActive(false);
		GI_StartText.gameObject.SetActive(false);
		GI_GoalText.gameObject.SetActive(false);
		GI_SpeedUpText.gameObject.SetActive(false);
		GI_CodePanel.gameObject.SetActive(false);
		// スコアパネルとポーズメニューを、ストーリーモード／ランモードで変更
		if (PV_PlayerPrefsMan.GL_IsStoryMode) {
			GI_ScorePanel.gameObject.SetActive(false);
			GI_PauseStoryMode.gameObject.SetActive(true);
			GI_PauseRunMode.gameObject.SetActive(false);
			// Stage indices are zero-based, so GL_CurrentStage 2 shows "STAGE 3"; run mode uses
			// GL_RunModeStage the same way.
			GI_PauseStageText.text = "STAGE " + (PV_PlayerPrefsMan.GL_CurrentStage + 1);
		} else {
			GI_ScorePanel.gameObject.SetActive(true);
			GI_PauseStoryMode.gameObject.SetActive(false);
			GI_PauseRunMode.gameObject.SetActive(true);
			// In run mode the score panel starts at "0" and updateScore changes it afterwards.
			GI_ScoreText.text = "0";
			GI_PauseStageText.text = "STAGE " + (PV_PlayerPrefsMan.GL_RunModeStage + 1);
		}
	}

	///
	/// Hintボタンを押された時の処理
	///
	private void tapHintButton()
	{
		// Play is frozen before the hint panel is created.
		Time.timeScale = 0f;
		appearHintPanel (false);
	}

	///
	/// Hintパネルを表示
	///
	public void appearHintPanel(bool maxflag)
	{
		// A new panel is instantiated on every call; PV_HintPanel keeps the newest one so Escape
		// can close it.
		PV_HintPanel = (GameObject)Instantiate (GI_HintPanelPrefab);
		PV_HintPanel.transform.SetParent (gameObject.transform, false);
		// ページのセット
		HintPanelController hpc = PV_HintPanel.GetComponent<HintPanelController> ();
		// The stage is passed one-based, together with the cleared stage count, the GameManager
		// and whether the panel should open in its fuller form.
		hpc.setHintPage (PV_PlayerPrefsMan.GL_CurrentStage + 1, PV_PlayerPrefsMan.GL_ClearStage, PV_GameManager, maxflag);
	}

	///
	/// Rateパネルを表示
	///
	public void appearRatePanel(RATE_LATER rateLater)
	{
		// プレイ回数をリセット
		PV_PlayerPrefsMan.setPrefsPlayCount(0);
		// パネルを表示
		PV_RatePanel = (GameObject)Instantiate (GI_RatePanelPrefab);
		PV_RatePanel.transform.SetParent (gameObject.transform, false);
		// The prefab must have children named RateButton, ParentalButton and CloseButton, because
		// Find returns null otherwise and GetComponent would throw.
		Button rateBtn = PV_RatePanel.transform.Find ("RateButton").GetComponent<Button> ();
		Button parentalBtn = PV_RatePanel.transform.Find ("ParentalButton").GetComponent<Button> ();
		Button closeBtn = PV_RatePanel.transform.Find ("CloseButton").GetComponent<Button> ();
		parentalBtn.gameObject.SetActive (false);	// とりあえず非表示
		// コールバック
		rateBtn.onClick.AddListener (tapRateButton);
		parentalBtn.onClick.AddListener (tapParentalButton);
		// Listeners added from script are cleared before the one close action for this showing is
		// added.
		closeBtn.onClick.RemoveAllListeners();
		PV_RateLater = rateLater;
		// The close button takes the action that opened the panel; for example RATE_LATER.NEXT
		// wires it to tapNextStageButton.
		switch (rateLater) {
		case RATE_LATER.HOME:
			closeBtn.onClick.AddListener (tapHomeButton);
			break;
		case RATE_LATER.RELOAD:
			closeBtn.onClick.AddListener (tapReloadButton);
			break;
		case RATE_LATER.NEXT:
			closeBtn.onClick.AddListener (tapNextStageButton);
			break;
		}
	}

	///
	/// Rateボタンを押下
	///
	private void tapRateButton()
	{
		// Opens the store page for the app through Application.OpenURL.
		Debug.Log ("tapRateButton");
		// bundle ID
		Application.OpenURL ("market://details?id=APP_BUNDLE_ID");
	}

	///
	/// Parentalボタンを押下
	///
	private void tapParentalButton()
	{
		// A parental check popup is created and given the review panel's ParentalButton and
		// TYPE.RATE.
		GameObject parentalObj = (GameObject)Instantiate(GI_ParentalPrefab);
		ParentalManager pm = parentalObj.GetComponent<ParentalManager> ();
		Button parentalBtn = PV_RatePanel.transform.Find ("ParentalButton").GetComponent<Button> ();
		pm.showPopup (parentalBtn, TYPE.RATE);
	}

	///
	/// メニューボタンを押下
	///
	private void tapMenuButton()
	{
		// The menu button opens the pause panel, which also freezes play.
		appearPausePanel ();
	}

	///
	/// 現在のシーンの再ロード
	///
	void loadCurrentScene()
	{
		// Time scale is set back to 1 first, because a reload can begin from a paused state; the
		// active scene is then reloaded by its build index.
		Time.timeScale = 1f;
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(currentSceneIndex);
	}

	///
	/// 次のステージのロード
	///
	void loadNextStage()
	{
		// The stored current stage is raised by one before LoadingScene is loaded asynchronously.
		PV_PlayerPrefsMan.setPrefsCurrentStage (PV_PlayerPrefsMan.GL_CurrentStage + 1);
		SceneManager.LoadSceneAsync ("LoadingScene");
	}

	///
	/// ゴールパネルの表示
	///
	public void appearGoalPanel()
	{
		// The menu and hint buttons are hidden while the goal panel is up.
		GI_MenuButton.gameObject.SetActive(false);
		GI_HintButton.gameObject.SetActive(false);
		GI_GoalPanel.gameObject.SetActive(true);
		// ステージ解除してないならば「NEXT」ボタン非表示
		if (PV_PlayerPrefsMan.GL_EnableStage <= PV_PlayerPrefsMan.GL_CurrentStage + 1) {
			GI_NextButton.gameObject.SetActive(false);
			Vector3 pos = GI_HomeButton.transform.localPosition;
			pos.x = 0;
			GI_HomeButton.transform.localPosition = pos;
		}
		// If the prefs clear count is now above the count GameManager recorded at start, this play
		// cleared a new stage and the hint panel opens with maxflag true.
		if (PV_GameManager.GL_InitClearStage < PV_PlayerPrefsMan.GL_ClearStage) {
			// 一度もクリアしていないならばヒント表示
			appearHintPanel (true);
		} else {
			// ヒントパネルフォローなし
			appearHintPanel (false);
		}
		// Listeners are added on every call; tapNextStageButton and tapHomeButton remove them
		// before leaving the scene.
		GI_NextButton.onClick.AddListener(tapNextStageButton);
		GI_HomeButton.onClick.AddListener(tapHomeButton);
	}

	///
	/// ネクストボタンを押下
	///
	private void tapNextStageButton()
	{
		// リバビ表示：ゲームプレイ回数
		if (PV_PlayerPrefsMan.GL_PlayCount > DEF_RATE_PLAY_COUNT) {
			appearRatePanel (RATE_LATER.NEXT);
			return;
		}
		// The listeners are removed at once so more taps during the 0.5 s delay do not queue
		// further loads.
		GI_HomeButton.onClick.RemoveAllListeners();
		GI_NextButton.onClick.RemoveAllListeners();
		// Invoke takes the method by name and counts in scaled time, so it fires only while
		// Time.timeScale is above 0.
		Invoke ("loadNextStage", 0.5f);
	}

	///
	/// ゴールパネルを非表示
	///
	public void hideGoalPanel()
	{
		// Play resumes as the goal panel is hidden.
		Time.timeScale = 1f;
		GI_GoalPanel.gameObject.SetActive(false);
	}

	///
	/// タイトル画面へ戻る
	///
	public void returnTitleScene()
	{
		// Time scale is restored before the title scene loads, because the new scene shares the
		// global time scale.
		Time.timeScale = 1f;
		SceneManager.LoadScene ("TitleScene");
	}

	///
	/// Run済みエンドパネルの表示
	///
	public void appearRunEndPanel(int score, bool highscore)
	{
		GI_MenuButton.gameObject.SetActive(false);
		GI_HintButton.gameObject.SetActive(false);
		GI_RunEndPanel.gameObject.SetActive(true);
		// The score is shown as given, and the high-score text is only switched on, never off,
		// here.
		GI_RunEndResult.text = score.ToString();
		if (highscore) {
			GI_HighScoreText.gameObject.SetActive (true);
		}
		// HOME and RELOAD on the run-end panel are wired on each call; tapHomeButton and
		// tapReloadButton clear them.
		GI_RunEndHome.onClick.AddListener(tapHomeButton);
		GI_RunEndReload.onClick.AddListener(tapReloadButton);
	}

	///
	/// ホームボタンを押下
	///
	private void tapHomeButton()
	{
		// ポーズパネル、ゲームオーバーパネルを除く
		if (!GI_PausePanel.IsActive () && !GI_GameOverPanel.IsActive ()) {
			// リバビ表示：ゲームプレイ回数
			if (PV_PlayerPrefsMan.GL_PlayCount > DEF_RATE_PLAY_COUNT) {
				appearRatePanel (RATE_LATER.HOME);
				return;
			}
		}
		// The robot is stopped and time scale set to 1 before the delayed load, because Invoke
		// would never fire at time scale 0.
		PV_BR_Controller.stopMove(true);
		Time.timeScale = 1f;
		// Listeners on every panel that might still be wired are cleared so a second tap during
		// the delay does nothing.
		GI_RunEndHome.onClick.RemoveAllListeners();
		GI_RunEndReload.onClick.RemoveAllListeners();
		GI_GameOverHome.onClick.RemoveAllListeners();
		GI_GameOverReload.onClick.RemoveAllListeners();
		GI_HomeButton.onClick.RemoveAllListeners();
		GI_NextButton.onClick.RemoveAllListeners();
		Invoke ("returnTitleScene", 0.5f);
	}

	///
	/// リロードボタンを押下
	///
	private void tapReloadButton()
	{
		// ポーズパネル、ゲームオーバーパネルを除く
		if (!GI_PausePanel.IsActive () && !GI_GameOverPanel.IsActive ()) {
			// リバビ表示：ゲームプレイ回数
			if (PV_PlayerPrefsMan.GL_PlayCount > DEF_RATE_PLAY_COUNT) {
				appearRatePanel (RATE_LATER.RELOAD);
				return;
			}
		}
		// As in tapHomeButton, movement stops and time scale returns to 1 so the 0.5 s Invoke can
		// run.
		PV_BR_Controller.stopMove(true);
		Time.timeScale = 1f;
		GI_RunEndHome.onClick.RemoveAllListeners();
		GI_RunEndReload.onClick.RemoveAllListeners();
		GI_GameOverHome.onClick.RemoveAllListeners();
		GI_GameOverReload.onClick.RemoveAllListeners();
		// Here the pause panel's listeners are cleared as well, since a reload can come from the
		// pause menu.
		GI_PauseHome.onClick.RemoveAllListeners();
		GI_PauseReload.onClick.RemoveAllListeners();
		GI_PauseClose.onClick.RemoveAllListeners();
		Invoke ("loadCurrentScene", 0.5f);
	}

	///
	/// "Continue"ボタンを押下
	///
	private void tapContinueButton()
	{
		// The coroutine is started by name, so the method name must match exactly.
		StartCoroutine ("gameContinue");
	}
	
	private IEnumerator gameContinue()
	{
		// The start text is relabelled CONTINUE before GameManager resumes the game.
		GI_StartText.text = "CONTINUE";
		// Listeners are dropped before the wait so taps during the 0.5 s do nothing.
		GI_GameOverHome.onClick.RemoveListener(tapHomeButton);
		GI_GameOverReload.onClick.RemoveListener(tapContinueButton);
		yield return new WaitForSeconds (0.5f);	
		// Button visibility saved by appearGameOverPanel is restored before the panel closes and
		// the game continues.
		GI_MenuButton.gameObject.SetActive(PV_MenuBtnActive);
		GI_HintButton.gameObject.SetActive(PV_HintBtnActive);
		GI_CodeButton.gameObject.SetActive(PV_CodeBtnActive);
		GI_GameOverPanel.gameObject.SetActive (false);
		PV_GameManager.continueGame ();
	}

	///
	/// ゲームオーバーパネルの表示
	///
	public void appearGameOverPanel()
	{
		// Current button visibility is saved first, because the buttons are hidden next and
		// gameContinue restores them from these fields.
		PV_MenuBtnActive = GI_MenuButton.gameObject.activeSelf;
		PV_HintBtnActive = GI_HintButton.gameObject.activeSelf;
		PV_CodeBtnActive = GI_CodeButton.gameObject.activeSelf;
		GI_MenuButton.gameObject.SetActive(false);
		GI_HintButton.gameObject.SetActive(false);
		GI_CodeButton.gameObject.SetActive(false);
		GI_GameOverPanel.gameObject.SetActive(true);
		GI_GameOverHome.onClick.AddListener(tapHomeButton);
		// The reload button on this panel resumes through tapContinueButton instead of reloading
		// the scene.
		GI_GameOverReload.onClick.AddListener(tapContinueButton);
	}

	///
	/// ポーズパネルの表示
	///
	public void appearPausePanel()
	{
		// Only the code button state is saved; hidePausePanel works out the menu and hint buttons
		// again from the mode and cleared stages.
		PV_CodeBtnActive = GI_CodeButton.gameObject.activeSelf;
		GI_MenuButton.gameObject.SetActive(false);
		GI_HintButton.gameObject.SetActive(false);
		GI_CodeButton.gameObject.SetActive(false);
		GI_PausePanel.gameObject.SetActive(true);
		GI_PauseHome.onClick.AddListener(tapHomeButton);
		GI_PauseReload.onClick.AddListener(tapReloadButton);
		GI_PauseClose.onClick.AddListener(tapPauseClose);
		// Play freezes only after the panel and its listeners are set up.
		Time.timeScale = 0f;
	}
	
	///
	/// ポーズパネルを閉じた時の処理
	///
	private void tapPauseClose()
	{
		// Removing the listeners added by appearPausePanel keeps them from stacking up when the
		// pause panel is opened again.
		GI_PauseHome.onClick.RemoveListener(tapHomeButton);
		GI_PauseReload.onClick.RemoveListener(tapReloadButton);
		GI_PauseClose.onClick.RemoveListener(tapPauseClose);
		// Time scale must return to 1 here, because appearPausePanel set it to 0.
		Time.timeScale = 1f;
		hidePausePanel();
	}

	private void hidePausePanel()
	{
		GI_MenuButton.gameObject.SetActive(true);
		// Same rule as initUIPanel: the hint button returns only in story mode with at least one
		// stage cleared.
		if (PV_PlayerPrefsMan.GL_IsStoryMode && PV_PlayerPrefsMan.GL_ClearStage > 0) {
			GI_HintButton.gameObject.SetActive (true);
		}
		GI_CodeButton.gameObject.SetActive(PV_CodeBtnActive);
		GI_PausePanel.gameObject.SetActive(false);
	}

	///
	/// コードモードのコード表示ボタンを表示
	///
	public void appearCodePanelButton()
	{
		// The code button's x position depends on the hint button: 552 when the hint button shows,
		// 706 when it does not.
		GI_CodeButton.gameObject.SetActive(true);
		// ヒントボタンが表示されているか
		if (GI_HintButton.gameObject.activeSelf) {
			GI_CodeButton.transform.localPosition = new Vector3 (552f, 0f, 0f);
		} else {
			GI_CodeButton.transform.localPosition = new Vector3 (706f, 0f, 0f);
		}
	}
	public void hideCodePanelButton()
	{
		GI_CodeButton.gameObject.SetActive(false);
	}

	///
	/// コードモードのコード表示ボタンを押下
	///
	private void tapCodeButton()
	{
		// Play is frozen while the code is shown; font size and text are copied fresh from
		// CodeController on each opening.
		Time.timeScale = 0f;
		// コード表示
		GI_CodePanel.gameObject.SetActive(true);
		GI_CodeText.fontSize = PV_CodeController.GL_CodeFontSize;
		GI_CodeText.text = PV_CodeController.GL_CodeText;
	}

	///
	/// コードモードのコード表示を閉じる
	///
	private void tapCodeCloseButton()
	{
		// Closing the code panel restores normal time, which tapCodeButton had set to 0.
		Time.timeScale = 1f;
		GI_CodePanel.gameObject.SetActive(false);
	}

	///
	/// ステージ名のアニメーション
	///
	public void showStageText()
	{
		// Each show method starts its coroutine by name; the text stays visible for 2 s of scaled
		// time.
		StartCoroutine ("animeStageText");
	}

	IEnumerator animeStageText()
	{
		GI_StageText.gameObject.SetActive (true);
		// The number shown is one-based, taken from the story or run stage index to match the
		// pause panel label.
		if (PV_PlayerPrefsMan.GL_IsStoryMode) {
			GI_StageText.text = "STAGE " + (PV_PlayerPrefsMan.GL_CurrentStage + 1);
		} else {
			GI_StageText.text = "STAGE " + (PV_PlayerPrefsMan.GL_RunModeStage + 1);
		}
		yield return new WaitForSeconds (2f);
		GI_StageText.gameObject.SetActive (false);
	}

	///
	/// START TEXT演出
	///
	public void showStartText()
	{
		StartCoroutine ("animeStartText");
	}

	IEnumerator animeStartText()
	{
		// The text is shown for 2 s of scaled time and then hidden.
		GI_StartText.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		GI_StartText.gameObject.SetActive (false);
	}

	///
	/// GOAL演出
	///
	public void showGoalText()
	{
		StartCoroutine ("animeGoalText");
	}

	IEnumerator animeGoalText()
	{
		// Same 2 s show and hide as the other text effects.
		GI_GoalText.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		GI_GoalText.gameObject.SetActive (false);
	}

	///
	/// GAMEOVER TEXT演出
	///
	public void showGameOverText()
	{
		StartCoroutine ("animeGameOverText");
	}

	IEnumerator animeGameOverText()
	{
		// Same 2 s show and hide as the other text effects.
		GI_GameOverText.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		GI_GameOverText.gameObject.SetActive (false);
	}

	/// <summary>
	/// SPEED UP演出
	/// </summary>
	public void showSpeedUpText()
	{
		StartCoroutine ("animeSpeedUpText");
	}

	IEnumerator animeSpeedUpText()
	{
		// Same 2 s show and hide as the other text effects.
		GI_SpeedUpText.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		GI_SpeedUpText.gameObject.SetActive (false);
	}

	///
	/// スコアの更新
	///
	public void updateScore(int score)
	{
		// ストーリーモードではないならば実行
		if (PV_PlayerPrefsMan.GL_IsStoryMode) {
			// Scores are shown only in run mode, so story mode returns at once.
			return;
		}
		// テキスト更新
		GI_ScoreText.text = score.ToString ();

		Hashtable param1 = new Hashtable ();
		// Any running tween on the panel is stopped so quick score changes restart the pulse; the
		// panel jumps to 1.5 scale in 0.01 s and then eases back to 1 over 0.3 s after a 0.04 s
		// delay.
		iTween.Stop (GI_ScorePanel.gameObject);
		param1.Add ("x", 1.5f);
		param1.Add ("y", 1.5f);
		param1.Add ("isLocal", true);
		param1.Add ("delay", 0.01f);
		param1.Add ("time", 0.01f);
		param1.Add ("easetype", iTween.EaseType.linear);
		iTween.ScaleTo (GI_ScorePanel.gameObject, param1);
		Hashtable param2 = new Hashtable ();
		param2.Add ("x", 1f);
		param2.Add ("y", 1f);
		param2.Add ("isLocal", true);
		param2.Add ("delay", 0.04f);
		param2.Add ("time", 0.3f);
		param2.Add ("easetype", iTween.EaseType.easeOutQuad);
		iTween.ScaleTo (GI_ScorePanel.gameObject, param2);
	}

	///
	/// チュートリアルの開始
	///
	public void startTutorial(string category, string item, BitRoboController bc, bool comflag, int stage, int subid)
	{
		// The button panel is hidden while the tutorial runs; hideTutorialPanel or
		// terminateComputer shows it again.
		GI_ButtonPanel.gameObject.SetActive (false);
		PV_TutorCategory = category;
		PV_TutorItem = item;
		PV_TutorPage = 0;
		// The page count for this category and item comes from CommonLocalizer and ends the paging
		// in tapTutorButton.
		PV_TutorPageMax = CommonLocalizer.getCategoryItemCount (PV_TutorCategory, PV_TutorItem);
		PV_BR_Controller = bc;
		PV_ComputerFlag = comflag;
		PV_StageID = stage;
		PV_SubID = subid;
		PV_ComputerStart = false;
		GI_TutorialPanel.gameObject.SetActive(true);
		// A listener is added on every call; it is removed when the tutorial ends in
		// tapTutorButton or terminateComputer.
		GI_TutorialButton.onClick.AddListener(tapTutorButton);
		// テキストの開始
		showTutorialText ();
	}

	///
	/// チュートリアル・テキストの表示／終了判定
	///
	private void showTutorialText()
	{
		//-----------------------------
		// Bit-Run管理側の演出
		//-----------------------------
		switch (PV_TutorItem) {
		// For the stage tutorial, page 0 and the last page wave hello and page 1 raises a hand;
		// with 5 pages, pages 2 and 3 each pick one of two poses at random.
		case CommonLocalizer.DEF_STAGETUTORIAL:
			if (PV_TutorPage == 0) {
				// 「はい」
				PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HELLO);
			} else if (PV_TutorPage == 1) {
				// 「はぁーい」
				PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HAND_HIGH);
			} else if (PV_TutorPage == PV_TutorPageMax - 1) {
				// 「はい」
				PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HELLO);
			} else {
				// 「はぁーい」or「あはは」
				int rand = UnityEngine.Random.Range (0, 2);
				if (rand == 0) {
					PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HAND_LOW);
				} else {
					PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HAND_HIGH);
				}
			}
			break;
		// For the goal tutorial page 0 does nothing and page 1 starts a skip run; the other pages
		// follow the same pose rules as the stage tutorial.
		case CommonLocalizer.DEF_STAGEGOAL:
			if (PV_TutorPage == 0) {
				// 何も無し
			} else if (PV_TutorPage == 1) {
				// ジャンプさせる
				PV_BR_Controller.setRunAnimeStatus(BR_RUN_TYPE.RUN_SKIP, false);
			} else if (PV_TutorPage == PV_TutorPageMax - 1) {
				// 「はい」
				PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HELLO);
			} else {
				// 「はぁーい」or「あはは」
				int rand = UnityEngine.Random.Range (0, 2);
				if (rand == 0) {
					PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HAND_LOW);
				} else {
					PV_BR_Controller.triggerPoseAction(BR_POSE_TYPE.POSE_HAND_HIGH);
				}
			}
			break;
		}

		//-----------------------------
		// UIの演出
		//-----------------------------
		// macroはテキストをローカライズする際に使うことがある
		string macro = string.Empty;
		string eventItem = string.Empty;
		// getText returns the page text and also fills macro by reference, which the switch below
		// acts on.
		PV_TutorText = CommonLocalizer.getText (PV_TutorCategory, PV_TutorItem, PV_TutorPage, ref macro);
		switch (macro) {
		case DEF_MACRO_WARN_BALL:
			// Any earlier image is destroyed first so only one warning or item image sits under
			// the item-get panel.
			if (PV_ItemGetImage != null) {
				Destroy (PV_ItemGetImage);	
				PV_ItemGetImage = null;
			}
			GI_ItemGetPanel.gameObject.SetActive (true);
			PV_ItemGetImage = (GameObject)Instantiate (GI_WarningBallPrefab);
			PV_ItemGetImage.transform.SetParent (GI_ItemGetPanel.transform, false);
			// The caption under the warning comes from the fixed WARNING/TITLE entry.
			GI_ItemGetText.text = CommonLocalizer.getText (DEF_WARN_CATEGORY, DEF_WARN_ITEM, 0, ref eventItem);
			break;
		case DEF_MACRO_WARN_TURN:
			if (PV_ItemGetImage != null) {
				Destroy (PV_ItemGetImage);	
				PV_ItemGetImage = null;
			}
			GI_ItemGetPanel.gameObject.SetActive (true);
			PV_ItemGetImage = (GameObject)Instantiate (GI_WarningTurnPrefab);
			PV_ItemGetImage.transform.SetParent (GI_ItemGetPanel.transform, false);
			GI_ItemGetText.text = CommonLocalizer.getText (DEF_WARN_CATEGORY, DEF_WARN_ITEM, 0, ref eventItem);
			break;
		// Each item macro sets a flag so hideTutorialPanel can later turn the preview into a
		// lasting variable panel, then shows a preview with value 0 inside the item-get panel.
		case DEF_MACRO_GETSTAR:
			GL_GetVarStar = true;
			showGetVariable (VAR_TYPE.INT, "STAR", "int STAR = 0", false, 0, true);
			break;
		case DEF_MACRO_GETHEART:
			GL_GetVarHeart = true;
			showGetVariable (VAR_TYPE.INT, "HEART", "int HEART = 0", false, 0, true);
			break;
		case DEF_MACRO_GETCOIN:
			GL_GetVarCoin = true;
			showGetVariable (VAR_TYPE.INT, "COIN", "int COIN = 0", false, 0, true);
			break;
		case DEF_MACRO_GETRING:
			GL_GetVarRing = true;
			showGetVariable (VAR_TYPE.INT, "RING", "int RING = 0", false, 0, true);
			break;
		case DEF_MACRO_GETGEM:
			GL_GetVarGem = true;
			showGetVariable (VAR_TYPE.INT, "GEM", "int GEM = 0", false, 0, true);
			break;
		case DEF_MACRO_GET_A:
			GL_GetVarA = true;
			// A is shown with value -1 and a red "?" title until the player enters a number.
			showGetVariable (VAR_TYPE.INT, "A", "<color=red>int A = ?</color>", false, -1, true);
			break;
		case DEF_MACRO_INPUT_A:
			// With mode true, A becomes a tracked panel; the number input panel is given this
			// UIManager and reports back through finishArgumentInput, which updates the variable
			// named in PV_InputVarName.
			showGetVariable (VAR_TYPE.INT, "A", "<color=red>int A = ?</color>", true, -1, true);
			PV_NumInputPanel = (GameObject)Instantiate (GI_NumInputPrefab);
			PV_NumInputPanel.transform.SetParent (gameObject.transform, false);
			InputNumController inc = PV_NumInputPanel.GetComponent<InputNumController> ();
			inc.GL_UIManager = this;
			PV_InputVarName = "A";
			GI_ItemGetPanel.gameObject.SetActive (false);
			break;
		}
		// Typing starts only after any panels for the page are created.
		StartCoroutine ("showTextLetter");
	}

	///
	/// 文字を一文字ずつ表示する
	///
	private IEnumerator showTextLetter()
	{
		PV_IsTutorTextShowing = true;
		// The loop shows prefixes of length 1 to Length-1 at 0.05 s each, and the full text is set
		// after it; for "ABC" it shows "A", "AB", then "ABC". Empty text skips the loop.
		int max = PV_TutorText.Length;
		for (int i = 1; i < max; i++) {
			GI_TutorText.text = PV_TutorText.Substring (0, i);
			yield return new WaitForSeconds(0.05f);
		}
		GI_TutorText.text = PV_TutorText;
		PV_IsTutorTextShowing = false;
	}

	///
	/// アイテム取得パネルの表示
	///
	public void showGetVariable(VAR_TYPE type, string name, string title, bool mode, int value, bool showpanel)
	{
		// 新たな変数取得時の音を鳴らす
		SoundPlayer.playSE (SoundType.GetVariable);
		// The sound plays on every call, even when showpanel is false and the item-get panel is
		// hidden.
		if (showpanel) {
			GI_ItemGetPanel.gameObject.SetActive (true);
			GI_ItemGetText.text = title;
		} else {
			GI_ItemGetPanel.gameObject.SetActive (false);
		}
		// パネルに載せる位置
		Vector3 pos = GI_VariablePanel.transform.localPosition;
		// 変数名によって位置を決める
		switch(name) {
		case "VALUE":
			pos.y = pos.y - 72;
			break;
		case "D":
			pos.y = pos.y - 72 - 160;
			break;
		default:
			pos.y = pos.y - 72 - PV_ArrVariable.Count * 160;
			break;
		}
		// 親取得
		Transform parent = null;
		// Mode true places the panel under this UI object as a lasting variable; false places it
		// inside the item-get panel as a temporary preview.
		if (mode) {
			parent = this.gameObject.transform;
		} else {
			parent = GI_ItemGetPanel.gameObject.transform;
		}
		// The name picks the prefab and side: the five item names have their own prefabs, A to D
		// and VALUE share the other prefab, and D and VALUE sit on the right side.
		switch (name) {
		case "STAR":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarStarPrefab, parent, false);
			VariableController varstar = PV_ItemGetImage.GetComponent<VariableController> ();
			varstar.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "HEART":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarHeartPrefab, parent, false);
			VariableController varheart = PV_ItemGetImage.GetComponent<VariableController> ();
			varheart.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "COIN":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarCoinPrefab, parent, false);
			VariableController varcoin = PV_ItemGetImage.GetComponent<VariableController> ();
			varcoin.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "RING":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarRingPrefab, parent, false);
			VariableController varring = PV_ItemGetImage.GetComponent<VariableController> ();
			varring.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "GEM":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarGemPrefab, parent, false);
			VariableController vargem = PV_ItemGetImage.GetComponent<VariableController> ();
			vargem.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "A":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarOtherPrefab, parent, false);
			VariableController vara = PV_ItemGetImage.GetComponent<VariableController> ();
			vara.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "B":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarOtherPrefab, parent, false);
			VariableController varb = PV_ItemGetImage.GetComponent<VariableController> ();
			varb.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "C":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarOtherPrefab, parent, false);
			VariableController varc = PV_ItemGetImage.GetComponent<VariableController> ();
			varc.initVarPanelInt (name, value, mode, pos, VAR_POS.LEFT_SIDE);
			break;
		case "D":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarOtherPrefab, parent, false);
			VariableController vard = PV_ItemGetImage.GetComponent<VariableController> ();
			vard.initVarPanelInt (name, value, mode, pos, VAR_POS.RIGHT_SIDE);
			break;
		case "VALUE":
			PV_ItemGetImage = (GameObject)Instantiate (GI_VarOtherPrefab, parent, false);
			VariableController valued = PV_ItemGetImage.GetComponent<VariableController> ();
			valued.initVarPanelInt (name, value, mode, pos, VAR_POS.RIGHT_SIDE);
			break;

		}
		// 変数パネルとして表示するならば管理リストに追加
		if (mode) {
			PV_ArrVariable.Add (PV_ItemGetImage);
		}
	}

	///
	/// ソースプログラムのテキストを書き換える
	///	
	public void showSourceDescText(string item, int page)
	{
		// チュートリアルテキスト表示中ならば中断
		if (PV_IsTutorTextShowing) {
			// Any typing in progress is stopped before new text is loaded, so two coroutines never
			// write the text at the same time.
			StopCoroutine ("showTextLetter");
			PV_IsTutorTextShowing = false;
		}
		string macro = string.Empty;
		// The text comes from the current tutorial category with the item and page given by the
		// caller; the macro is read but not acted on here.
		this.PV_TutorText = CommonLocalizer.getText (PV_TutorCategory, item, page, ref macro);
		StartCoroutine ("showTextLetter");
	}

	///
	/// チュートリアルテキストを表示中
	///
	public bool checkTutorTextShowing()
	{
		// If typing was still running, it is finished at once and false is returned; true means
		// the text was already complete.
		if (PV_IsTutorTextShowing) {
			StopCoroutine ("showTextLetter");
			PV_IsTutorTextShowing = false;
			GI_TutorText.text = PV_TutorText;
			return false;
		}
		return true;
	}

	///
	/// アイテムゲットのアニメーション
	///
	public void showItemGetAnimation(ITEM_TYPE type)
	{
		// Taps are blocked and the item type is stored for the coroutine to read.
		PV_TapTutorEnable = false;
		PV_FirstGetItem = type;
		StartCoroutine ("startItemGetAnimation");
	}

	private IEnumerator startItemGetAnimation()
	{
		SoundPlayer.playSE (SoundType.GetFirstItem);
		string firstvar_category = "FIRSTVAR";
		string firstvar_itemname = CommonConsts.getItemNameOfType (PV_FirstGetItem);
		// The robot is set to normal run animation and stopped while the first-item animation
		// plays.
		PV_BR_Controller.setRunAnimeStatus (BR_RUN_TYPE.RUN_NORMAL, false);
		PV_BR_Controller.stopMove (true);
		PV_FirstGetPanel = (GameObject)Instantiate (GI_FirstGetPrefab);
		PV_FirstGetPanel.transform.SetParent (GI_ItemAnimePanel.gameObject.transform, false);
		ItemGetPanelController ig = PV_FirstGetPanel.GetComponent<ItemGetPanelController> ();
		ig.startItemGetAnimation (PV_FirstGetItem);
		// 取得時のチュートリアルを呼び出し
		startTutorial (firstvar_category, firstvar_itemname, PV_BR_Controller, false, 0, 0);
		// 待ち時間付与
		yield return new WaitForSeconds (1.4f);
		// 最初にとったアイテムを反映
		string itemname = CommonConsts.getItemNameOfType (PV_FirstGetItem);
		// Star and heart are counts that go up by one; coin, ring and gem are flags set to true.
		// The matching panel changes only if it is already tracked.
		switch (PV_FirstGetItem) {
		case ITEM_TYPE.STAR:
			PV_GameManager.GL_VarData.star++;
			updateVariableInt (itemname, PV_GameManager.GL_VarData.star);
			break;
		case ITEM_TYPE.HEART:
			PV_GameManager.GL_VarData.heart++;
			updateVariableInt (itemname, PV_GameManager.GL_VarData.heart);
			break;
		case ITEM_TYPE.COIN:
			PV_GameManager.GL_VarData.coin = true;
			updateVariableBool (itemname, PV_GameManager.GL_VarData.coin);
			break;
		case ITEM_TYPE.RING:
			PV_GameManager.GL_VarData.ring = true;
			updateVariableBool (itemname, PV_GameManager.GL_VarData.ring);
			break;
		case ITEM_TYPE.GEM:
			PV_GameManager.GL_VarData.gem = true;
			updateVariableBool (itemname, PV_GameManager.GL_VarData.gem);
			break;
		}
		// Taps are allowed again only after the value has been applied.
		PV_TapTutorEnable = true;
	}

	///
	/// チュートリアルパネルの非表示
	///
	public void hideTutorialPanel()
	{
		// Destroy:ItemGetImage
		if (PV_ItemGetImage != null) {
			// Preview objects from the tutorial are destroyed before lasting panels are made.
			Destroy (PV_ItemGetImage);
			PV_ItemGetImage = null;
		}
		// Destroy:FirstGetPanel
		if (PV_FirstGetPanel != null) {
			Destroy (PV_FirstGetPanel);
			PV_FirstGetPanel = null;
		}
		// ヘッダのみうつし
		if (GL_GetVarStar) {
			showGetVariable (VAR_TYPE.INT, "STAR", "int STAR = 0", true, PV_GameManager.GL_VarData.star, true);
			PV_ItemGetImage = null;
		}
		if (GL_GetVarHeart) {
			showGetVariable (VAR_TYPE.INT, "HEART", "int HEART = 0", true, PV_GameManager.GL_VarData.heart, true);
			PV_ItemGetImage = null;
		}
		if (GL_GetVarCoin) {
			showGetVariable (VAR_TYPE.INT, "COIN", "int COIN = 0", true, PV_GameManager.GL_VarData.coin ? 1 : 0, true);
			PV_ItemGetImage = null;
		}
		if (GL_GetVarRing) {
			showGetVariable (VAR_TYPE.INT, "RING", "int RING = 0", true, PV_GameManager.GL_VarData.ring ? 1 : 0, true);
			PV_ItemGetImage = null;
		}
		if (GL_GetVarGem) {
			showGetVariable (VAR_TYPE.INT, "GEM", "int GEM = 0", true, PV_GameManager.GL_VarData.gem ? 1 : 0, true);
			PV_ItemGetImage = null;
		}
		// All flags are reset so the next tutorial does not rebuild the same panels.
		GL_GetVarStar = false;
		GL_GetVarHeart = false;
		GL_GetVarCoin = false;
		GL_GetVarRing = false;
		GL_GetVarGem = false;
		GL_GetVarA = false;
		GI_TutorialPanel.gameObject.SetActive (false);
		GI_ItemGetPanel.gameObject.SetActive (false);
		GI_ButtonPanel.gameObject.SetActive (true);
	}

	///
	/// チュートリアッル画面・ボタンを押下
	///
	private void tapTutorButton()
	{
		// 無効ならば返す
		if (!PV_TapTutorEnable) {
			// Taps are ignored while the first-item animation is still running.
			return;
		}
		// チュートリアルテキスト表示中ならば中断
		if (PV_IsTutorTextShowing) {
			// A tap during typing only finishes the text and does not turn the page.
			StopCoroutine ("showTextLetter");
			PV_IsTutorTextShowing = false;
			GI_TutorText.text = PV_TutorText;
			return;
		}
		SoundPlayer.playSE (SoundType.TutorPage);
		PV_TutorPage++;
		// 最終Pは実行ボタンを押すように指示 and モードがコードモードのとき
		if (PV_ComputerFlag && PV_ComputerStart && PV_TutorPage + 1 >= PV_TutorPageMax) {
			switch (PV_CodeController.GL_SrcType) {
			case CodeController.SRC_TYPE.STEP:
				GI_TutorialButton.gameObject.SetActive (false);
				showTutorialText ();
				PV_CodeController.readyProgramExec ();
				return;
			}
		}
		// 最終Pまで話し終わった
		if (PV_TutorPage >= PV_TutorPageMax) {
			// パソコン起動
			if (PV_ComputerFlag) {
				// On the first pass the computer is started and the pages restart at 0 under a
				// tutorial item chosen by how many tries have failed.
				if (!PV_ComputerStart) {
					startComputer (PV_StageID, PV_SubID);
					// ページ初期化
					PV_TutorPage = 0;
					// KEY部設定
					if (PV_TryCount==0) {
						PV_TutorItem = PV_CodeController.GL_TutorID_01;
					} else {
						PV_TutorItem = PV_CodeController.GL_TutorID_02;
					}
					PV_TutorPageMax = CommonLocalizer.getCategoryItemCount (PV_TutorCategory, PV_TutorItem);
					// With one page or fewer there is nothing to tap through, so the button is
					// hidden and the program is made ready at once.
					if (PV_TutorPageMax <= 1) {
						GI_TutorialButton.gameObject.SetActive (false);
						PV_CodeController.readyProgramExec ();
					}
					// 表示開始
					showTutorialText ();
				}
			} else {
				// ボタン非表示
				GI_TutorialButton.onClick.RemoveListener(tapTutorButton);
				hideTutorialPanel ();
				PV_GameManager.finishTutorial ();
			}
		} else {
			showTutorialText ();
		}
	}

	///
	/// パソコン起動
	///
	public void startComputer(int stage, int subid)
	{
		// The computer panel opens, CodeController loads the source for this stage and sub ID, and
		// the flag tells tapTutorButton the program pass has started.
		GI_ComputerPanel.gameObject.SetActive (true);
		PV_CodeController.setNewSource (stage, subid);
		PV_ComputerStart = true;
	}

	///
	/// ユーザインプットの終了
	///	
	public void finishArgumentInput(int arg)
	{
		// The input is always stored in GL_VarData.a, while the panel updated is the one named by
		// PV_InputVarName.
		PV_GameManager.GL_VarData.a = arg;
		updateVariableInt (PV_InputVarName, arg);
		// The reference to the input panel is dropped before the program is made ready to run.
		PV_NumInputPanel = null;
		PV_CodeController.readyProgramExec ();
	}

	///
	/// サブルーチン終了
	///
	public void finishSubProgram()
	{
		// Panels to remove are collected first, because removing items from a List inside foreach
		// over it throws.
		List<GameObject> arrRemove = new List<GameObject> ();
		VariableController vc;
		// ValueやDは消す
		foreach (GameObject go in PV_ArrVariable) {
			vc = go.GetComponent<VariableController> ();
			switch (vc.GL_Name) {
			case "VALUE":case "D":
				arrRemove.Add (go);
				break;
			}
		}
		foreach (GameObject g in arrRemove) {
			vc = g.GetComponent<VariableController> ();
			vc.destroyVariable ();
			PV_ArrVariable.Remove (g);
		}
		arrRemove.Clear ();
		arrRemove = null;
	}

	///
	/// パソコン終了
	///
	public void terminateComputer()
	{
		// 結果によって判定
		if (!PV_CodeController.GL_ProgramResult) {
			// A failed result adds a try, so tapTutorButton switches to the second tutorial item
			// next time; success resets it to 0.
			PV_TryCount++;
		} else {
			PV_TryCount = 0;
		}
		// ソースプログラムの削除
		PV_CodeController.removeSource();
		GI_ComputerPanel.gameObject.SetActive (false);
		GI_TutorialButton.gameObject.SetActive (true);
		// The tutorial button is shown again but loses its listener; startTutorial adds a new one.
		GI_TutorialButton.onClick.RemoveListener(tapTutorButton);
		PV_ComputerFlag = false;
		// VALUE、A〜Dを消す
		List<GameObject> arrRemove = new List<GameObject> ();
		VariableController vc;
		foreach (GameObject go in PV_ArrVariable) {
			vc = go.GetComponent<VariableController> ();
			switch (vc.GL_Name) {
			// Here A to D are removed as well as VALUE, while finishSubProgram removes only VALUE
			// and D.
			case "VALUE":case "A":case "B":case "C":case "D":
				arrRemove.Add (go);
				break;
			}
		}
		foreach (GameObject g in arrRemove) {
			vc = g.GetComponent<VariableController> ();
			vc.destroyVariable ();
			PV_ArrVariable.Remove (g);
		}
		arrRemove.Clear ();
		arrRemove = null;

		// コードボタンを移動：コードのデータがあるか
		if (PV_CodeController.GL_MaxSubID > PV_CodeController.GL_ClearSubID) {
			appearCodePanelButton ();
		} else {
			hideCodePanelButton ();
		}
		// GameManager gets the program result before the panels close and the tutorial is reported
		// finished.
		PV_GameManager.terminateComputer(PV_CodeController.GL_ProgramResult);
		GI_TutorialPanel.gameObject.SetActive (false);
		GI_ButtonPanel.gameObject.SetActive (true);
		// finish
		PV_GameManager.finishTutorial ();
	}

	///
	/// 取得した内容を表示させるための処理
	///
	public void createGetText(GameObject target, string text)
	{
		// The text object is instantiated without a parent and given this object's Canvas, the
		// target and the text to show.
		GameObject getTextObj = (GameObject)Instantiate (GI_GetTextPrefab);
		ItemGetTextController getTextCon = getTextObj.GetComponent<ItemGetTextController> ();
		getTextCon.startGetText(this.gameObject.GetComponent<Canvas>(), target, text);
	}

	///
	/// 変数の更新
	///
	public void updateVariableInt(string name, int value)
	{
		// Only the first tracked panel whose name matches is updated; if none matches, nothing
		// changes.
		foreach (GameObject go in PV_ArrVariable) {
			VariableController vc = go.GetComponent<VariableController> ();
			if (vc.GL_Name.Equals (name)) {
				vc.updateValueInt (value);
				return;
			}
		}
	}

	/// <summary>
	/// Same lookup as updateVariableInt, but the value is set through updateValueBool.
	/// </summary>
	public void updateVariableBool(string name, bool value)
	{
		foreach (GameObject go in PV_ArrVariable) {
			VariableController vc = go.GetComponent<VariableController> ();
			if (vc.GL_Name.Equals (name)) {
				vc.updateValueBool (value);
				return;
			}
		}
	}

	///
	/// 全ての変数パネルを削除
	///
	public void removeAllVariable()
	{
		// Each tracked panel is removed through its VariableController. The list is then set to
		// null, so updateVariableInt, showGetVariable and the other list users must not run after
		// this.
		VariableController vc;
		foreach (GameObject go in PV_ArrVariable) {
			vc = go.GetComponent<VariableController> ();
			vc.destroyVariable ();
		}
		PV_ArrVariable.Clear ();
		PV_ArrVariable = null;
	}
}
