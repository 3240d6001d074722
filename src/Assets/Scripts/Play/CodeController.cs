/*
 * Loads a tab-separated source file into a list of rows, lays each row out as a line of text
 * tokens on a panel, and then steps through that small language one tap at a time. setNewSource
 * runs loading (loadSourceData) and then layout (createTextObject, which calls createTokenText for
 * each token). tapExecButton starts a run, and tapNextStepButton picks the next row from the jump
 * columns before performStep executes it. Execution reads and writes a private copy of the game's
 * variables through setVariable, and putValueText shows each value read or written as a bubble
 * over its token. The current step, the last IF/WHILE result and the function-call fields are
 * shared fields that carry state from one tap to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Start wires the three buttons and hides them; readyProgramExec reveals the exec button. Every
/// tap handler returns at once when PV_UIManager.checkTutorTextShowing() returns false.
/// </summary>
public class CodeController : MonoBehaviour {

	//--- 定数定義 ---

	//ソースファイルプレフィクス
	private const string DEF_FILE_PREFIX = "SRC-";
	//ソースファイルの種類
	public enum SRC_TYPE {
		/// <summary>
		/// Set from the header row's first cell in loadSourceData; an unrecognised string is only
		/// logged, and GL_SrcType keeps its previous value.
		/// </summary>
		STEP = 0,
		ASCII,
		MODIFY,
		ARG,
		FIX,
	}

	//ソース行タイプ
	private enum LINE_TYPE {
		/// <summary>
		/// Parsed from the row-type cell of each body row. A new stCode starts zeroed, so a row
		/// with an unknown type string is logged and then treated as START (value 0) by both layout
		/// and execution.
		/// </summary>
		START = 0,
		VAR,
		PLUS,
		MINUS,
		MUL,
		IF,
		ELSE,
		ENDIF,
		WHILE,
		PROCESS,
		FUNC,
		RET,
		CALL,
		CALLVAR,
		CALLPLUS,
		END,
	}

	//トークンの種類
	private enum TOKEN_TYPE {
		/// <summary>
		/// Tag for each laid-out token. createTokenText turns a VALUE into VALUE_CHAR or VAR_NAME
		/// depending on its text, and putValueText places bubbles differently for NORMAL_TEXT than
		/// for every other type.
		/// </summary>
		NORMAL_TEXT = 0,
		PROC_TEXT,
		VAR_TYPE,		//変数名
		VAR_NAME,		//変数
		LET_EQUAL,		//代入
		LET_PLUS,		//加算
		LET_MINUS,		//減算
		COND_EQUAL,		//比較 ==
		COND_NOTEQUAL,	//比較 !=
		COND_UPPER,		//比較 >
		COND_UPPEREQ,	//比較 >=
		COND_LOWER,		//比較 <
		COND_LOWEREQ,	//比較 <=
		VALUE,			//値(数値)
		VALUE_CHAR,		//値(文字)
		QUESTION,		//？
	}

	//--- コメント行 ---
	private const string DEF_COMMENT_LINE = "#";

	/// <summary>
	/// Accepted values of the header's source-type cell, mapped one-to-one onto SRC_TYPE.
	/// </summary>
	private const string DEF_SRC_STEP     = "STEP";
	private const string DEF_SRC_ASCII    = "ASCII";
	private const string DEF_SRC_MODIFY   = "MODIFY";
	private const string DEF_SRC_ARG      = "ARG";
	private const string DEF_SRC_FIX      = "FIX";

	/// <summary>
	/// Cell positions in the header row. Cell 4 is not read; SRCLEN and SRCLINE feed the font-size
	/// fit in createTextObject.
	/// </summary>
	private const int DEF_INDEX_SRCTYPE = 0;
	private const int DEF_INDEX_TUTOR01 = 1;
	private const int DEF_INDEX_TUTOR02 = 2;
	private const int DEF_INDEX_SRCDESC = 3;
	private const int DEF_INDEX_SRCLEN  = 5;
	private const int DEF_INDEX_SRCLINE = 6;

	/// <summary>
	/// Cell positions in each body row. Cells from DEF_INDEX_CODE up to but not including
	/// DEF_INDEX_JTRUE (4 to 18, fifteen cells) become ArrToken, so token index 0 is cell 4.
	/// </summary>
	private const int DEF_INDEX_NUMBER = 0;
	private const int DEF_INDEX_PAGE   = 1;
	private const int DEF_INDEX_TYPE   = 2;
	private const int DEF_INDEX_TAB    = 3;
	private const int DEF_INDEX_CODE   = 4;

	/// <summary>
	/// The jump cells hold 1-based positions in PV_CodeLine, counted after comment and blank rows
	/// are dropped; tapNextStepButton subtracts 1 to get the list index. 0 or a non-number means no
	/// jump.
	/// </summary>
	private const int DEF_INDEX_JTRUE  = 19;
	private const int DEF_INDEX_JFALSE = 20;

	//--- 処理名 ---
	private const string DEF_LINE_START      = "START";
	/// <summary>
	/// Keywords for the row-type cell; each maps to the LINE_TYPE of the same meaning.
	/// </summary>
	private const string DEF_LINE_VAR        = "VAR";
	private const string DEF_LINE_PLUS       = "PLUS";
	private const string DEF_LINE_MINUS      = "MINUS";
	private const string DEF_LINE_MUL        = "MUL";
	private const string DEF_LINE_IF         = "IF";
	private const string DEF_LINE_ELSE       = "ELSE";
	private const string DEF_LINE_ENDIF      = "ENDIF";
	private const string DEF_LINE_END        = "END";
	private const string DEF_LINE_WHILE      = "WHILE";
	private const string DEF_LINE_PROCESS    = "PROCESS";
	private const string DEF_LINE_FUNC       = "FUNC";
	private const string DEF_LINE_RETURN     = "RET";
	private const string DEF_LINE_CALL       = "CALL";
	private const string DEF_LINE_CALLVAR    = "CALLVAR";
	private const string DEF_LINE_CALLPLUS   = "CALLPLUS";

	//--- TAB文字 ---
	private const string DEF_TAB_NONE  = "NOTAB";
	/// <summary>
	/// Indent keywords for 0 to 3 tab stops; an unknown keyword is logged and leaves Indent at 0.
	/// </summary>
	private const string DEF_TAB_1     = "TAB";
	private const string DEF_TAB_2     = "TAB2";
	private const string DEF_TAB_3     = "TAB3";

	//--- BOOL文字 ---
	private const string DEF_BOOL_TRUE  = "TRUE";
	/// <summary>
	/// setVariable accepts either TRUE or "1" when writing a bool variable; reading a bool variable
	/// yields "1" or "0".
	/// </summary>
	private const string DEF_BOOL_FALSE = "FALSE";

	//--- 比較文字 ---
	private const string DEF_COND_EQUAL    = "==";
	/// <summary>
	/// Comparison operators used in IF/WHILE rows, plus the joiner that sits between two
	/// conditions. During evaluation, any joiner other than AND is treated as OR.
	/// </summary>
	private const string DEF_COND_NOTEQUAL = "!=";
	private const string DEF_COND_LOWER    = "<";
	private const string DEF_COND_LOWEREQ  = "<=";
	private const string DEF_COND_UPPER    = ">";
	private const string DEF_COND_UPPEREQ  = ">=";
	private const string DEF_COND_AND      = "AND";
	private const string DEF_COND_OR       = "OR";

	//--- 変数文字 ---
	public const string DEF_VAR_STAR  = "STAR";
	/// <summary>
	/// STAR, HEART, VALUE and A to D are integer variables; COIN, RING and GEM are bools passed
	/// around as "1"/"0" strings. setVariable ignores any other name.
	/// </summary>
	public const string DEF_VAR_HEART = "HEART";
	public const string DEF_VAR_COIN  = "COIN";
	public const string DEF_VAR_RING  = "RING";
	public const string DEF_VAR_GEM   = "GEM";
	public const string DEF_VAR_VALUE = "VALUE";
	public const string DEF_VAR_A     = "A";
	public const string DEF_VAR_B     = "B";
	public const string DEF_VAR_C     = "C";
	public const string DEF_VAR_D     = "D";

	//--- パブリック変数 ---

	public Image GI_SourcePanel;
	/// <summary>
	/// Highlight bar that performStep resizes to one line pitch and moves onto the row being
	/// executed.
	/// </summary>
	public Image GI_StepImage;

	/// <summary>
	/// Prefab for ordinary tokens; GI_ProcTextPrefab is used only for PROC_TEXT tokens.
	/// createTokenText needs an Image on the root and a child named Text with a Text component.
	/// </summary>
	public GameObject GI_CodeTextPrefab;
	public GameObject GI_ProcTextPrefab;

	/// <summary>
	/// Bubble prefab spawned by putValueText; it needs a child named Text.
	/// </summary>
	public GameObject GI_ValuePrefab;

	/// <summary>
	/// Start attaches the tap handlers and hides all three buttons.
	/// </summary>
	public Button GI_ExecButton;
	public Button GI_StepButton;
	public Button GI_TermButton;

	/// <summary>
	/// Header-derived settings written by loadSourceData; they are public so other components can
	/// read them.
	/// </summary>
	public SRC_TYPE GL_SrcType;
	public string GL_TutorID_01;
	public string GL_TutorID_02;
	public string GL_SrcDesc;
	/// <summary>
	/// Set at END from PV_Condition and reset to false by setNewSource; tapTerminateButton uses it
	/// to advance GL_ClearSubID.
	/// </summary>
	public bool GL_ProgramResult;
	public int GL_CodeFontSize;
	/// <summary>
	/// Plain-text form of the laid-out source, rebuilt only when the loaded sub-id is above
	/// GL_ClearSubID.
	/// </summary>
	public string GL_CodeText;
	public int GL_SourceSubID;
	/// <summary>
	/// Highest cleared sub-id. setNewSource skips building GL_CodeText for any sub-id at or below
	/// it.
	/// </summary>
	public int GL_ClearSubID;
	public int GL_MaxSubID;

	//--- プライベート変数 ---
	private GameManager PV_GameManager;
	private UIManager PV_UIManager;

	/// <summary>
	/// Index into PV_CodeLine of the row being executed, not the row's number in the file.
	/// </summary>
	private int PV_CurrentStep;
	/// <summary>
	/// Layout units: left margin in character widths, tab stop in characters, font size in points,
	/// and line pitch as a multiple of the font size. createTextObject recomputes the font size and
	/// line space for each source.
	/// </summary>
	private float PV_LeftMargin = 1f;
	private float PV_TabStop = 4f;
	private int PV_FontSize = 48;
	private float PV_LineSpace = 1.5f;
	/// <summary>
	/// Filled field by field from GameManager.GL_VarData at the start of each run; every GET and
	/// SET in setVariable goes to this field.
	/// </summary>
	private stVarData PV_Variable;
	/// <summary>
	/// Result of the most recent IF/WHILE evaluation. tapNextStepButton reads it to choose a
	/// branch, and END reports it as the program result.
	/// </summary>
	private bool PV_Condition;

	/// <summary>
	/// Longest line length and line count from the header; used only to fit the font size.
	/// </summary>
	private int PV_TsvMaxLength;
	private int PV_TsvMaxLine;

	/// <summary>
	/// Assumed width of one character, half the font size.
	/// </summary>
	private float PV_FontWidth;

	/// <summary>
	/// False when the loaded sub-id is already cleared, which skips writing GL_CodeText.
	/// </summary>
	private bool PV_CodeCreate = true;

	//--- 処理単位ソースコード構造体 ---
	private struct stCode {
		/// <summary>
		/// One executable row. ArrToken holds the raw cells and ArrUIToken the laid-out tokens.
		/// Because the list is a reference, adding tokens through a copy of the struct still
		/// reaches the row stored in PV_CodeLine.
		/// </summary>
		public LINE_TYPE LineType;
		public int LineNumber;
		public string DescPage;
		public int Indent;
		public List<string> ArrToken;
		public List<stUIToken> ArrUIToken;
		public int JumpTrue;
		public int JumpFalse;
		public float y;
	};

	//--- UIトークン用単語構造体 ---
	private struct stUIToken {
		/// <summary>
		/// A token laid out on screen, with the text it shows and its components. putValueText
		/// matches bubbles to tokens by CodeText.
		/// </summary>
		public TOKEN_TYPE TokenType;
		public string CodeText;
		public GameObject UICode;
		public Image UIImage;
		public Text UIText;
	};

	//--- whileループの値の引き上げ ---
	List<GameObject> PV_ArrWhileText;

	//--- 関数実行の値の引き上げ ---
	List<GameObject> PV_ArrFuncText;
	/// <summary>
	/// Argument read by the first pass over a call row; the FUNC row writes it into the parameter
	/// variable.
	/// </summary>
	int PV_FuncArgument;
	/// <summary>
	/// Value of the RET variable, consumed by the second pass over the calling row.
	/// </summary>
	int PV_FuncReturnValue;
	/// <summary>
	/// Index of the calling row. RET sends execution back here, so the call row runs a second time.
	/// </summary>
	int PV_FuncReturnLine;
	/// <summary>
	/// True between the first and second pass over a call row. It also decides whether putValueText
	/// records bubbles into the function list.
	/// </summary>
	bool PV_IsFuncPerform;

	/// <summary>
	/// Rows in file order with comment and blank rows removed; the jump cells index into this list.
	/// </summary>
	private List<stCode> PV_CodeLine;	//ソースコード格納配列

	/// <summary>
	/// Direction for setVariable: GET writes the variable's value into the ref string, and SET
	/// parses the string into the variable.
	/// </summary>
	enum VAR {
		GET = 0,
		SET,
	}

	// Use this for initialization
	void Start () {

		// Needs an object named GameManager in the scene and a UIManager on this same object.
		PV_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		PV_UIManager = this.gameObject.GetComponent<UIManager>();

		GI_ExecButton.onClick.AddListener(tapExecButton);
		GI_StepButton.onClick.AddListener(tapNextStepButton);
		GI_TermButton.onClick.AddListener(tapTerminateButton);

		GI_ExecButton.gameObject.SetActive(false);
		GI_StepButton.gameObject.SetActive(false);
		GI_TermButton.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}

	//プログラム実行準備完了
	public void readyProgramExec() {
		GI_ExecButton.gameObject.SetActive(true);
	}

	//終了ボタン・タップ処理
	public void tapTerminateButton(){
		// Taps are ignored while checkTutorTextShowing returns false; the other two buttons have
		// the same guard.
		if( PV_UIManager.checkTutorTextShowing() == false ) {
			return;
		}

		//クリアできているなら未クリア面をクリア済みに更新
		if( GL_ProgramResult && GL_SourceSubID > GL_ClearSubID ) {
			GL_ClearSubID = GL_SourceSubID;
		}

		SoundPlayer.playSE(SoundType.ProgramStep);

		GI_ExecButton.gameObject.SetActive(false);
		GI_StepButton.gameObject.SetActive(false);
		GI_TermButton.gameObject.SetActive(false);

		PV_UIManager.terminateComputer();
	}

	//実行ボタンが押された
	public void tapExecButton() {

		if( PV_UIManager.checkTutorTextShowing() == false ) {
			return;
		}

		//変数取得
		var vardata = PV_GameManager.GL_VarData;
		// Each run starts from the game's current values, so running the same source again repeats
		// the same results.
		PV_Variable.star = vardata.star;
		PV_Variable.heart = vardata.heart;
		PV_Variable.coin = vardata.coin;
		PV_Variable.ring = vardata.ring;
		PV_Variable.gem = vardata.gem;
		PV_Variable.value = vardata.value;
		PV_Variable.a = vardata.a;
		PV_Variable.b = vardata.b;
		PV_Variable.c = vardata.c;
		PV_Variable.d = vardata.d;

		GI_StepImage.gameObject.SetActive(true);

		// Row 0 runs at once, so the first tap on the step button already chooses what follows it.
		PV_CurrentStep = 0;
		performStep();

		GI_ExecButton.gameObject.SetActive(false);
		GI_StepButton.gameObject.SetActive(true);
	}

	//次のステップへ
	public void tapNextStepButton() {

		if( PV_UIManager.checkTutorTextShowing() == false ) {
			return;
		}

		//TRUE・FALSEジャンプ実装
		switch( PV_CodeLine[PV_CurrentStep].LineType ) {
		case LINE_TYPE.IF:
		case LINE_TYPE.WHILE:
			//IF文：TRUEジャンプ、FALSEジャンプ
			if( PV_Condition ) {
				//TRUEジャンプ
				PV_CurrentStep = PV_CodeLine[PV_CurrentStep].JumpTrue -1;
			} else {
				//FALSEジャンプ
				PV_CurrentStep = PV_CodeLine[PV_CurrentStep].JumpFalse -1;
				//WHILE文の場合はここで引き上げた値を破棄
				if(PV_ArrWhileText != null) {
					// Leaving the loop drops the list, so putValueText stops collecting bubbles
					// for WHILE to destroy.
					PV_ArrWhileText.Clear();
					PV_ArrWhileText = null;
				}
			}
			break;
		//--- 関数呼び出し ---
		case LINE_TYPE.CALL:
		case LINE_TYPE.CALLVAR:
		case LINE_TYPE.CALLPLUS:
			//関数実行に実行位置を移すため現在のプログラム位置を記録
			if( PV_IsFuncPerform ){
				//関数からの戻りで使用する行をセット
				PV_FuncReturnLine = PV_CurrentStep;
				//関数実行に実行行を移す
				PV_CurrentStep = PV_CodeLine[PV_CurrentStep].JumpTrue -1;
			} else {
				//関数呼出し完了
				PV_CurrentStep++;
				// The second pass has already written the result, so move past the call row and
				// destroy the bubbles created inside the function.
				PV_UIManager.finishSubProgram();
				//引き上げた値を破棄
				if(PV_ArrFuncText != null) {
					foreach(GameObject tmp in PV_ArrFuncText) {
						Destroy(tmp);
					}
					PV_ArrFuncText.Clear();
					PV_ArrFuncText = null;
				}
			}
			break;
		//--- 関数からの戻り ---
		case LINE_TYPE.RET:
			// Returns to the calling row itself, not the row after it. performStep then runs the
			// call again with PV_IsFuncPerform still true and stores the return value.
			PV_CurrentStep = PV_FuncReturnLine;
			break;
		//--- 通常 ---
		default:
			// JumpTrue 0 means fall through to the next row. Any other value jumps without a
			// condition: JumpTrue 3 taken from index 7 moves to index 2.
			if( PV_CodeLine[PV_CurrentStep].JumpTrue == 0 ) {
				PV_CurrentStep++;
			} else {
				PV_CurrentStep = PV_CodeLine[PV_CurrentStep].JumpTrue -1;
			}
			break;
		}

		//ENDまで来たら実行ボタンを終了ボタンに変更
		if( PV_CodeLine[PV_CurrentStep].LineType == LINE_TYPE.END ) {
			GI_StepButton.gameObject.SetActive(false);
			GI_TermButton.gameObject.SetActive(true);
		}

		performStep();
	}

	//1行実行
	private void performStep() {

		// Executes PV_CodeLine[PV_CurrentStep] for its effects on the working variables,
		// PV_Condition, the call fields and the display; it does not change PV_CurrentStep.
		SoundPlayer.playSE(SoundType.ProgramStep);

		stCode tmpcode = PV_CodeLine[PV_CurrentStep];

		//実行途中経過位置に表示を合わせる
		float ypos = tmpcode.ArrUIToken[0].UIImage.transform.localPosition.y;
		GI_StepImage.rectTransform.sizeDelta = new Vector2( GI_SourcePanel.rectTransform.sizeDelta.x, PV_FontSize * PV_LineSpace); 
		GI_StepImage.transform.localPosition = new Vector3(0,ypos,0);

		//説明文があれば表示（ない場合は今の情報を継続して使用する）
		if( !GL_SrcDesc.Equals(string.Empty)) {
			if( !tmpcode.DescPage.Equals(string.Empty) ) {
				int desctext = int.Parse(tmpcode.DescPage);
				PV_UIManager.showSourceDescText(GL_SrcDesc,desctext);
			}
		} else {
			PV_UIManager.hideTutorialPanel();
		}

		string valstr = string.Empty;
		string valres = string.Empty;
		string valvar = string.Empty;
		string debgtext = string.Empty;
		int maxcount = 0;
		int counter = 0;
		int cond1 = 0;
		int cond2 = 0;
		int gettext = 0;


		//WHILE文の場合は引き上げた値の表示をここで初期化
		if(tmpcode.LineType == LINE_TYPE.WHILE) {
			if(PV_ArrWhileText != null) {
				foreach(GameObject val in PV_ArrWhileText) {
					Destroy(val);
				}
				PV_ArrWhileText.Clear();
			} else {
				PV_ArrWhileText = new List<GameObject>();
			}
		}

		switch(tmpcode.LineType) {
		//--- 変数枠を出して初期化 ---
		case LINE_TYPE.START:
			// Tokens are [count, type1, name1, type2, name2, ...]. With "2","int","A","int","B"
			// the loop reads the names at indexes 2 and 4 and shows their current values; nothing
			// is written.
			maxcount = int.Parse(tmpcode.ArrToken[0]);
			counter = 1;

			//プログラムに記載してある変数をすべて初期化
			for(int loop = 0; loop < maxcount; loop++ ) {
				//変数の値を読み取る
				setVariable(tmpcode.ArrToken[counter + 1],VAR.GET,ref valstr);

				putValueText(tmpcode.ArrToken[counter + 1],0,valstr);
				counter += 2;
			}
			break;
		//--- 変数割り当て処理 ---
		case LINE_TYPE.VAR:
			// Tokens are [type, name, source], where source is an int literal or a variable name.
			// If setVariable does not recognise the name, valstr stays empty and int.Parse throws.
			valres = tmpcode.ArrToken[2];
			//数字かどうかの判定
			if( int.TryParse(tmpcode.ArrToken[2],out gettext) ) {
				cond1 = gettext;
			} else {
				setVariable(tmpcode.ArrToken[2],VAR.GET,ref valstr);
				putValueText(tmpcode.ArrToken[2],0,valstr);
				cond1 = int.Parse(valstr);
			}
			valvar = cond1.ToString();
			setVariable(tmpcode.ArrToken[1],VAR.SET,ref valvar);
			putValueText(tmpcode.ArrToken[1],0,valvar);
			debgtext = "int " + tmpcode.ArrToken[1] + " = " + valres;
			PV_UIManager.showGetVariable( VAR_TYPE.INT,
				tmpcode.ArrToken[1],
				debgtext,
				true,
				cond1,
				false);
			break;
		//--- 変数足し算処理 ---
		case LINE_TYPE.PLUS:
			//第２引数の値読み取り
			setVariable(tmpcode.ArrToken[1],VAR.GET,ref valstr);
			putValueText(tmpcode.ArrToken[1],1,valstr);

			//第３引数が数字の指定かどうかのチェック、計算
			if( int.TryParse(tmpcode.ArrToken[2],out gettext) ) {
				// A numeric right side is added directly, and no bubble is shown for it.
				cond1 = int.Parse(valstr) + gettext;
			} else {
				//第３引数の値を変数から読み取る
				setVariable(tmpcode.ArrToken[2],VAR.GET,ref valres);
				putValueText(tmpcode.ArrToken[2],0,valres);
				//第２引数と第３引数を足した結果を計算
				cond1 = int.Parse(valstr) + int.Parse(valres);
			}

			valvar = cond1.ToString();
			//第１引数に結果をセット
			setVariable(tmpcode.ArrToken[0],VAR.SET,ref valvar);
			putValueText(tmpcode.ArrToken[0],0,valvar);

			//結果の変数名を更新
			PV_UIManager.updateVariableInt(tmpcode.ArrToken[0],cond1);

			break;
		//--- 変数引き算算処理 ---
		case LINE_TYPE.MINUS:
			//第２引数の値読み取り
			setVariable(tmpcode.ArrToken[1],VAR.GET,ref valstr);
			// Same token layout and bubble targeting as PLUS; the result is left minus right.
			putValueText(tmpcode.ArrToken[1],1,valstr);

			//第３引数が数字の指定かどうかのチェック、計算
			if( int.TryParse(tmpcode.ArrToken[2],out gettext) ) {
				cond1 = int.Parse(valstr) - gettext;
			} else {
				//第３引数の値を変数から読み取る
				setVariable(tmpcode.ArrToken[2],VAR.GET,ref valres);
				putValueText(tmpcode.ArrToken[2],0,valres);
				//第２引数から第３引数を引いた結果を計算
				cond1 = int.Parse(valstr) - int.Parse(valres);
			}

			valvar = cond1.ToString();
			//第１引数に結果をセット
			setVariable(tmpcode.ArrToken[0],VAR.SET,ref valvar);
			putValueText(tmpcode.ArrToken[0],0,valvar);

			//結果の変数名を更新
			PV_UIManager.updateVariableInt(tmpcode.ArrToken[0],cond1);

			break;
		//--- 変数掛け算算処理 ---
		case LINE_TYPE.MUL:
			//第２引数の値読み取り
			setVariable(tmpcode.ArrToken[1],VAR.GET,ref valstr);
			// Same token layout and bubble targeting as PLUS; the result is left times right.
			putValueText(tmpcode.ArrToken[1],1,valstr);

			//第３引数が数字の指定かどうかのチェック、計算
			if( int.TryParse(tmpcode.ArrToken[2],out gettext) ) {
				cond1 = int.Parse(valstr) * gettext;
			} else {
				//第３引数の値を変数から読み取る
				setVariable(tmpcode.ArrToken[2],VAR.GET,ref valres);
				putValueText(tmpcode.ArrToken[2],0,valres);
				//第２引数と第３引数を掛けた結果を計算
				cond1 = int.Parse(valstr) * int.Parse(valres);
			}

			valvar = cond1.ToString();
			//第１引数に結果をセット
			setVariable(tmpcode.ArrToken[0],VAR.SET,ref valvar);
			putValueText(tmpcode.ArrToken[0],0,valvar);

			//結果の変数名を更新
			PV_UIManager.updateVariableInt(tmpcode.ArrToken[0],cond1);

			break;
		//--- IF・WHILE文判定 ---
		case LINE_TYPE.IF:
		case LINE_TYPE.WHILE:


			bool finres = false;
			bool andor = false;

			//判定条件取得
			maxcount = int.Parse(tmpcode.ArrToken[0]);
			counter = 0;
			valstr = string.Empty;
			// gettext is reused here as the UI position passed to putValueText. Position 0 is the
			// "if(" or "while(" token, so the first variable sits at 1.
			gettext = 1;
			for(int loop = 0; loop < maxcount; loop++ ) {

				if( valstr.Equals( tmpcode.ArrToken[counter + 1] )) {
					// When a condition repeats the previous condition's variable, the target moves
					// four UI tokens on. For A > 0 AND A < 5 the second bubble goes on the A at
					// position 5, not on the first A.
					gettext += 4;
				}
				valstr = tmpcode.ArrToken[counter + 1];

				andor = false;

				setVariable(tmpcode.ArrToken[counter + 1],VAR.GET,ref valvar);
				putValueText(tmpcode.ArrToken[counter + 1],gettext,valvar);
				// Only variables in these two groups are compared; any other name leaves andor
				// false.
				switch(tmpcode.ArrToken[counter + 1]){
				case DEF_VAR_STAR:
				case DEF_VAR_HEART:
				case DEF_VAR_VALUE:
				case DEF_VAR_A:
				case DEF_VAR_B:
				case DEF_VAR_C:
				case DEF_VAR_D:
					//数値比較
					cond1 = int.Parse(valvar);
					// The right side is an int literal, or else a variable name whose value is
					// read and shown.
					if( !int.TryParse(tmpcode.ArrToken[counter + 3],out cond2) ) {
						setVariable(tmpcode.ArrToken[counter + 3],VAR.GET,ref valres);
						cond2 = int.Parse(valres);
						putValueText(tmpcode.ArrToken[counter + 3],0,valres);
					}

					switch(tmpcode.ArrToken[counter + 2]){
					case DEF_COND_EQUAL:
						if(cond1 == cond2) {
							andor = true;
						}
						break;
					case DEF_COND_NOTEQUAL:
						if(cond1 != cond2) {
							andor = true;
						}
						break;
					case DEF_COND_LOWER:
						if(cond1 < cond2) {
							andor = true;
						}
						break;
					case DEF_COND_LOWEREQ:
						if(cond1 <= cond2) {
							andor = true;
						}
						break;
					case DEF_COND_UPPER:
						if(cond1 > cond2) {
							andor = true;
						}
						break;
					case DEF_COND_UPPEREQ:
						if(cond1 >= cond2) {
							andor = true;
						}
						break;
					// An unknown operator leaves this condition false.
					default:
						break;
					}
					Debug.Log("IF文判定(INT)："+tmpcode.ArrToken[counter + 1]+"["+cond1+"] "+tmpcode.ArrToken[counter + 2]+" ["+tmpcode.ArrToken[counter + 3]+"]["+cond2+"] = "+andor);
					break;

				case DEF_VAR_COIN:
				case DEF_VAR_RING:
				case DEF_VAR_GEM:
					//真偽比較
					bool cond3 = false;
					bool cond4 = false;
					// The left side is true only when its value string is "1". The right side is a
					// literal 1 or 0, or another bool variable. Only == and != can make the
					// condition true.
					if(valvar.Equals("1")) {
						cond3 = true;
					}

					switch(tmpcode.ArrToken[counter + 3]) {
					case "1":
						cond4 = true;
						break;
					case "0":
						cond4 = false;
						break;
					default:
						setVariable(tmpcode.ArrToken[counter + 3],VAR.GET,ref valres);
						if(valres.Equals("1")) {
							cond4 = true;
						}
						break;
					}

					switch(tmpcode.ArrToken[counter + 2]){
					case DEF_COND_EQUAL:
						if(cond3 == cond4) {
							andor = true;
						}
						break;
					case DEF_COND_NOTEQUAL:
						if(cond3 != cond4) {
							andor = true;
						}
						break;
					}

					Debug.Log("IF文判定(BOOL)："+tmpcode.ArrToken[counter + 1]+"["+cond3+"] "+tmpcode.ArrToken[counter + 2]+" ["+tmpcode.ArrToken[counter + 3]+"]["+cond4+"] = "+andor);

					break;
				default:
					break;
				}

				//2個以上の場合AND OR 判定を行う
				if(loop > 0) {
					//AND
					if(tmpcode.ArrToken[counter].Equals(DEF_COND_AND)) {
						finres = finres && andor;
					//OR
					} else {
						finres = finres || andor;
					}
				} else {
					//条件判定の結果を保管
					finres = andor;
				}
				counter += 4;
			}

			//IF文判定の結果を表示
			Debug.Log("IF文判定(最終結果)："+finres);
			//結果をセット
			PV_Condition = finres;

			break;
		//--- 関数ヘッダ ---
		case LINE_TYPE.FUNC:
			//文字列関数とハイライト処理を初期化
			if(PV_ArrFuncText != null) {
				foreach(GameObject val in PV_ArrFuncText) {
					Destroy(val);
				}
				PV_ArrFuncText.Clear();
			} else {
				PV_ArrFuncText = new List<GameObject>();
			}
			//変数部分に関数呼出し時の引数を引き渡し
			valstr = PV_FuncArgument.ToString();
			setVariable(tmpcode.ArrToken[2],VAR.SET,ref valstr);
			putValueText(tmpcode.ArrToken[2],0,valstr);
			debgtext = "int " + tmpcode.ArrToken[2] + " = " + valstr;
			PV_UIManager.showGetVariable( VAR_TYPE.INT,
				tmpcode.ArrToken[2],
				debgtext,
				true,
				PV_FuncArgument,
				false);
			break;
		//--- 関数からのリターン ---
		case LINE_TYPE.RET:
			//戻り値を記録
			valres = string.Empty;
			// Tokens are [var]. This only records the value; the jump back happens on the next
			// tap.
			setVariable(tmpcode.ArrToken[0],VAR.GET,ref valres);
			putValueText(tmpcode.ArrToken[0],0,valres);
			PV_FuncReturnValue = int.Parse(valres);
			break;
		//--- 関数 処理 ---
		case LINE_TYPE.CALL:
			// Tokens are [dest, funcname, arg]. The first pass reads the argument and sets the
			// flag. The second pass, reached through RET, writes the return value into dest and
			// clears the flag.
			if( PV_IsFuncPerform ) {
				//戻り値を第１引数に反映
				PV_IsFuncPerform = false;
				valvar = PV_FuncReturnValue.ToString();
				setVariable(tmpcode.ArrToken[0],VAR.SET,ref valvar);
				// funcname + "(" matches the text of the call token laid out by createTextObject,
				// so the returned value appears over the call.
				putValueText(tmpcode.ArrToken[1] + "(",0,valvar);
				putValueText(tmpcode.ArrToken[0],0,valvar);
				PV_UIManager.updateVariableInt(tmpcode.ArrToken[0],PV_FuncReturnValue);
			} else {
				//変数から渡すパラメタを取得
				setVariable(tmpcode.ArrToken[2],VAR.GET,ref valvar);
				putValueText(tmpcode.ArrToken[2],0,valvar);
				PV_FuncArgument = int.Parse(valvar);
				PV_IsFuncPerform = true;
				PV_FuncReturnLine = PV_CurrentStep;
			}
			break;
		//--- 関数 処理(変数宣言から) ---
		case LINE_TYPE.CALLVAR:
			// Tokens are [type, dest, funcname, arg], with the same two passes as CALL. The first
			// pass also announces the declared variable to the UI, with -1 as its value.
			if( PV_IsFuncPerform ) {
				//戻り値を第１引数に反映
				PV_IsFuncPerform = false;
				valvar = PV_FuncReturnValue.ToString();
				setVariable(tmpcode.ArrToken[1],VAR.SET,ref valvar);
				putValueText(tmpcode.ArrToken[2] + "(",0,valvar);
				putValueText(tmpcode.ArrToken[1],0,valvar);
				PV_UIManager.updateVariableInt(tmpcode.ArrToken[1],PV_FuncReturnValue);
			} else {
				//変数から渡すパラメタを取得
				setVariable(tmpcode.ArrToken[3],VAR.GET,ref valvar);
				putValueText(tmpcode.ArrToken[3],0,valvar);
				PV_FuncArgument = int.Parse(valvar);
				PV_IsFuncPerform = true;
				PV_FuncReturnLine = PV_CurrentStep;
				debgtext = "int " + tmpcode.ArrToken[1] + " = " + valvar;
				PV_UIManager.showGetVariable( VAR_TYPE.INT,
					tmpcode.ArrToken[1],
					debgtext,
					true,
					-1,
					false);
			}
			break;
		//--- 変数＋関数 ---
		case LINE_TYPE.CALLPLUS:
			// Tokens are [dest, addend, funcname, arg]. The second pass computes dest = addend +
			// return value: an addend of 3 and a return of 4 store 7.
			if( PV_IsFuncPerform ) {
				//戻り値を第１引数に反映
				PV_IsFuncPerform = false;
				valvar = PV_FuncReturnValue.ToString();
				putValueText(tmpcode.ArrToken[2] + "(",0,valvar);
				//変数を取得、加算
				setVariable(tmpcode.ArrToken[1],VAR.GET,ref valstr);
				putValueText(tmpcode.ArrToken[1],1,valstr);

				cond1 = int.Parse(valstr) + PV_FuncReturnValue;

				valres = cond1.ToString();
				//第１引数に結果をセット
				setVariable(tmpcode.ArrToken[0],VAR.SET,ref valres);
				putValueText(tmpcode.ArrToken[0],0,valres);

				//結果の変数名を更新
				PV_UIManager.updateVariableInt(tmpcode.ArrToken[0],cond1);
			} else {
				//変数から渡すパラメタを取得
				setVariable(tmpcode.ArrToken[3],VAR.GET,ref valvar);
				putValueText(tmpcode.ArrToken[3],0,valvar);
				PV_FuncArgument = int.Parse(valvar);
				PV_IsFuncPerform = true;
				PV_FuncReturnLine = PV_CurrentStep;
			}
			break;
		//--- その他 ---
		case LINE_TYPE.ELSE:
		case LINE_TYPE.ENDIF:
		case LINE_TYPE.PROCESS:
		default:
			break;
		//--- プログラム終了 ---
		case LINE_TYPE.END:
			// The result is the last IF/WHILE outcome, which is false if none has run since
			// setNewSource.
			GL_ProgramResult = PV_Condition;
			GI_StepButton.gameObject.SetActive(false);
			GI_TermButton.gameObject.SetActive(true);
			break;
		}
	}

	//--- 変数の値をセット(targetidxは特定行のハイライト) ---
	private void putValueText(string varname, int targetidx, string value) {

		// Spawns a bubble showing value and parents it to the first token of the current row whose
		// text equals varname at UI position targetidx or later. If no token matches, the bubble
		// stays unparented.
		SoundPlayer.playSE(SoundType.ProgramValue);

		int count = 0;
		stCode tmpcode = PV_CodeLine[PV_CurrentStep];

		GameObject valtext = Instantiate(GI_ValuePrefab) as GameObject;
		Text valtxt = valtext.transform.FindChild("Text").GetComponent<Text>();
		valtxt.text = value;

		// Bubbles are recorded for the active loop and, during a call, for the function so they
		// can be destroyed later; one bubble can be in both lists.
		if(PV_ArrWhileText != null) {
			PV_ArrWhileText.Add(valtext);
		}

		if(PV_ArrFuncText != null && PV_IsFuncPerform == true) {
			PV_ArrFuncText.Add(valtext);
		}


		foreach(stUIToken tmp in tmpcode.ArrUIToken) {

			if(tmp.CodeText.Equals(varname) && count >= targetidx){
				valtext.transform.SetParent(tmp.UIText.transform,true);

				//トークンの種類により表示位置を調整
				if(tmp.TokenType == TOKEN_TYPE.NORMAL_TEXT) {
					valtext.transform.localPosition = 
						new Vector3(0,tmp.UIImage.rectTransform.sizeDelta.y * 0.4f,0);
				} else {
					valtext.transform.localPosition = 
						new Vector3(tmp.UIImage.rectTransform.sizeDelta.x * 0.4f,tmp.UIImage.rectTransform.sizeDelta.y * 0.4f,0);
				}
				break;
			}
			count++;
		}
	}

	//--- 変数の値をセット ---
	private void setVariable(string varname,VAR setget,ref string value) {

		//--- 真偽取得 ---
		string tmpstr_bool = "0";
		//--- 結果出力値 ---
		bool result = false;

		bool res;
		int tmpint;

		//--- 引数が数字かどうか判定 ---
		if( !int.TryParse(varname,out tmpint) ) {

			//int変数かどうか判定
			if(	varname.Equals( DEF_VAR_STAR )||
				varname.Equals( DEF_VAR_HEART )||
				varname.Equals( DEF_VAR_VALUE )||
				varname.Equals( DEF_VAR_A )||
				varname.Equals( DEF_VAR_B )||
				varname.Equals( DEF_VAR_C )||
				varname.Equals( DEF_VAR_D )) {

				if( setget == VAR.SET ) {
					//--- 引数がint変数だった場合 VARSETなら代入 ---
					if( varname.Equals( DEF_VAR_STAR ) ) {
						// On SET, value must parse as an int, or int.Parse throws.
						PV_Variable.star = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_HEART ) ) {
						PV_Variable.heart = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_VALUE ) ) {
						PV_Variable.value = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_A ) ) {
						PV_Variable.a = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_B ) ) {
						PV_Variable.b = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_C ) ) {
						PV_Variable.c = int.Parse(value);
					} else if( varname.Equals( DEF_VAR_D ) ) {
						PV_Variable.d = int.Parse(value);
					}
				} else {
					//--- GET ---
					if( varname.Equals( DEF_VAR_STAR ) ) {
						value = PV_Variable.star.ToString();
					} else if( varname.Equals( DEF_VAR_HEART ) ) {
						value = PV_Variable.heart.ToString();
					} else if( varname.Equals( DEF_VAR_VALUE ) ) {
						value = PV_Variable.value.ToString();
					} else if( varname.Equals( DEF_VAR_A ) ) {
						value = PV_Variable.a.ToString();
					} else if( varname.Equals( DEF_VAR_B ) ) {
						value = PV_Variable.b.ToString();
					} else if( varname.Equals( DEF_VAR_C ) ) {
						value = PV_Variable.c.ToString();
					} else if( varname.Equals( DEF_VAR_D ) ) {
						value = PV_Variable.d.ToString();
					}
				}

			} else if(	varname.Equals( DEF_VAR_COIN )||
				varname.Equals( DEF_VAR_RING )||
				varname.Equals( DEF_VAR_GEM )) {
				if( setget == VAR.SET ) {
					//--- 引数がbool変数だった場合 ---
					//--- VARSETなら代入 ---
					if(value.Equals(DEF_BOOL_TRUE) || value.Equals("1")) {
						res = true;
					} else {
						res = false;
					}
					if( varname.Equals( DEF_VAR_COIN ) ) {
						PV_Variable.coin = res;
					} else if( varname.Equals( DEF_VAR_RING ) ) {
						PV_Variable.ring = res;
					} else if( varname.Equals( DEF_VAR_GEM ) ) {
						PV_Variable.gem = res;
					}
				} else {
					//--- 返還用文字列取得 ---
					if( varname.Equals( DEF_VAR_COIN ) ) {
						result = PV_Variable.coin;
					} else if( varname.Equals( DEF_VAR_RING ) ) {
						result = PV_Variable.ring;
					} else if( varname.Equals( DEF_VAR_GEM ) ) {
						result = PV_Variable.gem;
					}

					// On GET, true comes back as "1" and false as "0".
					if(result) {
						tmpstr_bool = "1";
					}
					value = tmpstr_bool;
				}

			}
		}
	}

	//--- ソースファイル初期化処理 ---
	public void setNewSource(int stage,int subid) {

		// The order matters: flags and lists are reset before loadSourceData replaces PV_CodeLine
		// and createTextObject lays it out. Token objects from the previous source are not
		// destroyed here; removeSource does that.
		GL_SourceSubID = subid;
		//最終問題番号を更新
		if(GL_MaxSubID < subid) {
			GL_MaxSubID = subid;
		}

		PV_CodeCreate = true;
		//もし既にクリアしていた場合はコードを作成しない
		if(GL_ClearSubID >= subid) {
			PV_CodeCreate = false;
		}

		GI_ExecButton.gameObject.SetActive(false);
		GI_StepButton.gameObject.SetActive(false);
		GI_TermButton.gameObject.SetActive(false);
		GI_StepImage.gameObject.SetActive(false);

		GL_ProgramResult = false;
		PV_Condition = false;

		// The lists are cleared, not their objects destroyed; bubbles parented to token texts are
		// removed when removeSource destroys the tokens.
		if(PV_ArrWhileText != null) {
			PV_ArrWhileText.Clear();
		}
		PV_ArrWhileText = null;

		if(PV_ArrFuncText != null) {
			PV_ArrFuncText.Clear();
		}
		PV_ArrFuncText = null;

		loadSourceData(stage,subid);
		createTextObject();
	}

	//--- ステータス文字列UI作成 ---
	private void createTextObject() {

		// Fits the font to the panel, lays every row out from top to bottom, and then writes the
		// rows out as rich text when PV_CodeCreate is set.
		PV_LineSpace = 1.5f;

		float ydelta = 0f;
		float xdelta = 0f;
		// Worked example on a 1920x1080 screen with an 800x600 panel: conditionh = 1080 + 1*600 =
		// 1680, conditionw = 800, and resolution = 1.
		float conditionh = 
			Screen.height + ((Screen.height / 1080f) * GI_SourcePanel.rectTransform.sizeDelta.y);
		float conditionw =
			((Screen.width / 1920f) * GI_SourcePanel.rectTransform.sizeDelta.x );
		float resolution = 1920 / (float)Screen.width;

		// Compares the text's height-to-width ratio with the panel's. With MaxLine 10 and
		// MaxLength 30, ydelta = (12*2*1.5)/32 = 1.125 and xdelta = 1680/800 = 2.1.
		ydelta = ( (PV_TsvMaxLine + 2) * 2 * PV_LineSpace) / (PV_TsvMaxLength + 2);
		xdelta = conditionh/conditionw;

		// Tall text is fitted by height. With MaxLine 40 and MaxLength 10, ydelta = 126/12 = 10.5,
		// which is more than 0.2 above 2.1, so the line space drops to 1.25 and the font becomes
		// (int)(1680/(41*1.25)) = 32. Otherwise, as in the 1.125 case, the width decides:
		// 800/(32*0.5) = 50.
		if(ydelta > xdelta) {
			if(ydelta - xdelta > 0.2f) {
				PV_LineSpace = 1.25f;
				PV_FontSize = (int)((conditionh/((PV_TsvMaxLine+1)*PV_LineSpace)) * resolution);
			} else {
				PV_FontSize = (int)((conditionh/((PV_TsvMaxLine+2)*PV_LineSpace)) * resolution);
			}
		} else {
			PV_FontSize = (int)(GI_SourcePanel.rectTransform.sizeDelta.x / ((PV_TsvMaxLength+2) * 0.5f));
		}

		//サイズが大き過ぎたら限界値
		if(PV_FontSize > 80) {
			PV_FontSize = 80;
		}

		PV_FontWidth = PV_FontSize * 0.5f;

		// Vertically centres the block. For 12 rows at font 50 and line space 1.5, the pitch is 75
		// and the first row is at 12*75*0.5 - 25 = 425.
		float posy = (PV_CodeLine.Count * (PV_FontSize * PV_LineSpace) * 0.5f) - (PV_FontSize * 0.5f);

		//--- UIオブジェクト作成 ---
		foreach(stCode tmpcode in PV_CodeLine) {

			// Left edge of the row in panel coordinates. At font 50 on an 800-wide panel, indent 0
			// gives -400 + 25 = -375 and indent 1 gives 100 - 400 + 25 = -275.
			float posx = (tmpcode.Indent * PV_TabStop * PV_FontWidth) - (GI_SourcePanel.rectTransform.sizeDelta.x * 0.5f) + (PV_FontWidth * PV_LeftMargin);

			switch(tmpcode.LineType ) {
			case LINE_TYPE.START:
				//START行
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"program(",true,posy,ref posx);

				// Rebuilds "program(type name, type name){" from the [count, type, name, ...]
				// tokens.
				int maxtoken = int.Parse(tmpcode.ArrToken[0]);
				int tokencount = 1;
				for(int toknum = 0; toknum < maxtoken; toknum++) {
					if(toknum > 0) {
						createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,",",true,posy,ref posx);
					}
					createTokenText(tmpcode,TOKEN_TYPE.VAR_TYPE,tmpcode.ArrToken[tokencount],true,posy,ref posx);
					createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[tokencount + 1],true,posy,ref posx);
					tokencount += 2;
				}
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"){",true,posy,ref posx);
				break;
			case LINE_TYPE.VAR:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_TYPE,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				if(tmpcode.ArrToken.Count >= 3) {
					createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
					createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[2],true,posy,ref posx);
				}
				break;
			case LINE_TYPE.PLUS:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_PLUS,"+",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[2],true,posy,ref posx);
				break;
			case LINE_TYPE.MINUS:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_MINUS,"-",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[2],true,posy,ref posx);
				break;
			case LINE_TYPE.MUL:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_MINUS,"*",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[2],true,posy,ref posx);
				break;
			case LINE_TYPE.IF:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"if(",true,posy,ref posx);

				// A condition after the first is preceded by its joiner, shown as plain text. This
				// gives the UI position pattern that performStep's bubble targeting relies on.
				maxtoken = int.Parse(tmpcode.ArrToken[0]);
				tokencount = 1;
				for(int toknum = 0; toknum < maxtoken; toknum++) {

					if(toknum > 0) {
						createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,tmpcode.ArrToken[tokencount],true,posy,ref posx);
						tokencount++;
					}

					createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[tokencount],true,posy,ref posx);

					switch(tmpcode.ArrToken[tokencount + 1]) {
					case DEF_COND_EQUAL:
						createTokenText(tmpcode,TOKEN_TYPE.COND_EQUAL,DEF_COND_EQUAL,true,posy,ref posx);
						break;
					case DEF_COND_NOTEQUAL:
						createTokenText(tmpcode,TOKEN_TYPE.COND_NOTEQUAL,DEF_COND_NOTEQUAL,true,posy,ref posx);
						break;
					case DEF_COND_LOWER:
						createTokenText(tmpcode,TOKEN_TYPE.COND_LOWER,DEF_COND_LOWER,true,posy,ref posx);
						break;
					case DEF_COND_LOWEREQ:
						createTokenText(tmpcode,TOKEN_TYPE.COND_LOWEREQ,DEF_COND_LOWEREQ,true,posy,ref posx);
						break;
					case DEF_COND_UPPER:
						createTokenText(tmpcode,TOKEN_TYPE.COND_UPPER,DEF_COND_UPPER,true,posy,ref posx);
						break;
					case DEF_COND_UPPEREQ:
						createTokenText(tmpcode,TOKEN_TYPE.COND_UPPEREQ,DEF_COND_UPPEREQ,true,posy,ref posx);
						break;
					}

					createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[tokencount + 2],true,posy,ref posx);

					tokencount += 3;
				}

				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"){",true,posy,ref posx);
				break;
			case LINE_TYPE.WHILE:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"while(",true,posy,ref posx);

				maxtoken = int.Parse(tmpcode.ArrToken[0]);
				tokencount = 1;
				for(int toknum = 0; toknum < maxtoken; toknum++) {

					if(toknum > 0) {
						createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,tmpcode.ArrToken[tokencount],true,posy,ref posx);
						tokencount++;
					}

					createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[tokencount],true,posy,ref posx);

					switch(tmpcode.ArrToken[tokencount + 1]) {
					case DEF_COND_EQUAL:
						createTokenText(tmpcode,TOKEN_TYPE.COND_EQUAL,DEF_COND_EQUAL,true,posy,ref posx);
						break;
					case DEF_COND_NOTEQUAL:
						createTokenText(tmpcode,TOKEN_TYPE.COND_NOTEQUAL,DEF_COND_NOTEQUAL,true,posy,ref posx);
						break;
					case DEF_COND_LOWER:
						createTokenText(tmpcode,TOKEN_TYPE.COND_LOWER,DEF_COND_LOWER,true,posy,ref posx);
						break;
					case DEF_COND_LOWEREQ:
						createTokenText(tmpcode,TOKEN_TYPE.COND_LOWEREQ,DEF_COND_LOWEREQ,true,posy,ref posx);
						break;
					case DEF_COND_UPPER:
						createTokenText(tmpcode,TOKEN_TYPE.COND_UPPER,DEF_COND_UPPER,true,posy,ref posx);
						break;
					case DEF_COND_UPPEREQ:
						createTokenText(tmpcode,TOKEN_TYPE.COND_UPPEREQ,DEF_COND_UPPEREQ,true,posy,ref posx);
						break;
					}

					createTokenText(tmpcode,TOKEN_TYPE.VALUE,tmpcode.ArrToken[tokencount + 2],true,posy,ref posx);

					tokencount += 3;
				}

				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"){",true,posy,ref posx);
				break;
			case LINE_TYPE.FUNC:
				// Shown as "int name(type param){", so the function name and "(" form a single
				// token.
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"int " + tmpcode.ArrToken[0] + "(",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_TYPE,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[2],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"){",true,posy,ref posx);
				break;
			case LINE_TYPE.RET:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"return",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				break;
			case LINE_TYPE.CALL:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,tmpcode.ArrToken[1] + "(",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[2],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,")",true,posy,ref posx);
				break;
			case LINE_TYPE.CALLVAR:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_TYPE,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,tmpcode.ArrToken[2] + "(",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[3],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,")",true,posy,ref posx);
				break;
			case LINE_TYPE.CALLPLUS:
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[0],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_EQUAL,"=",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[1],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.LET_PLUS,"+",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,tmpcode.ArrToken[2] + "(",true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.VAR_NAME,tmpcode.ArrToken[3],true,posy,ref posx);
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,")",true,posy,ref posx);
				break;
			case LINE_TYPE.ELSE:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"} else {",true,posy,ref posx);
				break;
			case LINE_TYPE.ENDIF:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"}",true,posy,ref posx);
				break;
			case LINE_TYPE.PROCESS:
				// PROCESS rows show localised text looked up by their first token and use the proc
				// prefab.
				string proctext = CommonLocalizer.getText(CommonLocalizer.DEF_SOURCE_FUNCTION,tmpcode.ArrToken[0]);
				createTokenText(tmpcode,TOKEN_TYPE.PROC_TEXT,proctext,false,posy,ref posx);
				break;
			case LINE_TYPE.END:
				createTokenText(tmpcode,TOKEN_TYPE.NORMAL_TEXT,"}",true,posy,ref posx);
				break;
			default:
				break;
			}
			// Moves down one line pitch for the next row.
			posy -= (PV_FontSize * PV_LineSpace);
		}

		//--- 作成したコードを文字列として書き出し ---
		//クリア済みの場合は文字列を作成しない
		if(PV_CodeCreate) {
			GL_CodeFontSize = PV_FontSize;
			GL_CodeText = string.Empty;
			System.Text.StringBuilder codetext = new System.Text.StringBuilder();
			foreach(stCode tmpcode in PV_CodeLine) {
				for(int tabpos = 0; tabpos < tmpcode.Indent; tabpos++) {
					codetext.Append("    ");
				}
				foreach(stUIToken toklist in tmpcode.ArrUIToken) {
					if( toklist.TokenType == TOKEN_TYPE.PROC_TEXT ) {
						codetext.Append("<color=#FFC300FF><i>");
						codetext.Append(toklist.CodeText);
						codetext.Append("</i></color>");

					} else {
						codetext.Append( toklist.CodeText );
						codetext.Append(" ");
					}
				}
				codetext.Append("\n");
			}
			GL_CodeText = codetext.ToString();
		}
	}

	//--- ステータス文字列UI作成(プリミティブ) ---
	private void createTokenText(	stCode dat,
										TOKEN_TYPE type,
										string text,
										bool fonttype,
										float y,
										ref float x) {
		stUIToken newtoken = new stUIToken();

		//数値と文字は同じ用途でも表示する場所が違うため処理を分岐
		if( type == TOKEN_TYPE.VALUE ){
			int tmpint = 0;
			bool res = false;
			res = int.TryParse(text,out tmpint);
			//数値文字列かどうかのチェック
			if( res == false ) {
				//文字列かどうかのチェック
				int index = text.Substring(0,1).IndexOf("'");
				if( index > -1 ) {
					type = TOKEN_TYPE.VALUE_CHAR;
				} else {
					//文字列でもないのなら変数
					type = TOKEN_TYPE.VAR_NAME;
				}
			}
		}

		//通常のtext部品とproc処理表示文text部品とで生成するプレハブを分ける
		GameObject codefield;
		if( type == TOKEN_TYPE.PROC_TEXT ) {
			codefield = Instantiate(GI_ProcTextPrefab) as GameObject;
		} else {
			codefield = Instantiate(GI_CodeTextPrefab) as GameObject;
		}
		//--- トークンオブジェクト作成 ---
		Image posFl = codefield.GetComponent<Image>();
		Text posTxt = codefield.transform.FindChild("Text").GetComponent<Text>();

		posTxt.fontSize = PV_FontSize;
		posTxt.text = text;
		float textw = posTxt.preferredWidth;
		// Each token except a comma gets half a character of padding. With a preferred width of 60
		// at font 50, textw is 85 and the next token starts 85 further right.
		if( text.Equals(",") == false ) {
			textw += (PV_FontWidth);
		}
		posFl.rectTransform.sizeDelta = new Vector2(textw,posTxt.preferredHeight);

		// The token is centred on its unpadded width, so the padding ends up on its right-hand
		// side.
		codefield.transform.position = new Vector3(x + (posTxt.preferredWidth * 0.5f),y,0f);
		x += textw;

		// With worldPositionStays false, the coordinates set above become the token's local
		// position inside the panel.
		codefield.transform.SetParent(GI_SourcePanel.gameObject.transform, false);

		newtoken.TokenType = type;
		newtoken.CodeText = text;
		newtoken.UICode = codefield;
		newtoken.UIImage = posFl;
		newtoken.UIText = posTxt;

		// dat is a copy of the row, but ArrUIToken is the same list object as in PV_CodeLine, so
		// the token is added to the stored row.
		dat.ArrUIToken.Add(newtoken);
	}

	//--- ソースコードを全て消去 ---
	public void removeSource() {

		// Destroying each token also destroys the bubbles parented to its text.
		foreach(stCode dat in PV_CodeLine) {
			foreach(stUIToken code in dat.ArrUIToken) {
				Destroy(code.UICode);
			}
		}
		PV_CodeLine.Clear();
		System.GC.Collect();

	}

	//--- ソースファイルのロード ---
	private void loadSourceData(int stage,int subid) {
		// Builds the file name from the prefix, a three-digit stage and the sub-id: stage 5,
		// sub-id 2 gives SRC-005-2.
		string filename = DEF_FILE_PREFIX + stage.ToString("D3") + "-" + subid.ToString("D1");
		if(PV_CodeLine != null) {
			PV_CodeLine.Clear();
		} else {
			PV_CodeLine = new List<stCode>();
		}

		List<List<string>> ArrCodeTable = null;
		TsvFileReader tsv = new TsvFileReader();
		tsv.readTsvFile(filename,ref ArrCodeTable);

		bool first = true;
		// The first row of the table is the header; every later row is code.
		foreach(List<string> dat in ArrCodeTable) {

			//ヘッダ行チェック
			if(first) {

				// The header must have at least seven cells, and the length and line cells must
				// parse as ints.
				switch(dat[DEF_INDEX_SRCTYPE]) {
				//--- プログラムステップ表示 ---
				case DEF_SRC_STEP:
					GL_SrcType = SRC_TYPE.STEP;
					break;
				//--- ASCIIアート表示 ---
				case DEF_SRC_ASCII:
					GL_SrcType = SRC_TYPE.ASCII;
					break;
				//--- 自家修正表示 ---
				case DEF_SRC_MODIFY:
					GL_SrcType = SRC_TYPE.MODIFY;
					break;
				//--- 自家修正(プレイヤー指定あり) ---
				case DEF_SRC_ARG:
					GL_SrcType = SRC_TYPE.ARG;
					break;
				//--- 自家修正(プレイヤー指定なし) ---
				case DEF_SRC_FIX:
					GL_SrcType = SRC_TYPE.FIX;
					break;
				//--- エラー ---
				default:
					Debug.Log("★★★ ソースデータの誤り(タイプ) [" + dat[DEF_INDEX_SRCTYPE] + "] ★★★" );
					break;
				}

				//チュートリアル項目取得
				GL_TutorID_01 = dat[DEF_INDEX_TUTOR01];
				GL_TutorID_02 = dat[DEF_INDEX_TUTOR02];
				GL_SrcDesc = dat[DEF_INDEX_SRCDESC];
				PV_TsvMaxLength = int.Parse(dat[DEF_INDEX_SRCLEN]);
				PV_TsvMaxLine = int.Parse(dat[DEF_INDEX_SRCLINE]);

				first = false;
				continue;
			}

			//--- ２行目以降はソース作成 ---
			//コメント行か
			string commcheck = dat[0];
			// Rows whose first cell is "#" or empty are dropped before being added, so they do not
			// count in jump positions.
			if(commcheck.Equals(DEF_COMMENT_LINE)) {
				//読み飛ばす
				continue;
			}

			//空行かどうか
			if(commcheck.Equals(string.Empty)) {
				//空行なので読み飛ばす
				continue;
			}
			//処理作成
			stCode code = new stCode();

			//行タイプ取得
			switch(dat[DEF_INDEX_TYPE]) {
			case DEF_LINE_START:
				code.LineType = LINE_TYPE.START;
				break;
			case DEF_LINE_VAR:
				code.LineType = LINE_TYPE.VAR;
				break;
			case DEF_LINE_PLUS:
				code.LineType = LINE_TYPE.PLUS;
				break;
			case DEF_LINE_MINUS:
				code.LineType = LINE_TYPE.MINUS;
				break;
			case DEF_LINE_MUL:
				code.LineType = LINE_TYPE.MUL;
				break;
			case DEF_LINE_IF:
				code.LineType = LINE_TYPE.IF;
				break;
			case DEF_LINE_ELSE:
				code.LineType = LINE_TYPE.ELSE;
				break;
			case DEF_LINE_ENDIF:
				code.LineType = LINE_TYPE.ENDIF;
				break;
			case DEF_LINE_END:
				code.LineType = LINE_TYPE.END;
				break;
			case DEF_LINE_WHILE:
				code.LineType = LINE_TYPE.WHILE;
				break;
			case DEF_LINE_PROCESS:
				code.LineType = LINE_TYPE.PROCESS;
				break;
			case DEF_LINE_FUNC:
				code.LineType = LINE_TYPE.FUNC;
				break;
			case DEF_LINE_RETURN:
				code.LineType = LINE_TYPE.RET;
				break;
			case DEF_LINE_CALL:
				code.LineType = LINE_TYPE.CALL;
				break;
			case DEF_LINE_CALLVAR:
				code.LineType = LINE_TYPE.CALLVAR;
				break;
			case DEF_LINE_CALLPLUS:
				code.LineType = LINE_TYPE.CALLPLUS;
				break;

			default:
				Debug.Log("★★★ ソースデータの誤り(行タイプ) [" + dat[DEF_INDEX_TYPE] + "] ★★★");
				break;
			}

			//説明ページ・行番号取得
			code.DescPage = dat[DEF_INDEX_PAGE];
			// The number cell must parse as an int; each row must have at least 21 cells, because
			// both jump cells are read.
			code.LineNumber = int.Parse(dat[DEF_INDEX_NUMBER]);

			//ジャンプ指定
			if( !int.TryParse( dat[DEF_INDEX_JTRUE], out code.JumpTrue ) ) {
				code.JumpTrue = 0;
			}
			if( !int.TryParse( dat[DEF_INDEX_JFALSE], out code.JumpFalse ) ) {
				code.JumpFalse = 0;
			}

			//タブ位置取得
			switch(dat[DEF_INDEX_TAB]) {
			case DEF_TAB_NONE:
				code.Indent = 0;
				break;
			case DEF_TAB_1:
				code.Indent = 1;
				break;
			case DEF_TAB_2:
				code.Indent = 2;
				break;
			case DEF_TAB_3:
				code.Indent = 3;
				break;
			default:
				Debug.Log("★★★ ソースデータの誤り(TAB指定) [" + dat[DEF_INDEX_TAB] + "] ★★★");
				break;
			}

			//文字列配列作成
			List<string> tmpList = new List<string>();
			// Copies all fifteen code cells, empty ones included, so token positions stay fixed
			// for each row type.
			for(int loop = DEF_INDEX_CODE; loop < DEF_INDEX_JTRUE; loop++) {
				tmpList.Add( dat[loop] );
			}
			code.ArrToken = tmpList;

			//位置決め配列を作成
			code.ArrUIToken = new List<stUIToken>();

			//Y座標を作成
			code.y = 0f;

			//ソース行を追加
			PV_CodeLine.Add(code);
		}
	}

}
