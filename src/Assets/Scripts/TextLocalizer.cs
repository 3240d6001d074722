/*
 * Adjusts a UI Text on the same object when it starts. It picks the font and size set for the
 * language code that CommonLocalizer.localizeCountryName returns, and raises line spacing to at
 * least 1.0 for non-JPN codes. When GI_AutoSet is on, it fills the text either with the string
 * CommonLocalizer.getText returns for category, item and page, or with the contents of a text
 * asset named by that string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class TextLocalizer : MonoBehaviour
{
	/// <summary>
	/// Folder prefix under a Resources folder that setTextFromFile loads from.
	/// </summary>
	private const string DEF_PATH = "TextData/";	// ★★★Note

	/// <summary>
	/// When false, Start only changes the font, and the text is set later by calling setTextString.
	/// </summary>
	public bool  GI_AutoSet			 = false;
	public bool  GI_LoadFromFile	 = false;
	public string GI_Category		 = null;
	public string GI_Item			 = null;
	public int	 GI_Page			 = 0;
	
	/// <summary>
	/// A null font for the current language leaves the Text's own font in place.
	/// </summary>
	public Font	 GI_FontFile_JPN	 = null;
	public Font	 GI_FontFile_ENG	 = null;
	public Font	 GI_FontFile_CHNS	 = null;
	public Font	 GI_FontFile_CHNT	 = null;
	public Font	 GI_FontFile_KOR	 = null;
	public Font	 GI_FontFile_FRA	 = null;
	public Font	 GI_FontFile_ITA	 = null;
	public Font	 GI_FontFile_GER	 = null;
	public Font	 GI_FontFile_SPA	 = null;

	/// <summary>
	/// A size of 0 leaves the Text's own font size in place.
	/// </summary>
	public int	 GI_FontSize_JPN	 = 0;
	public int	 GI_FontSize_ENG	 = 0;
	public int	 GI_FontSize_CHNS	 = 0;
	public int	 GI_FontSize_CHNT	 = 0;
	public int	 GI_FontSize_KOR	 = 0;
	public int	 GI_FontSize_FRA	 = 0;
	public int	 GI_FontSize_ITA	 = 0;
	public int	 GI_FontSize_GER	 = 0;
	public int	 GI_FontSize_SPA	 = 0;
	
	//★Note:Prefabにして配置したオブジェクトは、
    //　     Start()で書いた文字列で経版される
	//　     （Inspector上で設定した文字列ではない）
	
	// Use this for initialization
	void Start()
	{
		Text		text = GetComponent<Text>();				// Componentを取得
		Font		use_font = null;							// 使用フォント
		int			use_font_size = 0;							// 使用フォントサイズ
		// Codes are matched exactly; any code not listed leaves both font and size unchanged.
		string		country = CommonLocalizer.localizeCountryName();
		
		//-----------------------------------
		// 使用フォントを変更
		//-----------------------------------
		switch (country) {
		    case "JPN":
		        use_font = this.GI_FontFile_JPN;
				use_font_size = this.GI_FontSize_JPN;
		        break;
		    case "ENG":
		        use_font = this.GI_FontFile_ENG;
				use_font_size = this.GI_FontSize_ENG;
		        break;
		    case "CHN_T":
		        use_font = this.GI_FontFile_CHNT;
				use_font_size = this.GI_FontSize_CHNT;
		        break;
		    case "CHN_S":
		        use_font = this.GI_FontFile_CHNS;
				use_font_size = this.GI_FontSize_CHNS;
		        break;
		    case "KOR":
		        use_font = this.GI_FontFile_KOR;
				use_font_size = this.GI_FontSize_KOR;
		        break;
		    case "FRA":
		        use_font = this.GI_FontFile_FRA;
				use_font_size = this.GI_FontSize_FRA;
		        break;
		    case "ITA":
		        use_font = this.GI_FontFile_ITA;
				use_font_size = this.GI_FontSize_ITA;
		        break;
		    case "GER":
		        use_font = this.GI_FontFile_GER;
				use_font_size = this.GI_FontSize_GER;
		        break;
		    case "SPA":
		        use_font = this.GI_FontFile_SPA;
				use_font_size = this.GI_FontSize_SPA;
		        break;
		    default:
				break;
		}
		
		//-----------------------------------
		// フォントセットを行う
		//-----------------------------------
		if (use_font != null) {
			text.font = use_font;
		}
		if (use_font_size != 0) {
			text.fontSize = use_font_size;
		}
		
		//-----------------------------------
		// 2行ある場合の行間隔を調整
		//-----------------------------------
		if (country.Equals("JPN") == false) {
			// Runs for every code other than JPN, including unknown ones.
			setLineSpacing(text);
		}
		
		//-----------------------------------
		// DB or ローカルファイルから読込を行う
		//-----------------------------------
		// ★Note:AutoがONのときは、Category＋Item＋Pageから表示文字を読込む
		//        文字列指定しないと意味なしになってしまう…
		if (GI_AutoSet == true) {
			// GI_LoadFromFile chooses whether the looked-up string is displayed directly or used
			// as a file name.
			if (GI_LoadFromFile == false) {
				setTextString();
			} else {
				setTextFromFile();
			}
		}
	}
	
	//============================================================
	// 文字列書換え
	//============================================================
	public void setTextString()
	{
		Text		text = GetComponent<Text>();				// Componentを取得
		string		read_string;								// 読込んだ表示文字を格納
		
		read_string = CommonLocalizer.getText(GI_Category, GI_Item, GI_Page);
		text.text = read_string;
	}

	/// <summary>
	/// Stores the page so later calls to setTextString() without an argument reuse it.
	/// </summary>
	public void setTextString(int page)
	{
		this.GI_Page = page;
		setTextString();
	}
	
	//============================================================
	// ファイルから読み込んで、文字列を書換え
	//============================================================
	public void setTextFromFile()
	{
		Text		text = GetComponent<Text>();				// Componentを取得
		string		read_string;								// 読込んだ表示文字を格納
		string		filename;
		TextAsset	asset;
		StringReader reader;
		
		// Here the localized string is a file name, not the text to display.
		read_string = CommonLocalizer.getText(GI_Category, GI_Item, GI_Page);

		filename = DEF_PATH + read_string;
		// A TextAsset must exist at TextData/ plus that name under Resources. If none is found,
		// asset is null and the next line throws.
		asset = Resources.Load(filename) as TextAsset;
		reader = new StringReader(asset.text);
		// The asset's whole text, line breaks included, goes into the Text unchanged.
		text.text = reader.ReadToEnd();
		reader.Close();
	}

	//============================================================
	// text.componentから自動判定して行間隔を調整
	// なお、狭すぎると、一部英語が被っているので矯正的に広げる
	//============================================================
	void setLineSpacing(Text text)
	{
		// Only raises spacing: 0.8 becomes 1.0, while 1.2 is left as it is.
		if (text.lineSpacing < 1.0f) {
			text.lineSpacing = 1.0f;
		}
	}
}
