/*
 * Puts the camera at one of the preset offsets and pitches indexed by CAMERA_POSITION, blending
 * from the pose it had when that position was requested. The two title positions are fixed points;
 * the others are offsets from BitRobo3D, scaled up in run mode. LateUpdate reapplies the result
 * every frame so the camera follows the robot. iTween drives the blend by calling SetValue. init
 * must run first, because stage positions do nothing while BitRobo3D is unset.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	// 位置ごとのカメラ：ステージではビットロボからの距離、タイトルでは固定位置
	private static readonly Vector3[] DEF_POSITION = {
		new Vector3(0f, 60f, -260f),		// POS_TITLE_START
		new Vector3(0f, 22f, -150f),		// POS_TITLE_FRONT
		new Vector3(0f, 6f, -20f),			// POS_TUTORIAL
		new Vector3(0f, 12f, -45f),			// POS_GAME_HORZ
		new Vector3(0f, 45f, -30f),			// POS_GAME_VERT
		new Vector3(0f, 30f, -35f),			// POS_WARN_ROTATE
		new Vector3(0f, 28f, -16f),			// POS_BRANCH
		new Vector3(0f, 5f, -12f),			// POS_GOAL1
		new Vector3(0f, 10f, -26f),			// POS_GOAL2
	};
	/// <summary>
	/// Pitch angles in degrees, in the same order as DEF_POSITION and the CAMERA_POSITION enum.
	/// </summary>
	private static readonly Vector3[] DEF_ANGLE = {
		new Vector3(10f, 0f, 0f),
		new Vector3(8f, 0f, 0f),
		new Vector3(12f, 0f, 0f),
		new Vector3(12f, 0f, 0f),
		new Vector3(55f, 0f, 0f),
		new Vector3(40f, 0f, 0f),
		new Vector3(60f, 0f, 0f),
		new Vector3(10f, 0f, 0f),
		new Vector3(15f, 0f, 0f),
	};
	// ランモードは速くなるので遠くから映す
	private const float DEF_RUN_DISTANCE = 1.3f;

	public bool					GL_AnimeCancel;		// true:移動中のアニメを止めてから次へ

	private bool				PV_IsStoryMode;
	private GameObject			PV_BitRobo3D;
	private CAMERA_POSITION		PV_Position;
	private Vector3				PV_FromPosition;
	private Quaternion			PV_FromRotation;
	/// <summary>
	/// Because this starts at 1 and PV_Position defaults to POS_TITLE_START, the camera sits at the
	/// first preset before any setPosition call.
	/// </summary>
	private float				PV_Blend = 1f;

	void Start () {
	}

	// ビットロボが動いた後に追う
	void LateUpdate () {
		setCamera();
	}

	public void init(PlayerPrefsManager prefman)
	{
		PV_IsStoryMode = prefman.GL_IsStoryMode;
		PV_BitRobo3D = GameObject.Find("BitRobo3D");
	}

	public void setPosition(CAMERA_POSITION pos, bool anime, float time)
	{
		setPosition(pos, anime, time, CAMERA_EASETYPE.TYPE_EASEINOUT);
	}

	public void setPosition(CAMERA_POSITION pos, bool anime, float time, CAMERA_EASETYPE ease)
	{
		if (GL_AnimeCancel) {
			iTween.Stop(gameObject);
		}
		PV_Position = pos;
		// The start pose is frozen here, while a stage target can keep moving with the robot
		// during the blend.
		PV_FromPosition = transform.position;
		PV_FromRotation = transform.rotation;
		if (anime == false || time <= 0f) {
			SetValue(1f);
			return;
		}
		iTween.EaseType type = iTween.EaseType.linear;
		switch (ease) {
		case CAMERA_EASETYPE.TYPE_EASEIN:
			type = iTween.EaseType.easeInQuad;
			break;
		case CAMERA_EASETYPE.TYPE_EASEOUT:
			type = iTween.EaseType.easeOutQuad;
			break;
		case CAMERA_EASETYPE.TYPE_EASEINOUT:
			type = iTween.EaseType.easeInOutQuad;
			break;
		}
		// Reset now so that a LateUpdate running before the first tween update does not snap the
		// camera to the target.
		PV_Blend = 0f;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", type, "onupdate", "SetValue"));
	}

	private void SetValue(float blend)
	{
		PV_Blend = blend;
		setCamera();
	}

	// 目標位置へ移動（ステージではビットロボを追う）
	private void setCamera()
	{
		int idx = (int)PV_Position;
		Vector3 target = DEF_POSITION[idx];
		if (PV_Position != CAMERA_POSITION.POS_TITLE_START && PV_Position != CAMERA_POSITION.POS_TITLE_FRONT) {
			if (PV_BitRobo3D == null) {
				return;
			}
			if (PV_IsStoryMode == false) {
				// For example, POS_GAME_HORZ (0, 12, -45) becomes (0, 15.6, -58.5) in run mode.
				target *= DEF_RUN_DISTANCE;
			}
			target += PV_BitRobo3D.transform.position;
		}
		transform.position = Vector3.Lerp(PV_FromPosition, target, PV_Blend);
		transform.rotation = Quaternion.Lerp(PV_FromRotation, Quaternion.Euler(DEF_ANGLE[idx]), PV_Blend);
	}
}
