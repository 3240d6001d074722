/*
 * Turns pointer input on a stage button into calls on TitleManager. Pressing reports the stage.
 * Dragging past PV_SwipeDistance swipes at once in the dominant direction, with false as the flag.
 * On release, a shorter move over 40% of the threshold swipes with true, and anything smaller
 * selects the stage. PV_IsCallBack limits each gesture to a single resolving call. initSelector
 * must run before any events arrive, because the fields it sets are used by every handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StageSelector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	
	private const float DEF_SWIPE_DISTANCE = 80.0f;

	private Button PV_MyButton = null;
	private Image PV_MyImage = null;
	private TitleManager PV_TitleManager = null;
	private int PV_MyStage = 0;
	private bool PV_MyMode = false;	//false :STORY mode, true :CHALLENGE mode
	private bool PV_Enable = false;
	private float PV_SwipeDistance = 0.0f;
	private bool PV_IsCallBack = false;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void initSelector( TitleManager man, bool mode, int stage, bool enable ) {
		// The threshold scales with screen width against 1920. A 1080-wide screen gives 1080/1920
		// × 80 = 45 px, so the release threshold is 18 px.
		PV_SwipeDistance = ( (Screen.width)/1920.0f ) * DEF_SWIPE_DISTANCE;

		PV_MyButton = this.gameObject.GetComponent<Button> ();
		PV_MyImage = this.gameObject.GetComponent<Image> ();
		PV_TitleManager = man;
		PV_MyMode = mode;
		PV_MyStage = stage;

		this.setEnable ( enable );
	}

	public void setEnable(bool enable) {
		this.PV_Enable = enable;
		this.PV_MyButton.interactable = PV_Enable;
		// Turning off raycastTarget stops pointer events from reaching this object at all, not
		// just the button click.
		this.PV_MyImage.raycastTarget = PV_Enable;
	}

	public void OnPointerDown(PointerEventData posdata) {
		Debug.Log (PV_MyStage);
		PV_IsCallBack = false;
		PV_TitleManager.swipePointerDown ( PV_MyStage );
	}

	public void OnPointerUp(PointerEventData posdata) {
		// A tap with no drag still resolves here as a selection. When a drag also ends,
		// PV_IsCallBack stops a second call.
		OnEndDrag (posdata);
	}

	public void OnBeginDrag(PointerEventData posdata) {
		PV_IsCallBack = false;
	}

	public void OnDrag(PointerEventData posdata) {
		if ( PV_IsCallBack ) {
			return;
		}

		float dist = Vector3.Distance (posdata.pressPosition, posdata.position);
		if (dist > PV_SwipeDistance) {
			//指定距離以上の場合は即時処理
			float moveX = posdata.position.x - posdata.pressPosition.x;
			float moveY = posdata.position.y - posdata.pressPosition.y;

			// On a tie, the Y branch is taken. When moveY is exactly 0 there, the result is up.
			// Example: a move of (-50, 20) has a distance of about 53.9, which is over 45, so the
			// result is swipeMoveLeft.
			if ( Mathf.Abs(moveX) > Mathf.Abs(moveY) ) {
				//X方向優先
				if ( moveX < 0 ) {
					PV_TitleManager.swipeMoveLeft( PV_MyStage, false );
				} else {
					PV_TitleManager.swipeMoveRight( PV_MyStage, false );
				}
			} else {
				//Y方向優先
				if ( moveY < 0 ) {
					PV_TitleManager.swipeMoveDown( PV_MyStage, false );
				} else {
					PV_TitleManager.swipeMoveUp( PV_MyStage, false );
				}
			}
			PV_IsCallBack = true;
		}
	}

	public void OnEndDrag(PointerEventData posdata) {
		if ( PV_IsCallBack == false ) {
			//指定距離未満の場合で、内部距離の40%がクリックされた場合は、強制的に移動
			float dist = Vector3.Distance (posdata.pressPosition, posdata.position);

			if (dist > PV_SwipeDistance * 0.4f) {
				float moveX = posdata.position.x - posdata.pressPosition.x;
				float moveY = posdata.position.y - posdata.pressPosition.y;
				
				if ( Mathf.Abs(moveX) > Mathf.Abs(moveY) ) {
					//X方向優先
					if ( moveX < 0 ) {
						PV_TitleManager.swipeMoveLeft( PV_MyStage, true );
					} else {
						PV_TitleManager.swipeMoveRight( PV_MyStage, true );
					}
				} else {
					//Y方向優先
					if ( moveY < 0 ) {
						PV_TitleManager.swipeMoveDown( PV_MyStage, true );
					} else {
						PV_TitleManager.swipeMoveUp( PV_MyStage, true );
					}
				}
				PV_IsCallBack = true;
			} else {
				//指定距離未満の場合は現ステージ選択
				PV_TitleManager.swipeStageSelect( PV_MyStage );
				PV_IsCallBack = true;
			}
		}
	}
}
