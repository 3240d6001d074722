/*
 * Number-input panel: a slider picks an integer, which a label shows, and the submit button passes
 * it to the UIManager and destroys the panel. Start resets the slider and label to 0, connects
 * both listeners and starts the looping arrow blink. GL_UIManager must be set before submit is
 * tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputNumController : MonoBehaviour {
	public Text       GI_NumberText;
	public Slider     GI_Slider;
	public Button     GI_SubmitButton;
	public Image      GI_ArrowLeft;
	public Image      GI_ArrowRight;

	[HideInInspector]
	public UIManager  GL_UIManager;
	[HideInInspector]
	public int        GL_SelectedNumber; 
	// Use this for initialization
	void Start () {
		GI_Slider.value = 0;
		GI_NumberText.text = "0";
		GI_SubmitButton.onClick.AddListener( tapSubmitButton );
		GI_Slider.onValueChanged.AddListener( updateSliderNumber );
		
		startBlinkArrow();
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void startBlinkArrow() {
		// Alpha goes 1 to 0 over 1 s after a 0.2 s delay and back, looping; iTween calls SetValue
		// by name.
		iTween.ValueTo( base.gameObject, iTween.Hash( "from", 1.0f, "to", 0f, 
		                                         "delay", 0.2f, 
		                                         "time", 1.0f, "easeType", iTween.EaseType.easeInQuad,
		                                         "onupdate", "SetValue", "loopType", iTween.LoopType.pingPong ) );
	}
	                              
	private void SetValue(float alpha) {
		// The left arrow's color with the new alpha goes to both arrows, so the right arrow also
		// takes the left arrow's RGB.
		Color c = GI_ArrowLeft.color;
		c.a  = alpha;
		GI_ArrowLeft.color = c;
		GI_ArrowRight.color = c;
	}

	private void updateSliderNumber( float value ) {
		// The cast truncates, so 3.7 becomes 3.
		GL_SelectedNumber = (int)value;
		GI_NumberText.text = GL_SelectedNumber.ToString();
	}

	//送信ボタン
	private void tapSubmitButton() {
		// Removing the listeners first keeps a second tap in the 0.2 s before destruction from
		// submitting again.
		GI_SubmitButton.onClick.RemoveAllListeners();
		GL_UIManager.finishArgumentInput( GL_SelectedNumber );
		destroySelf();
	}

	//自身のパネルを破棄する
	private void destroySelf() {
		GameObject.Destroy( base.gameObject, 0.2f );
	}

}
