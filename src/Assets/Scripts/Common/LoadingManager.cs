/*
 * Shows a spinning ball while it initializes the localizer and sound player, then starts an async
 * load of the stage scene chosen from saved player state. Story mode picks a Stage00xx scene from
 * the current stage, and run mode picks a Stage10xx scene from the run-mode stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingManager : SceneBase  {

	public Image					GI_BitBall;

	void Start () {
		initSceneCommon();
		StartCoroutine("loadGameScene");
	}

	void Update () {
	}

	IEnumerator loadGameScene() {


		// Rotates the ball toward 90 degrees on local z over one second and repeats, so it keeps
		// turning while the coroutine waits.
		iTween.RotateTo(GI_BitBall.gameObject, iTween.Hash(
					"z",			90,
					"isLocal",		true,
					"time", 		1f,
					"looptype",		iTween.LoopType.loop,
					"easetype",		iTween.EaseType.linear
		));

		CommonLocalizer.init();
		// Each short wait suspends the coroutine so frames render between setup steps.
		yield return new WaitForSeconds (0.1f);
		SoundPlayer.init();
		yield return new WaitForSeconds (0.1f);
		bool isStory = GL_PlayerPrefsMan.GL_IsStoryMode;
		yield return new WaitForSeconds (0.1f);

		if (isStory == true)
		{
			// Stage n loads the scene numbered n+1 in four digits; for example, 4 gives Stage0005
			// and 12 gives Stage0013. Any value outside 0 to 14 loads Stage0015.
			switch (GL_PlayerPrefsMan.GL_CurrentStage)
			{
				case 0:
					SceneManager.LoadSceneAsync("Stage0001");
					break;
				case 1:
					SceneManager.LoadSceneAsync("Stage0002");
					break;
				case 2:
					SceneManager.LoadSceneAsync("Stage0003");
					break;
				case 3:
					SceneManager.LoadSceneAsync("Stage0004");
					break;
				case 4:
					SceneManager.LoadSceneAsync("Stage0005");
					break;
				case 5:
					SceneManager.LoadSceneAsync("Stage0006");
					break;
				case 6:
					SceneManager.LoadSceneAsync("Stage0007");
					break;
				case 7:
					SceneManager.LoadSceneAsync("Stage0008");
					break;
				case 8:
					SceneManager.LoadSceneAsync("Stage0009");
					break;
				case 9:
					SceneManager.LoadSceneAsync("Stage0010");
					break;
				case 10:
					SceneManager.LoadSceneAsync("Stage0011");
					break;
				case 11:
					SceneManager.LoadSceneAsync("Stage0012");
					break;
				case 12:
					SceneManager.LoadSceneAsync("Stage0013");
					break;
				case 13:
					SceneManager.LoadSceneAsync("Stage0014");
					break;
				case 14:
					SceneManager.LoadSceneAsync("Stage0015");
					break;
				default:
					SceneManager.LoadSceneAsync("Stage0015");
					break;
			}
		}
		else
		{
			// Values 0 to 3 load Stage1001 to Stage1004; any other value, including a negative
			// one, loads Stage1005.
			switch (GL_PlayerPrefsMan.GL_RunModeStage)
			{
				case 0:
					SceneManager.LoadSceneAsync("Stage1001");
					break;
				case 1:
					SceneManager.LoadSceneAsync("Stage1002");
					break;
				case 2:
					SceneManager.LoadSceneAsync("Stage1003");
					break;
				case 3:
					SceneManager.LoadSceneAsync("Stage1004");
					break;
				default:
					SceneManager.LoadSceneAsync("Stage1005");
					break;
			}
		}

		yield return new WaitForSeconds (0.5f);
	}
}
