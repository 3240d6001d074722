/*
 * A quiz gate: showPopup asks for the product of two numbers from 6 to 9. It puts the right answer
 * on a random button and neighbouring multiples on the rest. The right answer hides the target
 * button, and every answer or the close button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentalManager : MonoBehaviour {
	// 保護者の認証：かけ算の問題に正解したら対象のボタンを外す
	private const string DEF_PARENTAL_CATEGORY = "PARENTAL";

	public Text			GI_QuestionText;
	public Button[]		GI_AnswerButtons;
	public Button		GI_CloseButton;

	private Button		PV_Target;

	void Start () {
	}

	void Update () {
	}

	public void showPopup(Button target, TYPE type)
	{
		PV_Target = target;
		int num1 = Random.Range(6, 10);
		int num2 = Random.Range(6, 10);
		int answer = num1 * num2;
		GI_QuestionText.text = string.Format(CommonLocalizer.getText(DEF_PARENTAL_CATEGORY, type.ToString()), num1, num2);

		// 正解のボタンを選び、他は違う答えにする
		int correct = Random.Range(0, GI_AnswerButtons.Length);
		for (int i = 0; i < GI_AnswerButtons.Length; i++) {
			Button btn = GI_AnswerButtons[i];
			// With num1 7, num2 8, four buttons and correct at 1, the labels are 49, 56, 63 and
			// 70.
			int value = answer + (i - correct) * num1;
			btn.GetComponentInChildren<Text>().text = value.ToString();
			if (i == correct) {
				btn.onClick.AddListener(tapRightAnswer);
			} else {
				btn.onClick.AddListener(closePopup);
			}
		}
		GI_CloseButton.onClick.AddListener(closePopup);
		gameObject.SetActive(true);
	}

	private void tapRightAnswer()
	{
		// 保護者ボタンを隠し、下のボタンを使えるようにする
		PV_Target.gameObject.SetActive(false);
		closePopup();
	}

	private void closePopup()
	{
		SoundPlayer.playSE(SoundType.SystemClick);
		Destroy(gameObject);
	}
}
