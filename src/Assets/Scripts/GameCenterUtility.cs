/*
 * Wraps Unity's Social API. Auth starts sign-in and only logs the result. The other calls return
 * silently until the local user is authenticated, so anything sent before sign-in finishes is
 * dropped. Achievement and leaderboard IDs are a prefix plus a two-digit stage number.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GameCenterUtility {
	// 実績ID（ステージ番号を付ける）
	private const string DEF_ACHIEVEMENT_PREFIX = "jp.syvoto.trybitrun.stage";
	// リーダーボードID（ランモードのステージ番号を付ける）
	private const string DEF_LEADERBOARD_PREFIX = "jp.syvoto.trybitrun.run";

	//============================================================
	// サインイン
	//============================================================
	public static void Auth()
	{
		Social.localUser.Authenticate((success) => {
			Debug.Log("GameCenter Auth : " + success);
		});
	}

	//============================================================
	// 実績画面の表示
	//============================================================
	public static void ShowAchievementsUI()
	{
		if (Social.localUser.authenticated == false) {
			return;
		}
		Social.ShowAchievementsUI();
	}

	//============================================================
	// クリアしたステージの実績を送る
	//============================================================
	public static void ReportProgress(int stage)
	{
		if (Social.localUser.authenticated == false) {
			return;
		}
		// Stage 3 gives the suffix "03", and 100.0 reports the achievement as fully complete.
		Social.ReportProgress(DEF_ACHIEVEMENT_PREFIX + stage.ToString("D2"), 100.0, (success) => {
			Debug.Log("GameCenter ReportProgress : " + success);
		});
	}

	//============================================================
	// ランモードのハイスコアを送る（stageは0から）
	//============================================================
	public static void ReportHighScore(int stage, int score)
	{
		if (Social.localUser.authenticated == false) {
			return;
		}
		// The stage is counted from 0 here, so stage 0 goes to the leaderboard whose ID ends in
		// "01".
		Social.ReportScore(score, DEF_LEADERBOARD_PREFIX + (stage + 1).ToString("D2"), (success) => {
			Debug.Log("GameCenter ReportScore : " + success);
		});
	}
}
