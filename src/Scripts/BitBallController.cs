/*
 * Moves the object through its CharacterController. Each time it touches ground, it sets a
 * horizontal speed along its local x axis and an upward launch speed, so it keeps bouncing
 * forward. Gravity lowers the vertical speed every frame, and the object spins around z.
 * destroyBitBall spawns the effect, hides the object and schedules rebirthBitBall to show it again
 * after 10 seconds.
 */
using UnityEngine;

public class BitBallController : MonoBehaviour {
	public float	GI_SpeedNormal;		// 歩行速度
	public float	GI_RotateSpeed;		// 回転速度
	public float	GI_JumpSpeed;		// ジャンプ時の初速
	public float	GI_Gravity;			// 重力
	public GameObject GI_AttackEffect;

	private CharacterController PV_BitBallCC;
	private Vector3 PV_MoveDirection;

	private float PV_RotateZ;

	// Use this for initialization
	void Start () {
		PV_BitBallCC = this.gameObject.GetComponent<CharacterController>();
		PV_MoveDirection = new Vector3();
	}
	
	// Update is called once per frame
	void Update () {
		// Velocity is reset only while grounded; in the air the horizontal part stays fixed and
		// only y changes.
		if (PV_BitBallCC.isGrounded) {
			PV_MoveDirection = new Vector3(1.0f, 0.0f, 0.0f);

			// Uses the current rotation, including the z spin applied each frame, so the world
			// move direction follows the object's present orientation.
			PV_MoveDirection = this.gameObject.transform.TransformDirection(PV_MoveDirection);
			PV_MoveDirection *= GI_SpeedNormal;
			PV_MoveDirection.y = GI_JumpSpeed;
		}

		// Example: with GI_Gravity 20, the vertical speed drops by 20 units per second until the
		// next landing resets it.
		PV_MoveDirection.y -= GI_Gravity * Time.deltaTime;

		// Velocity times deltaTime gives this frame's displacement, keeping speed independent of
		// frame rate.
		PV_BitBallCC.Move(PV_MoveDirection * Time.deltaTime);

		this.gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, GI_RotateSpeed * Time.deltaTime));
	}
	
	public void destroyBitBall()
	{
		GameObject instance;
		// The effect is placed at the ball's position before the ball is hidden.
		instance = Instantiate(GI_AttackEffect) as GameObject;
		instance.transform.position = this.gameObject.transform.position;
		// ★★★ MOD 2014 Bitball Active状態の変更
		this.gameObject.SetActive(false);
		// The string must match the method name exactly, because Invoke finds the method by name.
		Invoke("rebirthBitBall", 10f);
	}
	
	private void rebirthBitBall()
	{
		// ★★★ MOD 2014 Bitball Active状態の変更
		this.gameObject.SetActive(true);
	}
}
