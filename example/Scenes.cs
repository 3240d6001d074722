// The Unity Player's part: registers a builder for every scene name the game loads.
using UnityEngine.SceneManagement;

namespace TryBitRun.Example {
	public static class Scenes {
		public static void Register()
		{
			SceneManager.RegisterScene("TitleLoadingScene", 0, TitleScenes.BuildTitleLoading);
			SceneManager.RegisterScene("TitleScene", 1, TitleScenes.BuildTitle);
			SceneManager.RegisterScene("LoadingScene", 2, TitleScenes.BuildLoading);
			StageScenes.Register();
			SceneManager.RegisterScene("PurchaseScene", 23, TitleScenes.BuildPurchase);
			SceneManager.RegisterScene("ExitScene", 24, TitleScenes.BuildExit);
		}
	}
}
