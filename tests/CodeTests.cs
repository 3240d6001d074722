// The computer floor's interpreter (CodeController): each line type, IF/WHILE with AND/OR, int and bool comparisons,
// literal and variable operands, function call and return, and the END result, over the shipped programs.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TryBitRun.Tests {
	public class CodeTests {
		// runs program SRC-00N-1 with the given variables; returns END's result and the number of steps taken
		static (bool result, int steps) Run(Game g, int stage, stVarData vars)
		{
			GameObject canvas = GameObject.Find("UICanvas");
			UIManager ui = canvas.GetComponent<UIManager>();
			CodeController code = canvas.GetComponent<CodeController>();
			// Variables are set before the computer starts so that the program reads them.
			GameObject.Find("GameManager").GetComponent<GameManager>().GL_VarData = vars;
			ui.startComputer(stage, 1);
			ui.checkTutorTextShowing();
			code.tapExecButton();
			int steps = 1;
			while (code.GI_StepButton.gameObject.activeSelf) {
				// The 100-step cap turns a program that never ends into a test failure instead of
				// a hang.
				Assert.True(steps < 100, "the program does not reach END");
				ui.checkTutorTextShowing();
				code.tapNextStepButton();
				steps++;
			}
			Assert.True(code.GI_TermButton.gameObject.activeSelf);
			g.Do("wait 0.1");
			return (code.GL_ProgramResult, steps);
		}

		static string Variable(string name)
		{
			foreach (VariableController v in Object.FindObjectsOfType<VariableController>())
				if (v.GL_Name == name) return v.GI_ValueText.text;
			return null;
		}

		static Game Stage() => new Game(m => m.setPrefsCurrentStage(5), "Stage0006").Do("wait 0.5");

		[Fact]
		public void IfElseTakesTheBranchOfAnIntComparison()
		{
			using Game g = Stage();
			// The true branch takes one step more than the false branch: 6 against 5.
			Assert.Equal((true, 6), Run(g, 1, new stVarData { star = 2 }));
			Assert.Equal((false, 5), Run(g, 1, new stVarData { star = 1 }));
		}

		[Fact]
		public void ArithmeticLinesAndAndNeedBothConditions()
		{
			using Game g = Stage();
			// VALUE = (1 + HEART) * 2 - STAR
			Assert.True(Run(g, 2, new stVarData { star = 1, heart = 2 }).result);
			Assert.Equal("VALUE = 5", Variable("VALUE"));
			Assert.False(Run(g, 2, new stVarData { star = 2, heart = 3 }).result);	// VALUE 6, STAR != 1
			Assert.False(Run(g, 2, new stVarData { star = 1, heart = 1 }).result);	// VALUE 3
		}

		[Fact]
		public void WhileLoopsAgainstAVariableAndOrTakesABool()
		{
			using Game g = Stage();
			(bool result, int steps) three = Run(g, 3, new stVarData { star = 3 });
			(bool result, int steps) none = Run(g, 3, new stVarData { star = 0, gem = true });
			Assert.True(three.result);
			Assert.True(none.result);
			// Each loop pass costs 4 steps, so STAR 3 runs three passes and takes 12 steps more
			// than STAR 0.
			Assert.Equal(none.steps + 3 * 4, three.steps);
			Assert.False(Run(g, 3, new stVarData { star = 1 }).result);
		}

		[Fact]
		public void ArgumentAComesFromTheGame()
		{
			using Game g = Stage();
			Assert.True(Run(g, 4, new stVarData { star = 2, a = 3 }).result);
			Assert.Equal("B = 5", Variable("B"));
			Assert.False(Run(g, 4, new stVarData { star = 2, a = 4 }).result);
		}

		[Fact]
		public void FunctionCallsReturnIntoTheirCaller()
		{
			using Game g = Stage();
			// B = twice(STAR); B = twice(B); B = B + twice(STAR)
			Assert.True(Run(g, 5, new stVarData { star = 1, coin = true, ring = true }).result);
			// With STAR 1, twice gives 2, then 4, then 4 + 2 = 6.
			Assert.Equal("B = 6", Variable("B"));
			Assert.False(Run(g, 5, new stVarData { star = 1, coin = true }).result);
			Assert.False(Run(g, 5, new stVarData { star = 2, coin = true, ring = true }).result);
		}
	}
}
