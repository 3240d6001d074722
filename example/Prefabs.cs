// The Unity Player's part: the prefabs that the title and stage scenes share, built in code.
using UnityEngine;
using UnityEngine.UI;

namespace TryBitRun.Example {
	public static class Prefabs {
		// hint panel: HintPanelController with its text and page buttons
		public static GameObject HintPanel()
		{
			GameObject root = Kit.Prefab("HintPanel");
			root.AddComponent<Image>();
			Text hint = Kit.Label("HintText", root);
			Text page = Kit.Label("PageText", root);
			Button back = Kit.Btn("BackButton", root, "<");
			Button next = Kit.Btn("NextButton", root, ">");
			Button close = Kit.Btn("CloseButton", root, "x");
			HintPanelController c = root.AddComponent<HintPanelController>();
			c.GI_HintText = hint;
			c.GI_PageText = page;
			c.GI_BackButton = back;
			c.GI_NextButton = next;
			c.GI_CloseButton = close;
			return root;
		}

		// parental gate: ParentalManager with a question and three answers
		public static GameObject ParentalCanvas()
		{
			GameObject root = Kit.Prefab("ParentalCanvas");
			root.AddComponent<Canvas>();
			root.AddComponent<CanvasGroup>();
			Text question = Kit.Label("QuestionText", root);
			Button[] answers = new Button[3];
			for (int i = 0; i < answers.Length; i++) answers[i] = Kit.Btn("AnswerButton" + (i + 1), root);
			Button close = Kit.Btn("CloseButton", root, "x");
			ParentalManager m = root.AddComponent<ParentalManager>();
			m.GI_QuestionText = question;
			m.GI_AnswerButtons = answers;
			m.GI_CloseButton = close;
			return root;
		}
	}
}
