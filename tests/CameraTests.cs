// CameraController: fixed places on the title, a kept distance from the robot in a stage.
using UnityEngine;
using Xunit;

namespace TryBitRun.Tests {
	public class CameraTests {
		/// <summary>
		/// Positions count as equal within 0.01 units, and the failure message shows both.
		/// </summary>
		static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

		[Fact]
		public void TitleIntroEndsInFrontAndTheStageCameraFollowsTheRobot()
		{
			using (Game g = new Game(m => { })) {
				g.Do("wait 3");
				Transform cam = Camera.main.transform;
				Near(new Vector3(0f, 22f, -150f), cam.position);
				Assert.True(Game.Find<CameraController>("Main Camera").GL_AnimeCancel);
			}
			using (Game g = StageTests.Run(new Game(m => m.setPrefsCurrentStage(5), "Stage0006"))) {
				Vector3 before = Game.Robot.transform.position;
				g.Do("wait 1");
				// The robot has moved within one second without any input being sent.
				Assert.NotEqual(before, Game.Robot.transform.position);
				Assert.Equal(true, Game.Robot.GetComponent<Animator>().parameters["Run"]);
				// POS_GAME_HORZ: behind and above the robot, wherever it runs
				Near(Game.Robot.transform.position + new Vector3(0f, 12f, -45f), Camera.main.transform.position);
			}
		}
	}
}
