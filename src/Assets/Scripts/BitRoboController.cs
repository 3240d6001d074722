/*
 * Moves the robot through a CharacterController. While it runs, it goes forward along its facing,
 * and the vertical speed carries over between frames, so jumps and falls build up under gravity.
 * startMove and stopMove only set flags that Update reads; a freeze makes Update return early,
 * which stops gravity too. Trigger contacts are handled in a fixed order: a ball or the dead zone
 * fails the run, tagged lines call the GameManager, items go to their ItemController, and anything
 * else becomes a floor event.
 */
using UnityEngine;

public class BitRoboController : MonoBehaviour {
	// 走る距離の基準：GI_SpeedNormal秒でこの距離を走る（小さいほど速い）
	private const float DEF_RUN_DISTANCE = 400.0f;

	private const string DEF_TAG_ROUND = "ROUND-LINE";		// ランモードの周回ライン
	private const string DEF_TAG_CAMERA_VERT = "CAMERA-VERT";	// カメラを縦向きにする目印
	private const string DEF_TAG_DEAD_ZONE = "DEAD-ZONE";		// 落下したら失敗

	public float	GI_SpeedNormal = 40.0f;	// 走る速さ（小さいほど速い）
	public float	GI_JumpSpeed = 12.0f;	// ジャンプ時の初速
	public float	GI_Gravity = 30.0f;		// 重力

	private GameManager			PV_GameManager;
	private CharacterController	PV_BitRoboCC;
	private Vector3				PV_MoveDirection;
	private bool				PV_IsMove;
	private bool				PV_IsFreeze;
	private bool				PV_JumpEnable = true;

	void Start () {
		GameObject gm = GameObject.Find("GameManager");
		if (gm != null) {
			PV_GameManager = gm.GetComponent<GameManager>();
		}
		PV_BitRoboCC = GetComponent<CharacterController>();
	}

	void Update () {
		if (PV_BitRoboCC == null || PV_IsFreeze) {
			return;
		}
		float speedY = PV_MoveDirection.y;
		if (PV_IsMove) {
			// Mathf.Max keeps the divisor at 1 or more, so a GI_SpeedNormal of 0 or below gives
			// the top speed of 400 units per second instead of dividing by zero.
			PV_MoveDirection = transform.forward * (DEF_RUN_DISTANCE / Mathf.Max(GI_SpeedNormal, 1.0f));
		} else {
			PV_MoveDirection = Vector3.zero;
		}
		PV_MoveDirection.y = speedY;

		if (PV_BitRoboCC.isGrounded) {
			// Landing clears the built-up fall speed. Gravity is still subtracted below, so a
			// grounded robot keeps pressing down by GI_Gravity × deltaTime each frame.
			PV_MoveDirection.y = 0;
			setJumpAnime(false);
			// タップでジャンプ
			if (PV_IsMove && PV_JumpEnable && Input.GetMouseButtonDown(0)) {
				PV_MoveDirection.y = GI_JumpSpeed;
				setJumpAnime(true);
				SoundPlayer.playSE(SoundType.BitRoboJump);
			}
		}
		// With the defaults, a jump starting at 12 loses 30 per second and peaks after 12 / 30 =
		// 0.4 s.
		PV_MoveDirection.y -= GI_Gravity * Time.deltaTime;

		PV_BitRoboCC.Move(PV_MoveDirection * Time.deltaTime);
	}

	//============================================================
	// 走る／止まる（freeze:重力も止めてその場に固定）
	//============================================================
	public void startMove()
	{
		PV_IsMove = true;
		PV_IsFreeze = false;
	}

	public void stopMove(bool freeze)
	{
		PV_IsMove = false;
		PV_IsFreeze = freeze;
	}

	public void disableBitroboJump()
	{
		PV_JumpEnable = false;
	}

	public void enableBitroboJump()
	{
		PV_JumpEnable = true;
	}

	//============================================================
	// アニメーション
	//============================================================
	public void setRunAnimeStatus(BR_RUN_TYPE type, bool run)
	{
		Animator anim = GetComponent<Animator>();
		anim.SetInteger("RunType", (int)type);
		anim.SetBool("Run", run);
	}

	public void triggerPoseAction(BR_POSE_TYPE pose)
	{
		Animator anim = GetComponent<Animator>();
		anim.SetInteger("Pose", (int)pose);
		anim.SetTrigger("PoseAction");
	}

	public void setJumpAnime(bool jump)
	{
		GetComponent<Animator>().SetBool("Jump", jump);
	}

	//============================================================
	// 接触判定
	//============================================================
	void OnTriggerEnter(Collider other)
	{
		if (PV_GameManager == null) {
			return;
		}
		GameObject target = other.gameObject;

		BitBallController ball = target.GetComponent<BitBallController>();

		// 走っていない時は失敗しない（二重のゲームオーバーを防ぐ）
		bool miss = ball != null || target.tag == DEF_TAG_DEAD_ZONE;
		if (miss && PV_IsMove == false) {
			return;
		}

		// ビットボールに当たった
		if (ball != null) {
			ball.destroyBitBall();
			SoundPlayer.playSE(SoundType.BitRoboDamage);
			failed();
			return;
		}
		// Tags are checked before items, so a tagged object never reaches an ItemController or the
		// floor event check.
		switch (target.tag) {
		case DEF_TAG_ROUND:
			PV_GameManager.roundUp();
			return;
		case DEF_TAG_CAMERA_VERT:
			PV_GameManager.cameraVerticalPos();
			return;
		case DEF_TAG_DEAD_ZONE:
			failed();
			return;
		}
		// アイテムを取った
		ItemController item = target.GetComponentInParent<ItemController>();
		if (item != null) {
			item.collideBitRobo(target);
			return;
		}
		// 床のイベント
		PV_GameManager.triggerEventCheck(target);
	}

	private void failed()
	{
		// stopMove(false) runs before gameFailed, so PV_IsMove is already false when the
		// GameManager reacts, and gravity keeps acting on the stopped robot.
		setRunAnimeStatus(BR_RUN_TYPE.RUN_NORMAL, false);
		stopMove(false);
		PV_GameManager.gameFailed();
	}
}
