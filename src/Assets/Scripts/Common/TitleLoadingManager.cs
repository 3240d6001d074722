/*
 * Runs the same loading sequence as the stage loader but always ends on TitleScene. It spins the
 * ball, initializes the localizer and the sound player with short waits between them, then starts
 * the async load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleLoadingManager : SceneBase  {
	public Image					GI_BitBall;

	// Use this for initialization
	void Start () {
		initSceneCommon();
		StartCoroutine("loadTitleScene");
	}
	
	// Update is called once per frame
	void Update () {

	}

	IEnumerator loadTitleScene() {

		iTween.RotateTo(GI_BitBall.gameObject, iTween.Hash(
			"z",			90,
			"isLocal",		true,
			"time", 		1f,
			"looptype",		iTween.LoopType.loop,
			"easetype",		iTween.EaseType.linear
		));
		yield return new WaitForSeconds (0.1f);
		CommonLocalizer.init();
		yield return new WaitForSeconds (0.1f);
		SoundPlayer.init();
		yield return new WaitForSeconds (0.1f);
		SceneManager.LoadSceneAsync("TitleScene");

		yield return new WaitForSeconds (0.5f);
	}
	
}
