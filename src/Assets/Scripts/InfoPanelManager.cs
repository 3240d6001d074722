/*
 * Manages one info popup: fading it in and out, wiring its buttons, and passing control to other
 * popups. showPopup() activates the object, adds listeners the first time only, loads slider or
 * text values, then fades in with appearPanel(). Buttons that go through tapMenuButton() work only
 * while PV_ButtonEnable is true, which is from the end of the fade-in until the next close. Going
 * to another canvas hides this popup and calls showPopup() on that canvas's InfoPanelManager,
 * passing the same PlayerPrefsManager along.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelManager : MonoBehaviour {
	private const float DEF_FADE_INTERVAL = 0.01f;
	private const float DEF_FADEALPHA_PERFRAME = 0.04f;

	public bool GI_IsMenu = false;
	public bool GI_IsCloseOnly = false;
	public bool GI_IsSetting = false;
	public bool GI_IsScore = false;
	public bool GI_IsTransact = false;
	public bool GI_UseReturnButton = false;
	public bool GI_UseHomeButton = true;

	public Canvas GI_MenuCanvas = null;
	public Canvas GI_ScoreCanvas = null;
	public Canvas GI_LisenceCanvas = null;
	public Canvas GI_PrivacyCanvas = null;
	public Canvas GI_CopyrightCanvas = null;
	public Canvas GI_TransactionsCanvas = null;
	public Canvas GI_AnnotationCanvas = null;
	public Button GI_AnimetionOnButton = null;
	public Button GI_AnimetionOffButton = null;
	public GameObject GI_ParentalCanvasPrefab = null;

	private PlayerPrefsManager PV_PlayerPrefsMan = null;
	private bool PV_isInit = false;
	private bool PV_ButtonEnable = false;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Stopping hidePanel here matters: a close still running from an earlier tap would otherwise
	/// deactivate the object after it was reopened. Stopping by name works because hidePanel is
	/// always started by name too.
	/// </summary>
	public void showPopup(PlayerPrefsManager prefman) {
		this.PV_PlayerPrefsMan = prefman;

		this.PV_ButtonEnable = false;
		initPopupButton ();
		initValue ();
		StopCoroutine ("hidePanel");
		StartCoroutine ("appearPanel");
	}

	//ポップアップボタン初期化
	private void initPopupButton() {
		// The object has to be active before StartCoroutine, and the popup may have been
		// deactivated by hidePanel.
		gameObject.SetActive ( true );

		Button home = transform.Find ("Panel/HomeButton").GetComponent<Button> ();
		// Home button visibility is refreshed on every call, but the listeners below are added
		// once only. Re-adding them on each show would stack duplicates, so a tap would run its
		// handler several times.
		if (GI_UseHomeButton == false) {
			home.gameObject.SetActive (false);
		}else{
			home.gameObject.SetActive (true);
		}
		if ( PV_isInit == true ) {
			return;
		}

		home.onClick.AddListener (tapHomeButton);


		if ( GI_IsMenu == true ) {
			Button annotation = transform.Find ("Panel/MenuPanel/AnnotationButton").GetComponent<Button> ();
			Button rateButton = transform.Find ("Panel/MenuPanel/RateButton").GetComponent<Button> ();
			Button lisenceButton = transform.Find ("Panel/MenuPanel/LisenceButton").GetComponent<Button> ();
			Button privacyButton = transform.Find ("Panel/MenuPanel/PrivacyButton").GetComponent<Button> ();
			Button transactButton = transform.Find ("Panel/MenuPanel/TransactionsButton").GetComponent<Button> ();
			Button copyrightButton = transform.Find ("Panel/MenuPanel/CopyrightButton").GetComponent<Button> ();

			Button trybitButton = transform.Find ("Panel/MenuPanel/TrybitButton").GetComponent<Button> ();
			Button trybitlogicButton = transform.Find ("Panel/MenuPanel/TrybitLogicButton").GetComponent<Button> ();

			Button parentTrybitButton = transform.Find ("Panel/MenuPanel/ParentalTrybitButton").GetComponent<Button> ();
			Button parentLogicButton = transform.Find ("Panel/MenuPanel/ParentalLogicButton").GetComponent<Button> ();
			Button parentRateButton = transform.Find ("Panel/MenuPanel/ParentalRateButton").GetComponent<Button> ();

			// The parental buttons start hidden, yet their listeners are still attached.
			parentTrybitButton.gameObject.SetActive(false);
			parentLogicButton.gameObject.SetActive(false);
			parentRateButton.gameObject.SetActive(false);
			
			annotation.onClick.AddListener (tapAnnotationButton);
			rateButton.onClick.AddListener (tapRateButton);
			lisenceButton.onClick.AddListener (tapLisenceButton);
			privacyButton.onClick.AddListener (tapPrivacyButton);
			transactButton.onClick.AddListener (tapTransactionsButton);
			copyrightButton.onClick.AddListener (tapCopyrightButton);
			trybitButton.onClick.AddListener (tapTrybitButton);
			trybitlogicButton.onClick.AddListener (tapTrybitLogicButton);

			parentTrybitButton.onClick.AddListener (tapParentalTrybitButton);
			parentLogicButton.onClick.AddListener (tapParentalLogicButton);
			parentRateButton.onClick.AddListener (tapParentalRateButton);
		} else if ( GI_IsSetting == true ) {
			Slider bgmvolume = transform.Find ("Panel/MenuPanel/BgmSlider").GetComponent<Slider> ();
			Slider sevolume = transform.Find ("Panel/MenuPanel/SeSlider").GetComponent<Slider> ();

			bgmvolume.onValueChanged.AddListener (slideBgmVolume);
			sevolume.onValueChanged.AddListener (slideSeVolume);
		}
		PV_isInit = true;
	}

	private void initValue() {
		if ( GI_IsSetting == true ) {
			Slider bgmvolume = transform.Find ("Panel/MenuPanel/BgmSlider").GetComponent<Slider> ();
			Slider sevolume = transform.Find ("Panel/MenuPanel/SeSlider").GetComponent<Slider> ();

			// Setting a slider's value through the property can fire onValueChanged. The listeners
			// are already attached at this point, so they may write the same value back to the
			// prefs.
			bgmvolume.value = this.PV_PlayerPrefsMan.GL_AudioBgmVolume;
			sevolume.value = this.PV_PlayerPrefsMan.GL_AudioSeVolume;
		} else if ( GI_IsScore == true ) {

		} else if ( GI_IsTransact == true ) {
			Debug.Log(transform.name);
			TextLocalizer tlocal = transform.Find ("Panel/Scroll View/Viewport/Content/TransactText").GetComponent<TextLocalizer> ();
			// The text always restarts at page 1 each time the popup opens.
			tlocal.GI_Page = 1;

			tlocal.setTextFromFile ();
		}
	}

	//ポップアップ開始演出
	private System.Collections.IEnumerator appearPanel() {
		CanvasGroup cg = GetComponent<CanvasGroup> ();

		// The alpha is set to almost zero, and one frame passes before the scroll view is reset.
		cg.alpha = 0.01f;
		yield return null;

		//14.x以降で、いつまでもスクロールバー位置がおかしいのを戻す
		Transform tf = transform.Find ("Panel/Scroll View");
		if ( tf != null ) {
			ScrollRect sr = tf.GetComponent<ScrollRect> ();
			sr.StopMovement ();

			Transform contenttf = transform.Find ("Panel/Scroll View/Viewport/Content");
			Vector3 pos = contenttf.transform.localPosition;
			// Only y and z are reset. This puts the scroll content back at its top, and the
			// existing horizontal offset is kept.
			pos.y = 0.0f;
			pos.z = 0.0f;
			contenttf.transform.localPosition = pos;

		}

		// With a step of 0.04, alpha takes about 26 values from 0 up to about 0.96. Each
		// WaitForSeconds lasts at least one frame, so the fade takes at least about 26 frames.
		for (float i = 0.0f; i <= 1.0f; i += DEF_FADEALPHA_PERFRAME) {
			cg.alpha = i;
			yield return new WaitForSeconds (DEF_FADE_INTERVAL);
		}

		cg.alpha = 1.0f;
		// Touches and the buttons are enabled only once the popup is fully opaque. This stops a
		// tap from landing while the fade is still running.
		cg.blocksRaycasts = true;
		this.PV_ButtonEnable = true;
	}

	//ポップアップ終了演出
	private System.Collections.IEnumerator hidePanel() {
		// Input is blocked before the fade starts, so nothing can be tapped while the popup
		// closes.
		this.PV_ButtonEnable = false;
		CanvasGroup cg = GetComponent<CanvasGroup> ();
		cg.blocksRaycasts = false;

		cg.alpha = 1.0f;
		for (float i = 1.0f; i > 0.0f; i -= DEF_FADEALPHA_PERFRAME) {
			cg.alpha = i;
			yield return new WaitForSeconds (DEF_FADE_INTERVAL);
		}

		cg.alpha = 0.0f;
		// After the popup becomes fully transparent there is an extra 0.3 s pause before
		// deactivation. Calling showPopup during this pause cancels the deactivation.
		yield return new WaitForSeconds (0.3f);

		gameObject.SetActive ( false );
	}

	/// <summary>
	/// ホームボタンが押されたときの処理.
	/// </summary>
	public void tapHomeButton() {
		// Menu and close-only popups just close; the PV_ButtonEnable gate is not checked on this
		// path. Any other popup goes back through tapMenuButton to GI_MenuCanvas, which needs the
		// gate to be open. If GI_MenuCanvas is null, the popup only closes.
		if ( GI_IsMenu == true || GI_IsCloseOnly == true ) {
			StartCoroutine ("hidePanel");
		} else {
			tapMenuButton( GI_MenuCanvas );
		}
	}


	private void tapAnnotationButton() {
		this.tapMenuButton (GI_AnnotationCanvas);
	}

	private void tapLisenceButton() {
		this.tapMenuButton (GI_LisenceCanvas);
	}

	private void tapPrivacyButton() {
		this.tapMenuButton (GI_PrivacyCanvas);
	}

	private void tapTransactionsButton() {
		this.tapMenuButton (GI_TransactionsCanvas);
	}

	private void tapCopyrightButton() {
		this.tapMenuButton (GI_CopyrightCanvas);
	}


	private void slideSeVolume(float value) {
		this.PV_PlayerPrefsMan.setPrefsSeSetting( value );
		// Volume and switch are read back from the prefs manager after the store, not taken from
		// the raw slider value.
		SoundPlayer.setSEVolume (PV_PlayerPrefsMan.GL_AudioSeVolume);
		SoundPlayer.setSEEnabled (PV_PlayerPrefsMan.GL_AudioSeSwitch);
	}

	private void slideBgmVolume(float value) {
		// Only the stored setting changes here; no SoundPlayer call is made for BGM.
		this.PV_PlayerPrefsMan.setPrefsBgmSetting ( value );
	}


	private void tapTrybitButton() {
		// The app-store page opens directly, without the parental gate.
		Application.OpenURL ("market://details?id=jp.syvoto.smartapp.trybit");
	}

	private void tapTrybitLogicButton() {
		Application.OpenURL ("market://details?id=jp.syvoto.smartapp.trybitlogic");
	}

	private void tapRateButton() {
		Application.OpenURL ("market://details?id=jp.syvoto.smartapp.trybitrun");
	}

	private void tapParentalTrybitButton() {
		// Each tap makes a new instance of the parental prefab. The button and TYPE passed in tell
		// ParentalManager which action it is confirming.
		GameObject clone = UnityEngine.Object.Instantiate (GI_ParentalCanvasPrefab)as GameObject;
		ParentalManager parent = clone.GetComponent<ParentalManager>();

		Button bt = transform.Find ("Panel/MenuPanel/ParentalTrybitButton").GetComponent<Button> ();
		parent.showPopup( bt, TYPE.APP_LINK );
	}
	
	private void tapParentalLogicButton() {
		GameObject clone = UnityEngine.Object.Instantiate (GI_ParentalCanvasPrefab)as GameObject;
		ParentalManager parent = clone.GetComponent<ParentalManager>();
		
		Button bt = transform.Find ("Panel/MenuPanel/ParentalLogicButton").GetComponent<Button> ();
		parent.showPopup( bt, TYPE.APP_LINK );
	}
	
	private void tapParentalRateButton() {
		GameObject clone = UnityEngine.Object.Instantiate (GI_ParentalCanvasPrefab)as GameObject;
		ParentalManager parent = clone.GetComponent<ParentalManager>();
		
		Button bt = transform.Find ("Panel/MenuPanel/ParentalRateButton").GetComponent<Button> ();
		parent.showPopup( bt, TYPE.RATE );
	}


	/// <summary>
	/// The target canvas must carry an InfoPanelManager. The current popup starts closing at the
	/// same time as the target starts opening, so the two fades overlap.
	/// </summary>
	private void tapMenuButton(Canvas target) {
		if ( this.PV_ButtonEnable == false ) {
			//ボタン無効
			return;
		}
		//無効ボタン
		this.PV_ButtonEnable = false;

		//このポップアップを閉じる
		StartCoroutine ("hidePanel");

		//メニューの場合は、メニューを開く
		if ( target != null ) {
			InfoPanelManager manager = target.GetComponent<InfoPanelManager> ();
			manager.showPopup( PV_PlayerPrefsMan );
		}
	}
}
