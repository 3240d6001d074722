/*
 * Runs the purchase screen: it slides its top and bottom panels in, picks a text page from the
 * saved purchase target and sets which purchase panels stay usable, then routes button taps.
 * Purchase buttons only set a flag. purchaseStage1 and purchaseStage2 are public and not hooked to
 * any button here; they write the unlock values and return to the title, and the flag decides
 * whether they show the restore message. Leaving always goes through backTitleScene, which slides
 * the panels out before loading the title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class PurchaseManager : SceneBase {

	public Canvas					GI_PurchaseCanvas;

	public Image					GI_BackgroundImage;
	public Text						GI_PageTitleText;
	public Text						GI_ContentText;
	public Text						GI_ItemText;

	public Button					GI_HomeButton;
	public Button					GI_TransactionsButton;

	public Button					GI_PurchaseButton1;
	public Button					GI_PurchaseButton2;
	
	public Button					GI_ParentalButton1;
	public Button					GI_ParentalButton2;
	
	public GameObject				GI_ParentalCanvasPrefab;
	public GameObject				GI_TransactionsCanvas;
	public GameObject				GI_PurchasePanel1;
	public GameObject				GI_PurchasePanel2;

	int								PV_Page;
	/// <summary>
	/// Set by a purchase button tap. If it is still false when purchaseStage1 or purchaseStage2
	/// runs, no tap came first in this scene, so the restore message is shown.
	/// </summary>
	bool							PV_IsPurchaseClick;

	// Use this for initialization
	void Start () {
		initSceneCommon();
		CommonLocalizer.init();
		SoundPlayer.init();
		
		PV_IsPurchaseClick = false;

		GameObject topPanel = GameObject.Find("PurchaseCanvas/Panel/TopPanel");
		GameObject bottomPanel = GameObject.Find("PurchaseCanvas/Panel/BottomPanel");
		// The panels start 1080 units off the top and bottom so appearPanel can slide them in to
		// 0.
		topPanel.transform.localPosition = new Vector3(0f,1080f,0f);
		bottomPanel.transform.localPosition = new Vector3(0f,-1080f,0f);

		// The parental buttons start hidden, and nothing in this class shows them again.
		GI_ParentalButton1.gameObject.SetActive(false);
		GI_ParentalButton2.gameObject.SetActive(false);

		GI_HomeButton.onClick.AddListener(tapHomeButton);
		GI_TransactionsButton.onClick.AddListener(tapLisenceButton);
		GI_PurchaseButton1.onClick.AddListener(tapPurchaseButton);
		GI_PurchaseButton2.onClick.AddListener(tapPurchaseButton);
		GI_ParentalButton1.onClick.AddListener(tapParentalButton1);
		GI_ParentalButton2.onClick.AddListener(tapParentalButton2);

		TextLocalizer cPageTitle = GI_PageTitleText.GetComponent<TextLocalizer>();
		TextLocalizer cContent = GI_ContentText.GetComponent<TextLocalizer>();
		PV_Page = 0;
		Debug.Log(PlayerPrefsManager.GL_PurchaseTarget);
		// NO_PURCHASE shows page 0 and disables the second panel's buttons. ITEM_STAGE1 shows page
		// 1, hides the first panel and moves the second to world x 0. ITEM_STAGE2 shows page 2,
		// does the same, and also disables the second panel's buttons. Any other value shows page
		// 3.
		switch (PlayerPrefsManager.GL_PurchaseTarget)
		{
			case PURCHASE_TYPE.NO_PURCHASE:
				PV_Page = 0;
				GI_PurchasePanel2.GetComponentInChildren<Button>().interactable = false;
				GI_ParentalButton2.GetComponent<Button>().interactable = false;
				break;
			case PURCHASE_TYPE.ITEM_STAGE1:
				PV_Page = 1;
				GI_PurchasePanel1.gameObject.SetActive(false);
				Vector3 pos = GI_PurchasePanel2.transform.position;
				GI_PurchasePanel2.transform.position = new Vector3(0, pos.y, pos.z);
				break;
			case PURCHASE_TYPE.ITEM_STAGE2:
				PV_Page = 2;
				GI_PurchasePanel1.gameObject.SetActive(false);
				Vector3 pos2 = GI_PurchasePanel2.transform.position;
				GI_PurchasePanel2.transform.position = new Vector3(0, pos2.y, pos2.z);
				GI_PurchasePanel2.GetComponentInChildren<Button>().interactable = false;
				GI_ParentalButton2.GetComponent<Button>().interactable = false;
				break;
			default:
				PV_Page = 3;
				break;
		}
		// The page must be set on both text components before setTextString so that they render
		// the chosen page.
		cPageTitle.GI_Page = PV_Page;
		cContent.GI_Page = PV_Page;

		cPageTitle.setTextString();
		cContent.setTextString();
		
		appearPanel();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			// Escape closes the transactions panel through its own home handler when it is open;
			// otherwise it leaves for the title.
			if (GI_TransactionsCanvas.gameObject.activeSelf)
			{
				GI_TransactionsCanvas.GetComponent<InfoPanelManager>().tapHomeButton();
			}
			else
			{
				tapHomeButton();
			}
		}
	}

	private void tapHomeButton() {
		StartCoroutine("backTitleScene");
	}

	/// <summary>
	/// Pauses 0.3 s, then the panels slide out over 1 s, and the scene changes once that slide has
	/// had its full second.
	/// </summary>
	private IEnumerator backTitleScene() {
		Debug.Log("startCoroutine");
	    yield return new WaitForSeconds (0.3f);
		disappearPanel();
	    yield return new WaitForSeconds (1f);
		SceneManager.LoadScene("TitleScene");
	}

	/// <summary>
	/// Only records the tap; the unlock itself happens in purchaseStage1 or purchaseStage2.
	/// </summary>
	private void tapPurchaseButton() {
		PV_IsPurchaseClick = true;

	}

	private void tapLisenceButton() {

		GI_TransactionsCanvas.GetComponent<InfoPanelManager>().showPopup(GL_PlayerPrefsMan);

	}

	private void tapParentalButton1() {
		// Each tap creates a new parental popup and gives it the button that opened it.
		GameObject panel = Instantiate(GI_ParentalCanvasPrefab) as GameObject;
		ParentalManager instance = panel.GetComponent<ParentalManager>();
		instance.showPopup(GI_ParentalButton1, TYPE.PURCHASE);
	}

	private void tapParentalButton2() {
		GameObject panel = Instantiate(GI_ParentalCanvasPrefab) as GameObject;
		ParentalManager instance = panel.GetComponent<ParentalManager>();
		instance.showPopup(GI_ParentalButton2, TYPE.PURCHASE);
	}

	/// <summary>
	/// Passes 10 to setPrefsEnableStage and 3 to setPrefsRunModeEnable. If no purchase tap came
	/// first, it shows restore text page 0. The return to the title starts at once whether or not
	/// the dialog is answered, and its callback only logs.
	/// </summary>
	public void purchaseStage1() {
		PV_Page = 1;
		GL_PlayerPrefsMan.setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE1);
		GL_PlayerPrefsMan.setPrefsEnableStage(10);
		GL_PlayerPrefsMan.setPrefsRunModeEnable(3);
		if (PV_IsPurchaseClick == false)
		{
			string message = CommonLocalizer.getText("PURCHASE", "RESTORE",0);
			DialogManager.Instance.SetLabel("Yes", "No", "Close");
			DialogManager.Instance.ShowSubmitDialog(message, (result) => 
			{
				Debug.Log("submited!");
			});
		}
		StartCoroutine("backTitleScene");
	}

	/// <summary>
	/// Works like purchaseStage1, with values 15 and 5 and restore text page 1.
	/// </summary>
	public void purchaseStage2() {
		PV_Page = 2;
		GL_PlayerPrefsMan.setPrefsPurchaseTarget(PURCHASE_TYPE.ITEM_STAGE2);
		GL_PlayerPrefsMan.setPrefsEnableStage(15);
		GL_PlayerPrefsMan.setPrefsRunModeEnable(5);
		if (PV_IsPurchaseClick == false)
		{
			string message = CommonLocalizer.getText("PURCHASE", "RESTORE",1);
			DialogManager.Instance.SetLabel("Yes", "No", "Close");
			DialogManager.Instance.ShowSubmitDialog(message, (result) => 
			{
				Debug.Log("submited!");
			});
		}
		StartCoroutine("backTitleScene");
	}

	private void appearPanel() {
		GameObject topPanel = GameObject.Find("PurchaseCanvas/Panel/TopPanel");
		GameObject bottomPanel = GameObject.Find("PurchaseCanvas/Panel/BottomPanel");

		// Both panels move to local y 0 over 1 s after a 0.2 s delay; disappearPanel reverses this
		// with no delay.
		iTween.MoveTo(topPanel, iTween.Hash(
						"y",			0,
						"isLocal", 		true,
						"delay", 		0.2f,
						"time", 		1f,
						"easetype", 	iTween.EaseType.easeOutQuad
						));
		iTween.MoveTo(bottomPanel, iTween.Hash(
						"y",			0,
						"isLocal", 		true,
						"delay", 		0.2f,
						"time", 		1f,
						"easetype", 	iTween.EaseType.easeOutQuad
						));
	}

	private void disappearPanel() {
		GameObject topPanel = GameObject.Find("PurchaseCanvas/Panel/TopPanel");
		GameObject bottomPanel = GameObject.Find("PurchaseCanvas/Panel/BottomPanel");
		iTween.MoveTo(topPanel, iTween.Hash(
						"y",			1080,
						"isLocal", 		true,
						"time", 		1f,
						"easetype", 	iTween.EaseType.easeOutQuad
						));
		iTween.MoveTo(bottomPanel, iTween.Hash(
						"y",			-1080,
						"isLocal", 		true,
						"time", 		1f,
						"easetype", 	iTween.EaseType.easeOutQuad
						));
	}	
}
