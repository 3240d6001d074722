//============================================================================
// ★★★Note
// Title:   共通定数クラス
// Note:    各スクリプトで共有する列挙型・構造体と定数処理
//============================================================================

// イベントの種類
public enum EVENT_TYPE {
	HIT_FLOOR = 0,
	GOAL,
	BRANCH,
}

// アイテムの種類
public enum ITEM_TYPE {
	BITBALL = 0,
	STAR,
	HEART,
	COIN,
	RING,
	GEM,
	VAR_STAR,
	VAR_HEART,
	VAR_COIN,
	VAR_RING,
	VAR_GEM,
	VAR_LETTER,
	VAR_ARRLETTER,
}

// アイテムの生成方法（PREFAB:プレハブから生成 SCENE:シーンに配置済み）
public enum ITEM_CREATE {
	PREFAB = 0,
	SCENE,
}

// 音楽の種類
public enum MUSIC_TYPE {
	NONE = 0,
	TUTORIAL,
	GAME_NORMAL,
	GAME_SAD,
	GAME_CHASE,
}

// カメラの位置
public enum CAMERA_POSITION {
	/// <summary>
	/// These values index DEF_POSITION and DEF_ANGLE in CameraController, so this order must match
	/// theirs.
	/// </summary>
	POS_TITLE_START = 0,
	POS_TITLE_FRONT,
	POS_TUTORIAL,
	POS_GAME_HORZ,
	POS_GAME_VERT,
	POS_WARN_ROTATE,
	POS_BRANCH,
	POS_GOAL1,
	POS_GOAL2,
}

// カメラ移動のイージング
public enum CAMERA_EASETYPE {
	/// <summary>
	/// CameraController maps the other three values to quadratic iTween easing; this one stays
	/// linear.
	/// </summary>
	TYPE_LINEAR = 0,
	TYPE_EASEIN,
	TYPE_EASEOUT,
	TYPE_EASEINOUT,
}

// ビットロボの走り方
public enum BR_RUN_TYPE {
	/// <summary>
	/// Passed as an integer to the Animator's RunType parameter.
	/// </summary>
	RUN_NORMAL = 0,
	RUN_SKIP,
	RUN_SLOW,
}

// ビットロボのポーズ
public enum BR_POSE_TYPE {
	/// <summary>
	/// Passed as an integer to the Animator's Pose parameter.
	/// </summary>
	POSE_HELLO = 0,
	POSE_HAND_HIGH,
	POSE_HAND_LOW,
}

// 効果音（SoundPlayerの読込順）
public enum SoundType {
	SystemClick = 0,
	TutorPage,
	BitRoboJump,
	GetVariable,
	GetItem,
	ProgramStep,
	ProgramValue,
	ProgramOK,
	ProgramNG,
	FloorRotate,
	BitRoboDamage,
	GetFirstItem,
	HeadEffect,
}

// 特別な効果音
public enum RareSoundType {
	GameClear = 0,
	GameLose,
}

// 変数の型
public enum VAR_TYPE {
	INT = 0,
}

// 変数パネルの表示位置
public enum VAR_POS {
	LEFT_SIDE = 0,
	RIGHT_SIDE,
}

// 課金アイテム
public enum PURCHASE_TYPE {
	NO_PURCHASE = 0,
	ITEM_STAGE1 = 1,
	ITEM_STAGE2 = 2,
}

// レビューパネルを閉じた後の動作
public enum RATE_LATER {
	HOME = 0,
	RELOAD,
	NEXT,
}

// 保護者の認証の種類
public enum TYPE {
	/// <summary>
	/// ParentalManager uses the member name as the localized text key, so renaming a member changes
	/// which text is shown.
	/// </summary>
	APP_LINK = 0,
	RATE,
	PURCHASE,
}

// ゲーム中の変数
public struct stVarData {
	public int  star;
	public int  heart;
	public bool coin;
	public bool ring;
	public bool gem;
	public int  value;
	public int  a;
	public int  b;
	public int  c;
	public int  d;
}

public static class CommonConsts {

	//============================================================
	// アイテムの種類から変数名を返す
	//============================================================
	public static string getItemNameOfType(ITEM_TYPE type)
	{
		// A plain item and its VAR_ counterpart give the same variable name. BITBALL, VAR_LETTER,
		// VAR_ARRLETTER and any other value give an empty string.
		switch (type) {
		case ITEM_TYPE.STAR:
		case ITEM_TYPE.VAR_STAR:
			return CodeController.DEF_VAR_STAR;
		case ITEM_TYPE.HEART:
		case ITEM_TYPE.VAR_HEART:
			return CodeController.DEF_VAR_HEART;
		case ITEM_TYPE.COIN:
		case ITEM_TYPE.VAR_COIN:
			return CodeController.DEF_VAR_COIN;
		case ITEM_TYPE.RING:
		case ITEM_TYPE.VAR_RING:
			return CodeController.DEF_VAR_RING;
		case ITEM_TYPE.GEM:
		case ITEM_TYPE.VAR_GEM:
			return CodeController.DEF_VAR_GEM;
		default:
			return string.Empty;
		}
	}
}
