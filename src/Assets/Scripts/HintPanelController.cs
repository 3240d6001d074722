/*
 * Shows one localized hint per page, paging from 1 up to the highest cleared stage. setHintPage
 * stores the state and wires the buttons, and showPage refreshes the texts and hides the arrows at
 * either end. Closing hands the panel's GameObject back to the SceneBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintPanelController : MonoBehaviour {
	// ヒントの文字列（ページ番号＝ステージ番号）
	private const string DEF_HINT_CATEGORY = "HINT";
	private const string DEF_HINT_ITEM = "PAGE";

	public Text			GI_HintText;
	public Text			GI_PageText;
	public Button		GI_BackButton;
	public Button		GI_NextButton;
	public Button		GI_CloseButton;

	private SceneBase	PV_Manager;
	private int			PV_Page;
	private int			PV_MaxPage;

	void Start () {
	}

	void Update () {
	}

	//============================================================
	// ヒントの表示（クリアしたステージまでのヒントを読める）
	//============================================================
	public void setHintPage(int stage, int clearStage, SceneBase manager, bool maxflag)
	{
		PV_Manager = manager;
		// A clearStage of 0 still gives one page.
		PV_MaxPage = Mathf.Max(clearStage, 1);
		if (maxflag) {
			PV_Page = PV_MaxPage;
		} else {
			// For example, stage 5 with clearStage 3 opens page 3.
			PV_Page = Mathf.Clamp(stage, 1, PV_MaxPage);
		}
		GI_BackButton.onClick.AddListener(tapBackButton);
		GI_NextButton.onClick.AddListener(tapNextButton);
		GI_CloseButton.onClick.AddListener(tapCloseButton);
		showPage();
	}

	private void showPage()
	{
		GI_HintText.text = CommonLocalizer.getText(DEF_HINT_CATEGORY, DEF_HINT_ITEM, PV_Page);
		GI_PageText.text = PV_Page + " / " + PV_MaxPage;
		// The tap handlers do not check bounds. Hiding Back on page 1 and Next on the last page is
		// what keeps PV_Page within 1..PV_MaxPage.
		GI_BackButton.gameObject.SetActive(PV_Page > 1);
		GI_NextButton.gameObject.SetActive(PV_Page < PV_MaxPage);
	}

	private void tapBackButton()
	{
		SoundPlayer.playSE(SoundType.TutorPage);
		PV_Page--;
		showPage();
	}

	private void tapNextButton()
	{
		SoundPlayer.playSE(SoundType.TutorPage);
		PV_Page++;
		showPage();
	}

	//============================================================
	// 閉じる：パネルはシーンの管理側に渡す
	//============================================================
	public void tapCloseButton()
	{
		GI_CloseButton.onClick.RemoveListener(tapCloseButton);
		PV_Manager.closeHintPanel(gameObject);
	}
}
