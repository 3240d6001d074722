/*
 * Loads a table of localized strings once and answers lookups by category, item and page, in the
 * language picked from the device's system language. init reads every row of the "TryBitRunText"
 * table into PV_Text and sets PV_Local. Every public lookup calls init first, so callers need no
 * setup order. A row whose macro column is REF redirects to another row, and choiceTextData
 * follows it recursively. PV_Local indexes both each row's Text list and PV_CounryName, so the
 * DEF_LOC constants, the text column order and the country list must stay aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CommonLocalizer {

	/// <summary>
	/// One table row. Text holds the columns from DEF_INDEX_TEXTARRAY on, one per language, so
	/// Text[DEF_LOC_ENG] comes from the sixth column.
	/// </summary>
	public struct stLocalizeText
	{
		public string Category;				//カテゴリー
		public string Item;					//項目
		public int Page;					//頁(無い場合は0)
		public string MacroID;				//マクロの際の文字列
		public List<string> Text;			//表示文字列
	};

	public const string					DEF_CATEGORY_STAGE = "STAGE";
	public const string					DEF_STAGETUTORIAL = "START";
	public const string					DEF_STAGEGOAL = "GOAL";
	public const string					DEF_SOURCE_FUNCTION = "FUNCTION";

	public const int					DEF_LOC_JPN = 0;
	public const int					DEF_LOC_ENG = 1;
	public const int					DEF_LOC_CHN_T = 2;
	public const int					DEF_LOC_CHN_S = 3;
	public const int					DEF_LOC_KOR = 4;
	public const int					DEF_LOC_FRA = 5;
	public const int					DEF_LOC_ITA = 6;
	public const int					DEF_LOC_GER = 7;
	public const int					DEF_LOC_SPA = 8;

	/// <summary>
	/// Column positions within each row; every column from DEF_INDEX_TEXTARRAY onward is language
	/// text.
	/// </summary>
	private const int					DEF_INDEX_CATEGORY = 0;
	private const int					DEF_INDEX_ITEM = 1;
	private const int					DEF_INDEX_PAGE = 2;
	private const int					DEF_INDEX_MACRO = 3;
	private const int					DEF_INDEX_TEXTARRAY = 4;

	private const string				DEF_COMMENT_LINE = "#";
	private const string				DEF_REFFERENCE_MACRO = "REF";

	/// <summary>
	/// Ordered to match the DEF_LOC constants, so PV_Local indexes it directly.
	/// </summary>
	private static List<string>			PV_CounryName = new List<string>
										{				  "JPN",				//0
														  "ENG",				//1
														  "CHN_T",				//2
														  "CHN_S",				//3
														  "KOR",				//4
														  "FRA",				//5
														  "ITA",				//6
														  "GER",				//7
														  "SPA"					//8
										};

	private static List<stLocalizeText>	PV_Text = null;
	private static bool					PV_IsInit = false;
	private static int					PV_Local = DEF_LOC_JPN;

	public static void init() {

		if (PV_IsInit == true)
			{
			return;
		}

		// Set before loading, so any later call skips reloading the table.
		PV_IsInit = true;
		initLocalizer("TryBitRunText");

		choiceLocalize();
	}

	public static string localizeCountryName() {

		init();
		// Re-reads the system language on each call, so the result follows a language change made
		// after init.
		choiceLocalize();

		return PV_CounryName[PV_Local];
	}

	/// <summary>
	/// Counts matching rows whatever their page; for example, pages 0, 1 and 2 of one item give 3.
	/// </summary>
	public static int getCategoryItemCount(string category, string item) {
		int cnt = 0;

		init();

		foreach (stLocalizeText iT in PV_Text)
		{
			if (iT.Category.Equals(category) == true)
			{
				if (iT.Item.Equals(item) == true)
				{
					cnt++;
				}
			}
		}

		return cnt;
	}

	public static string getText(string category, string item) {
		string macro = string.Empty;
		return choiceTextData(category, item, 0, ref macro);
	}

	public static string getText(string category, string item, int page) {
		string macro = string.Empty;
		return choiceTextData(category, item, page, ref macro);
	}

	public static string getText(string category, string item, int page, ref string macro) {
		return choiceTextData(category, item, page, ref macro);
	}

	private static string choiceTextData(string category, string item, int page, ref string macro) {

		init();

		foreach (stLocalizeText iT in PV_Text)
		{

			if (iT.Category.Equals(category) == false)
			{
				continue;
			}

			if (iT.Item.Equals(item) == false)
			{
				continue;
			}

			if (iT.Page != page)
			{
				continue;
			}

			// The ref parameter receives the matched row's macro ID; after a REF hop it holds the
			// target row's ID instead.
			macro = iT.MacroID;

			// For REF rows the first three text fields are the target category, item and page. An
			// empty page field means page 0, so fields STAGE, GOAL and "" resolve to STAGE/GOAL
			// page 0.
			if (macro.Equals (DEF_REFFERENCE_MACRO) == true)
			{
				string category2 = iT.Text[0];
				string item2 = iT.Text[1];
				string str2 = iT.Text[2];
				int page2 = 0;
				if (str2.Equals(string.Empty) == false)
				{
					page2 = int.Parse(str2);
				}
				return choiceTextData(category2, item2, page2, ref macro);
			}
			// Indexed by language; a row with fewer than PV_Local+1 text columns throws here.
			return iT.Text[PV_Local];
		}

		// Returned when no row matches, so a missing key shows on screen instead of throwing.
		return ("★★★Text not found.★★★");
	}


	private static void initLocalizer(string filename) {

		// Reuses the list, so a second load replaces the rows instead of appending to them.
		if (PV_Text != null)
		{
			PV_Text.Clear();
		}
		else
		{
			PV_Text = new List<stLocalizeText>();
		}

		List<List<string>> tempText = null;
		TsvFileReader tsvFileReader = new TsvFileReader ();
		tsvFileReader.readTsvFile (filename, ref tempText);

		foreach (List<string> items in tempText)
		{

			// Rows whose first field is the comment mark or empty are skipped.
			if (items[0].Equals(DEF_COMMENT_LINE) == true)
			{
				continue;
			}

			if (items[0].Equals(string.Empty) == true)
			{
				continue;
			}

			stLocalizeText localize = new stLocalizeText();

			localize.Category = items[DEF_INDEX_CATEGORY];
			localize.Item  = items[DEF_INDEX_ITEM];

			localize.MacroID = items[DEF_INDEX_MACRO];

			// An empty page field means page 0; any other value must parse as an int, or int.Parse
			// throws.
			if (items[DEF_INDEX_PAGE].Equals(string.Empty) == true)
			{
				localize.Page = 0;
			}
			else
			{
				localize.Page = int.Parse(items[DEF_INDEX_PAGE]);
			}
		
			List<string> temp = new List<string>();

			for (int i = DEF_INDEX_TEXTARRAY; i < items.Count; i++)
			{
				// Turns the two-character sequence backslash-n in the table into a real line
				// break.
				temp.Add(items[i].Replace("\\n","\n"));
			}

			localize.Text = temp;

			PV_Text.Add(localize);
		}

	}

	private static void choiceLocalize() {
		// Any language not listed falls back to English, and plain Chinese maps to Simplified.
		int selectLocal = DEF_LOC_ENG;

		switch (Application.systemLanguage)
		{
		case SystemLanguage.Japanese:
			selectLocal = DEF_LOC_JPN;
			break;
		case SystemLanguage.Chinese:
			selectLocal = DEF_LOC_CHN_S;
			break;
		case SystemLanguage.ChineseSimplified:
			selectLocal = DEF_LOC_CHN_S;
			break;
		case SystemLanguage.ChineseTraditional:
			selectLocal = DEF_LOC_CHN_T;
			break;
		case SystemLanguage.Korean:
			selectLocal = DEF_LOC_KOR;
			break;
		case SystemLanguage.French:
			selectLocal = DEF_LOC_FRA;
			break;
		case SystemLanguage.Italian:
			selectLocal = DEF_LOC_ITA;
			break;
		case SystemLanguage.German:
			selectLocal = DEF_LOC_GER;
			break;
		case SystemLanguage.Spanish:
			selectLocal = DEF_LOC_SPA;
			break;
		default:
			selectLocal = DEF_LOC_ENG;
			break;
		}

		PV_Local = selectLocal;
	}

}
