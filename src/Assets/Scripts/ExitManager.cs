using UnityEngine;

// ★★★現在は、遊べるアプリには必ず必要。MOD必須。

public class ExitManager : SceneBase {

	// Use this for initialization
	void Start ()
	{
		Invoke("exitApp", 0.2f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	private void exitApp()
	{
		Debug.Log("exit");
		Application.Quit();
	}
}
